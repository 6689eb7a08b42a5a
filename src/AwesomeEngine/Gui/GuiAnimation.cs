/*
 * Plays optional enter and leave animation clips when a GUI object is shown or hidden, and reports
 * completion through delegate callbacks. Enable activates the object before playing the enter
 * clip. Disable plays the leave clip, and a coroutine deactivates the object only after waiting
 * the clip length divided by animationSpeed. Enable stops pending coroutines first, so a leave in
 * progress can't deactivate an object that has just been shown again.
 */
using UnityEngine;
using System.Collections;

namespace AwesomeEngine.Gui
{
	[RequireComponent(typeof(Animation))]
	public class GuiAnimation : MonoBehaviour
	{
		public delegate void AnimationFinishedHandler();

		public AnimationClip enterAnimation;
		public AnimationClip leaveAnimation;

		public bool reverseEnter;
		public bool reverseLeave;

		public AnimationFinishedHandler onEnterAnimationFinished;
		public AnimationFinishedHandler onLeaveAnimationFinished;

		public float animationSpeed = 1f;

		public void Enable()
		{
			StopAllCoroutines();
			gameObject.SetActive(true);

			if (enterAnimation)
			{
				PlayAnimation("enable", enterAnimation, reverseEnter);
			}

			StartCoroutine(OnEnterAnimationFinished());
		}

		public void Disable()
		{
			if (leaveAnimation)
			{
				PlayAnimation("disable", leaveAnimation, reverseLeave);
			}
			
			StartCoroutine(OnLeaveAnimationFinished());
		}

		public void SetEnabled(bool enabled)
		{
			if (enabled)
			{
				Enable();
			}
			else
			{
				Disable();
			}
		}

		private IEnumerator OnEnterAnimationFinished()
		{
			if (enterAnimation)
			{
				// With a 2-second clip and animationSpeed 0.5 the wait is 4 seconds. Without a
				// clip the callback fires on the first step of the coroutine.
				yield return new WaitForSeconds(enterAnimation.length / animationSpeed);
			}
	
			if (onEnterAnimationFinished != null)
			{
				onEnterAnimationFinished();
			}
		}

		private IEnumerator OnLeaveAnimationFinished()
		{
			if (leaveAnimation)
			{
				yield return new WaitForSeconds(leaveAnimation.length / animationSpeed);
			}

			gameObject.SetActive(false);
	
			if (onLeaveAnimationFinished != null)
			{
				onLeaveAnimationFinished();
			}
		}

		private void PlayAnimation(string name, AnimationClip clip, bool reverse)
		{
			animation.AddClip(clip, name);
						
			if (reverse)
			{
				animation[name].speed = -animationSpeed;
				// Reversed playback uses negative speed and starts just short of the clip's end,
				// so the clip runs backward to its start.
				animation[name].time = (clip.length - 0.01f);
			}
			else
			{
				animation[name].speed = animationSpeed;
				animation[name].time = 0f;
			}

			animation.Play(name);
		}
	}
}
