/*
 * Queues sprite messages and shows them one at a time on this object's sprite renderer, using the
 * attached fader to make them appear and disappear. Callers enqueue with ShowMessage or
 * ShowSprite, and each frame UpdateComponent dequeues the next message whenever nothing is
 * displaying. A plain message fades in, the fade-in callback starts a coroutine that waits the
 * message duration and then fades out, and the fade-out callback clears IsDisplaying so the next
 * message can start. A pulsating message is released when its pulse ends. The Immediate variants
 * stop the fader and any coroutine and drop the queue before enqueueing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AwesomeEngine.Effects;

namespace AwesomeEngine.Gui.Components.MessageDisplay
{
	[RequireComponent(typeof(SpriteRenderer))]
	[RequireComponent(typeof(Fader))]
	public class MessageDisplay : GuiComponent
	{
		private const float maxAlpha = 1f;

		private SpriteRenderer spriteRenderer;
		private Fader fader;

		private Message currentMessage;
		private Queue<Message> messages = new Queue<Message>();

		/// <summary>
		/// IsDisplaying gates the queue: while it is true UpdateComponent takes no new message, and
		/// only Release sets it back to false.
		/// </summary>
		public bool IsDisplaying { get; private set; }

		protected override void AwakeComponent() 
		{
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = null;

            fader = GetComponent<Fader>();
            fader.OnFadeInFinished += OnFadeInFinished;
            fader.OnFadeOutFinished += OnFadeOutFinished;
            fader.OnPulsateFinished += OnPulsateFinished;
            fader.Alpha = 0;
		}

		protected override void UpdateComponent()
		{
			if (!IsDisplaying)
			{
				if (messages.Count > 0)
				{
					NextMessage();
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			fader.Stop();
			fader.Alpha = 0;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			StopAllCoroutines();
			fader.Stop();
			fader.Alpha = 0;
			// Releasing here keeps a message that was cut off by disabling from blocking the queue
			// once the component is enabled again.
			Release();
		}

		private void NextMessage()
		{
			if (messages.Count == 0)
			{
				return;
			}
			
			currentMessage = messages.Dequeue();

			transform.localScale = currentMessage.scale;

            spriteRenderer.sprite = currentMessage.sprite;

			IsDisplaying = true;

			// Alpha is reset so every message starts invisible, even when the previous one was
			// stopped mid-fade by Reset.
			fader.Alpha = 0f;

			if (currentMessage.pulsate)
			{
                fader.Pulsate(currentMessage.duration, currentMessage.pulsateSpeed, false, false);
			}
			else
			{
                fader.FadeIn(currentMessage.fadeInTime);
			}
		}

		private void OnFadeInFinished(Fader sender)
		{
			// The display duration is counted only after the fade-in completes, so the total time
			// a message is visible is fadeInTime + duration + fadeOutTime.
			StartCoroutine(UpdateInterval());
		}

        private void OnFadeOutFinished(Fader sender)
		{
			Release();
		}

		private void OnPulsateFinished(Fader sender)
		{
            Release();
		}

		private IEnumerator UpdateInterval()
		{
            yield return new WaitForSeconds(currentMessage.duration);
            fader.FadeOut(currentMessage.fadeOutTime);
		}

		private void Release()
		{
			IsDisplaying = false;
		}

		public void ShowSprite(Sprite sprite)
		{
			Message message = new Message(sprite);
			ShowMessage(message);
		}

		public void ShowSpriteImmediate(Sprite sprite)
		{
			Reset();

			ShowSprite(sprite);
		}

		public void ShowMessage(Message message)
		{
			messages.Enqueue(message);
		}

		public void ShowMessageImmediate(Message message)
		{
			Reset();

			ShowMessage(message);
		}

		/// <summary>
		/// Clearing the queue and releasing lets the next UpdateComponent start the newly enqueued
		/// message at once instead of waiting for the old one to finish.
		/// </summary>
		private void Reset()
		{
			StopAllCoroutines();

			fader.Stop();

			messages.Clear();

			Release();
		}
	}
}
