/*
 * Base for states driven by StateMachine. Enter, Update and Exit receive the owning entity and do
 * nothing unless overridden, and OnMessage returns false here, meaning the message was not
 * handled.
 */
using UnityEngine;

namespace AwesomeEngine.Tools.StateMachine
{
	public abstract class State
	{
		/// <summary>
		/// Triggered when this state is about to start
		/// </summary>
		public virtual void Enter(MonoBehaviour entity)
		{
			
		}
		
		/// <summary>
		/// Triggered regularly while this state is active
		/// </summary>
		public virtual void Update(MonoBehaviour entity)
		{
			
		}
		
		/// <summary>
		/// Triggered when exiting this state
		/// </summary>
		public virtual void Exit(MonoBehaviour entity)
		{
			
		}
		
		public virtual bool OnMessage(Message message)
		{
			return false;
		}
		
		public override string ToString()
		{
			// Returns the concrete subclass name, not State.
			return GetType().Name;
		}
	}
}
