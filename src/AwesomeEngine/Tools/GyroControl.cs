/*
 * Rotates its object each frame to follow the device gyroscope, and draws the converted rotation's
 * Euler angles as three debug labels.
 */
using UnityEngine;

namespace AwesomeEngine.Tools
{
	public class GyroControl : MonoBehaviour
	{
		private Vector2 margin;
		private Vector2 size = new Vector2(50f, 50f);

		private void Awake()
		{
			// Display gyroscopic attitude details at the left edge, halfway down the screen
			margin = new Vector2(5f, Screen.height / 2f);
		}

		private void Update()
		{
			transform.rotation = GetGyroRotation();
		}
		
		private static Quaternion ConvertRotation(Quaternion q)
		{
		    // Negating z and w flips the handedness of the gyroscope attitude to match Unity's
		    // left-handed coordinates.
		    return new Quaternion(q.x, q.y, -q.z, -q.w);
		}
		
		public Quaternion GetGyroRotation()
		{
			return ConvertRotation(UnityEngine.Input.gyro.attitude);
		}

		private void OnGUI()
		{
			Quaternion rot = GetGyroRotation();
			// The labels are stacked 25 pixels apart, starting from the margin set in Awake.
			GUI.Label(new Rect(margin.x, margin.y, size.x, size.y), "X: " + rot.eulerAngles.x);
			GUI.Label(new Rect(margin.x, margin.y + 25f, size.x, size.y), "Y: " + rot.eulerAngles.y);
			GUI.Label(new Rect(margin.x, margin.y + 50f, size.x, size.y), "Z: " + rot.eulerAngles.z);
		}
	}
}
