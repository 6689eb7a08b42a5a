using UnityEngine;

namespace AwesomeEngine.Gui.Components
{
	/// <summary>
	/// A progress bar: Progress from 0 to 1 scales the bar's width from nothing to its full width.
	/// </summary>
	public class Bar : GuiComponent
	{
		private float progress;
		private float fullWidth = -1f;

		public float Progress
		{
			get { return progress; }
			set
			{
				// the full width is the bar's scale when it is first set
				if (fullWidth < 0f)
				{
					fullWidth = transform.localScale.x;
				}

				progress = Mathf.Clamp(value, 0f, 1f);

				Vector3 scale = transform.localScale;
				scale.x = fullWidth * progress;
				transform.localScale = scale;
			}
		}
	}
}
