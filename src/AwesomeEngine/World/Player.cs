/*
 * Base player component whose overridable GetTransform returns its own transform by default.
 */
using UnityEngine;

namespace AwesomeEngine.World
{
	
	/// <summary>
	/// Base class for player logic
	/// </summary>
	public class Player : MonoBehaviour
	{
		public virtual Transform GetTransform()
		{
			return this.transform;
		}
	}
}
