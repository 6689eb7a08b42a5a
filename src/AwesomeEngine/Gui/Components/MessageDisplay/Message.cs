using UnityEngine;

namespace AwesomeEngine.Gui.Components.MessageDisplay
{
	/// <summary>
	/// A sprite shown by MessageDisplay: faded in, held for duration and faded out, or pulsated for duration.
	/// </summary>
	public class Message
	{
		public Sprite sprite;
		public Vector3 scale = Vector3.one;

		public bool pulsate;
		public float duration = 2f;
		public float pulsateSpeed = 2f;

		public float fadeInTime = 0.5f;
		public float fadeOutTime = 0.5f;

		public Message(Sprite sprite)
		{
			this.sprite = sprite;
		}
	}
}
