/*
 * Brake slider built on the throttle slider. It rests at 0 instead of at restingPosition, and
 * below rest its input grows toward the top instead of toward the bottom.
 */
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	/// <summary>
	/// The deceleration slider - works opposite to the accelaration slider
	/// When the player releases the slider - the input goes to zero
	/// Yet when holding the slider - the input changes to max
	/// </summary>
	public class DecelerationSlider : AccelerationSlider
	{
		public override float Input
		{
			// Example with rest 0.25: position 0.1 gives 1 - 0.6 = 0.4, and position 0 gives 1 - 1
			// = 0.
			get { return pointerPosition >= restingPosition ? -GetUpperInput() : GetLowerInput(); }
		}

		public override void Refresh()
		{
			PointerPosition = 0;
		}
		
		protected override void UpdateComponent()
		{
			if(!IsDown && resetOnRelease)
			{
				PointerPosition = Mathf.Lerp(PointerPosition, 0f, Time.deltaTime * resetSpeed);
			}
		}

		protected override float GetLowerInput()
		{
			// Near rest, the base value is first zeroed by its own dead zone, so the result there
			// becomes 1.
			float value = 1.0f - base.GetLowerInput();
			return value < deadZone ? 0f : value;
		}
	}
}
