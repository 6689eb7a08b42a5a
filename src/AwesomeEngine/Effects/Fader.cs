using System.Collections;
using UnityEngine;

namespace AwesomeEngine.Effects
{
	/// <summary>
	/// Fades the alpha of the object's sprite in, out or in pulses, and reports when each ends.
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	public class Fader : MonoBehaviour
	{
		public delegate void FaderHandler(Fader sender);

		public event FaderHandler OnFadeInFinished;
		public event FaderHandler OnFadeOutFinished;
		public event FaderHandler OnPulsateFinished;

		private SpriteRenderer spriteRenderer;

		public float Alpha
		{
			get { return SpriteRenderer.color.a; }
			set
			{
				Color color = SpriteRenderer.color;
				color.a = value;
				SpriteRenderer.color = color;
			}
		}

		// found on first use, since other components may set Alpha before this one wakes
		private SpriteRenderer SpriteRenderer
		{
			get
			{
				if (spriteRenderer == null)
				{
					spriteRenderer = GetComponent<SpriteRenderer>();
				}

				return spriteRenderer;
			}
		}

		public void FadeIn(float seconds)
		{
			Stop();
			StartCoroutine(UpdateFade(1f, seconds));
		}

		public void FadeOut(float seconds)
		{
			Stop();
			StartCoroutine(UpdateFade(0f, seconds));
		}

		/// <summary>
		/// Pulses the alpha for duration seconds, speed pulses a second, from and back to visible or invisible.
		/// </summary>
		public void Pulsate(float duration, float speed, bool startVisible, bool endVisible)
		{
			Stop();
			StartCoroutine(UpdatePulsate(duration, speed, startVisible, endVisible));
		}

		public void Stop()
		{
			StopAllCoroutines();
		}

		private IEnumerator UpdateFade(float targetAlpha, float seconds)
		{
			float startAlpha = Alpha;

			for (float time = 0f; time < seconds; time += Time.deltaTime)
			{
				Alpha = Mathf.Lerp(startAlpha, targetAlpha, time / seconds);
				yield return null;
			}

			Alpha = targetAlpha;

			FaderHandler handler = targetAlpha > 0f ? OnFadeInFinished : OnFadeOutFinished;
			if (handler != null)
			{
				handler(this);
			}
		}

		private IEnumerator UpdatePulsate(float duration, float speed, bool startVisible, bool endVisible)
		{
			for (float time = 0f; time < duration; time += Time.deltaTime)
			{
				float pulse = (1f - Mathf.Cos(time * speed * 2f * Mathf.PI)) / 2f;
				Alpha = startVisible ? 1f - pulse : pulse;
				yield return null;
			}

			Alpha = endVisible ? 1f : 0f;

			if (OnPulsateFinished != null)
			{
				OnPulsateFinished(this);
			}
		}
	}
}
