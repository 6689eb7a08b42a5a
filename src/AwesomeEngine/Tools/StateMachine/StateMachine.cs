/*
 * Holds one current state for an entity and forwards per-frame updates and messages to it.
 * ChangeState runs the old state's Exit before the new state's Enter and keeps the old state as
 * PrevState. The owner must call Update itself, since this class is not a component.
 */
using UnityEngine;

namespace AwesomeEngine.Tools.StateMachine
{
	public class StateMachine
	{
		/// <summary>
		/// Holds reference to the entity owning this state machine
		/// </summary>
		public MonoBehaviour entity;
		
		/// <summary>
		/// Creates a state machine for the given entity
		/// </summary>
		public StateMachine(MonoBehaviour entity)
		{
			this.entity = entity;
		}
		
		/// <summary>
		/// Creates a state machine for the given entity and enters the initial state
		/// </summary>
		public StateMachine(MonoBehaviour entity, State initialState)
		{
			this.entity = entity;
			// The initial state's Enter runs inside the constructor, after entity is assigned.
			ChangeState(initialState);
		}
		
		public State PrevState { get; set; }

		/// <summary>
		/// Setting this directly skips Exit and Enter; only ChangeState runs them.
		/// </summary>
		public State CurrentState { get; set; }
		
		/// <summary>
		/// Exits the current state, stores it as the previous state and enters the new state
		/// </summary>
		public void ChangeState(State newState)
		{
			if(CurrentState != null)
			{
				CurrentState.Exit(entity);
	
				// store in prevState
				PrevState = CurrentState;
			}
			
			CurrentState = newState;
			// A null newState throws here, after the old state has already exited.
			CurrentState.Enter(entity);
		}
		
		/// <summary>
		/// If a currentState is defined then call update on it
		/// </summary>
		public void Update()
		{
			if(CurrentState != null)
			{
				CurrentState.Update(entity);
			}
		}
		
		/// <summary>
		/// Sends messages to the internal FSM and reports success or failure
		/// </summary>
		/// <param name="msg">
		/// A <see cref="Message"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool HandleMessage(Message msg)
		{
			if(CurrentState != null)
			{
				return CurrentState.OnMessage(msg);
			}
			// With no current state, every message counts as unhandled.
			return false;
		}
	}
}
