using UnityEngine;

namespace RenviRel.Management.Camera
{
    /// <summary>
	/// Base camera script used by both the car and launched ball. This helps us keep
	/// things a bit more tidy and readable.
	/// </summary>
	public abstract class BaseCamera : MonoBehaviour
	{
		public Transform Target;

	    public abstract void OnCameraActivated();
	}
}
