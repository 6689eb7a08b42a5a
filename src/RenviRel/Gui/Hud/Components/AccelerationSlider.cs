/*
 * Vertical throttle slider. While it is pressed, the touch height within the slider sets a pointer
 * position from 0 to 1; on release the pointer eases back to a resting point. Input maps positions
 * above rest to 0..1 and below rest to -1..0, with a dead zone near rest. The pointer sprite sits
 * between lower and upper limits measured in Start, at the slider's horizontal centre.
 */
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	[RequireComponent(typeof(SpriteRenderer))]
	[RequireComponent(typeof(BoxCollider))]
	
	public class AccelerationSlider : GuiComponent
	{
		public enum SlideDirection
		{
			BottomToTop,
			TopToBottom
		}
		
		/// <summary>
		/// TopToBottom swaps the limits and flips the touch height, so the top end counts as 0.
		/// </summary>
		public SlideDirection slideDirection = SlideDirection.BottomToTop;
		
		public Sprite pointerSprite;
		public SpriteRenderer pointer;
		
		public bool resetOnRelease = true;
		
		[Range(0.0f, 1.0f)]
		public float restingPosition = 0.25f;
		
		[Range(0.0f, 10.0f)]
		public float resetSpeed = 6.0f;
		
		[Range(0.0f, 1.0f)]
		public float deadZone = 0.0200f;
		
		protected float     pointerPosition;
		/// <summary>
		/// Set in Start by ConfigureLimits and used to scale touch heights into 0..1.
		/// </summary>
		protected Vector2   sizeOnScreen;

		protected Vector3   lowerLimit;
		protected Vector3   upperLimit;

		protected SpriteRenderer spriteRenderer;
		
		public float PointerPosition
		{
			get { return pointerPosition; }
			set
			{
				pointerPosition = value;
				UpdatePointer();
			}
		}
		
		public float RestingPosition
		{
			get { return restingPosition; }
			// The setter clamps to 0..1, but writes to the public field bypass it.
			set { restingPosition = Mathf.Clamp(value, 0.0f, 1.0f); }
		}
		
		public virtual float Input
		{
			// Example with rest 0.25: position 0.625 gives (0.625 - 0.25) / 0.75 = 0.5, and
			// position 0 gives -(0.25 - 0) / 0.25 = -1.
			get { return pointerPosition >= restingPosition ? GetUpperInput() : -GetLowerInput(); }
		}

		protected override void AwakeComponent()
		{
			if(pointer == null)
			{
				CreatePointer();
			}
			
			spriteRenderer = GetComponent<SpriteRenderer>();
			// The pointer created below uses sorting order 2, so it draws above this sprite.
			spriteRenderer.sortingOrder = 1;
			pointer.sprite = pointerSprite;
			ResetPointer();
		}

		protected override void StartComponent()
		{
			ConfigureLimits();
		}

		private void CreatePointer()
		{
			GameObject ptrObj = new GameObject("Pointer", typeof(SpriteRenderer));
			ptrObj.transform.parent = transform;
			ptrObj.transform.position = transform.position;
			ptrObj.transform.rotation = Quaternion.identity;
			pointer = ptrObj.GetComponent<SpriteRenderer>();
			pointer.sprite = pointerSprite;
			pointer.sortingOrder = 2;
			// The pointer shares the slider's layer, so the same cameras render it.
			pointer.gameObject.layer = gameObject.layer;
		}

		private void ConfigureLimits()
		{
			sizeOnScreen = GetSizeOnScreen();

			if(slideDirection == SlideDirection.BottomToTop)
			{
				lowerLimit = GetBottomRight();
				upperLimit = GetTopRight();
			}
			else if(slideDirection == SlideDirection.TopToBottom)
			{
				lowerLimit = GetTopRight();
				upperLimit = GetBottomRight();
			}
		}
		
		protected virtual void ResetPointer()
		{
			PointerPosition = restingPosition;
		}

		protected override void UpdateComponent()
		{
			if(!IsDown && resetOnRelease)
			{
				// Each frame closes a share of the gap that depends on resetSpeed; at 60 fps and
				// speed 6, that is about 10 percent of the remaining distance.
				PointerPosition = Mathf.Lerp(PointerPosition, RestingPosition, Time.deltaTime * resetSpeed);
			}
		}
		
		public override void UpdatePressedDown(Vector3 inputPosition)
		{
			UpdateProgress(inputPosition);
		}
		
		private void UpdateProgress(Vector3 inputPosition)
		{
			Vector3 inputPos = GetRelativeInputPosition(inputPosition);
			if(slideDirection == SlideDirection.TopToBottom)
			{
				inputPos.y = sizeOnScreen.y - inputPos.y;
			}
			// Heights past either end are clamped, so dragging beyond the slider holds the pointer
			// at 0 or 1.
			PointerPosition = Mathf.Clamp(inputPos.y / sizeOnScreen.y, 0, 1);
		}
		
		private void UpdatePointer()
		{
			Vector3 pos = Vector3.Lerp(lowerLimit, upperLimit, pointerPosition);
			// Ignore x changes - thanks to orthographic cameras
			pos.x = Bounds.center.x;
			pointer.transform.position = pos;
		}
		
		protected override void UpdateBoundsAutomatic()
		{
			Bounds = GetBounds(gameObject);
		}
		
		protected virtual float GetUpperInput()
		{
			float value = (pointerPosition - restingPosition) / (1.0f - restingPosition);
			// Results below deadZone, 0.02 by default, snap to zero, so small drift near rest
			// gives no input.
			return value < deadZone ? 0f : value;
		}
		
		protected virtual float GetLowerInput()
		{
			float value = (restingPosition - pointerPosition) / restingPosition;
			return value < deadZone ? 0f : value;
		}
	}
}
