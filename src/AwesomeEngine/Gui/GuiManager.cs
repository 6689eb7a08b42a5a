/*
 * Routes mouse and touch presses to GuiComponents found by raycasting from the GUI camera. Each
 * frame UpdateSelection raycasts first. In the editor it picks the component under the mouse when
 * the left button is held and none is selected yet. For each touch it records the component hit,
 * or null. The mouse and touch paths then send PressDown, UpdatePressedDown and PressUp to those
 * components, with touches keyed by finger id. Disable drops all pressed state and turns the
 * behaviour off until Enable.
 */
using UnityEngine;
using System.Collections.Generic;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;

namespace AwesomeEngine.Gui
{
	using Input = UnityEngine.Input;
	public class GuiManager : Manager<GuiManager>
	{
		private RaycastHit rayCastHit;

		private GuiComponent prevClickedComponent;
		private GuiComponent clickedComponent;

		/// <summary>
		/// Rebuilt every frame from the current touches, mapping each touch to the component under
		/// it, or to null.
		/// </summary>
		private Dictionary<Touch, GuiComponent> touches = new Dictionary<Touch, GuiComponent>();
		/// <summary>
		/// Maps a finger id to the component that finger pressed. An entry lives from Began until
		/// Ended or Canceled, so the finger keeps its component even after sliding off it.
		/// </summary>
		private Dictionary<int, GuiComponent> downComponents = new Dictionary<int, GuiComponent>();

		public Camera GuiCamera { get; protected set; }

		protected override void AwakeManager()
		{
			if (camera != null)
			{
				GuiCamera = camera;
			}
		}

		public override void OnSceneChanged() 
		{
			GuiCamera = VerifyTransformComponent<Camera>(CoreTransforms.Gui);
			GuiCamera.isOrthoGraphic = true;
			GuiCamera.farClipPlane = 20;
			GuiCamera.clearFlags = CameraClearFlags.Depth;

			Transform gui = AwesomeCore.GetTransform(CoreTransforms.Gui);
			gui.position = new Vector3(1000f, 1000f, 1000f);
		}
		
		protected override void UpdateManager() 
		{
			UpdateSelection();

			if (Application.isEditor)
			{
				ProcessMouseInput();
			}
			
			ProcessTouchInput();
		}

		private void ProcessMouseInput()
		{
			// handle processing of mouse input
			if (Input.GetMouseButton(0))
			{
				// PressDown is sent once per press: after the first frame IsDown is true and later
				// frames only update the position.
				if (clickedComponent != null && !clickedComponent.IsDown)
				{
					clickedComponent.PressDown(Input.mousePosition);
				}
			}
			
			if (clickedComponent != null)
			{
				if (clickedComponent.IsDown)
				{
					clickedComponent.UpdatePressedDown(Input.mousePosition);
				}
			}
			
			// The release goes to the component recorded at the end of an earlier frame. Clearing
			// both fields lets the next press select a new component.
			if (Input.GetMouseButtonUp(0))
			{
				if (prevClickedComponent != null)
				{
					prevClickedComponent.PressUp(Input.mousePosition);

					clickedComponent = null;
					prevClickedComponent = null;
				}
			}
						
			if (clickedComponent != null)
			{
				prevClickedComponent = clickedComponent;
			}
		}

		private void ProcessTouchInput()
		{
			// handle touch input
			foreach (KeyValuePair<Touch, GuiComponent> pair in touches)
			{
				Touch touch = pair.Key;
				GuiComponent guiComponent = pair.Value;
				
				if (touch.phase == TouchPhase.Began)
				{
					// The finger-id check keeps a finger that already holds a component from
					// pressing another one.
					if (guiComponent != null && !downComponents.ContainsKey(touch.fingerId))
					{						
						guiComponent.PressDown(touch.position);

						downComponents[touch.fingerId] = guiComponent;
					}
				}
				
				if (downComponents.ContainsKey(touch.fingerId))
				{
					GuiComponent component = downComponents[touch.fingerId];
					component.UpdatePressedDown(touch.position);
				}
				
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					if (downComponents.ContainsKey(touch.fingerId))
					{
						downComponents[touch.fingerId].PressUp(touch.position);

						downComponents.Remove(touch.fingerId);
					}
				}
			}
		}

		private void UpdateSelection()
		{
			// handle mouse selection
            if (Application.isEditor)
            {
                if (Input.GetMouseButton(0))
                {
                    if (clickedComponent == null)
                    {
                        Ray ray = GuiCamera.ScreenPointToRay(Input.mousePosition);

                        GuiComponent component = GetComponentByRay(ray);
                        clickedComponent = component;
                    }
                }
            }
			
			// handle touch selection
			touches.Clear();
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					
					Ray ray = GuiCamera.ScreenPointToRay(touch.position);
					
					GuiComponent component = GetComponentByRay(ray);
					touches[touch] = component;
				}
			}
		}

		public GuiComponent GetComponentByRay(Ray ray)
		{
			// Returns null both when nothing is hit and when the hit collider has no GuiComponent.
			if (Physics.Raycast(ray, out rayCastHit))
			{
				return rayCastHit.collider.GetComponent<GuiComponent>();
			}
			
			return null;
		}

		/// <summary>
		/// Raycasts from the camera on this object rather than from GuiCamera, and stores the hit
		/// in the shared rayCastHit field that the gizmo draws.
		/// </summary>
		public bool TouchHasCollision(Touch touch)
		{
			Ray ray = camera.ScreenPointToRay(touch.position);
			return Physics.Raycast(ray, out rayCastHit);
		}

		public bool IsFingerIdInUse(int fingerId)
		{
			return downComponents.ContainsKey(fingerId);
		}

		/// <summary>
		/// Forgets the mouse selection and every finger's pressed component, then disables this
		/// behaviour. No press events are sent until Enable is called.
		/// </summary>
		public void Disable()
		{
			clickedComponent = null;
			prevClickedComponent = null;
			downComponents.Clear();

			enabled = false;
		}

		public void Enable()
		{
			enabled = true;
		}

		protected virtual void OnDrawGizmos()
		{
			// The line is drawn only in play mode after a raycast has hit; a zero hit point is
			// treated as no hit yet.
			if (!Application.isPlaying || GuiCamera == null || rayCastHit.point == Vector3.zero)
			{
				return;
			}

			Gizmos.color = Color.red;
			Gizmos.DrawLine(GuiCamera.transform.position, rayCastHit.point);
		}
	}
}
