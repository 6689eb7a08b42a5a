/*
 * Implements vertical drag scrolling for content seen through this object's orthographic camera.
 * Each frame Update reads the first touch or, in the editor, the held left mouse button, and
 * raycasts along the forward axis. It turns the vertical movement of the hit point into an offset
 * clamped between 0 and offsetMax. UpdateOffset then puts the content's top at the camera's top
 * edge, raised by that offset. While a drag moves, the GuiManager on the same object is disabled
 * so presses don't reach buttons, and it is enabled again when input stops.
 */
using UnityEngine;
using AwesomeEngine.Gui.Components;

namespace AwesomeEngine.Gui.Components
{
	using Input = UnityEngine.Input;
	[ExecuteInEditMode]
	[RequireComponent(typeof(BoxCollider))]
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(GuiManager))]
	public class ScrollViewController : MonoBehaviour
	{
		public GameObject Content;

		private GuiManager guiManager;

		private float offset;
		private float offsetMax;

		private bool mouseDragEnabled;
		private bool isScrolling;
		
		private Vector3 previousWorldPosition;

		public float Position
		{
			// Position is normalized: with offsetMax 4 and offset 1 it reads 0.25. When the
			// content fits the view, offsetMax is 0, the getter returns 0 and the setter always
			// yields 0.
			get { return offsetMax > 0 ? offset / offsetMax : 0f; }
			set { offset = Mathf.Clamp(value, 0f, 1f) * offsetMax; }
		}

		public bool IsScrolling
		{
			get { return isScrolling; }
			set
			{
				// Callbacks fire only on transitions, so setting the same value every frame
				// triggers nothing extra.
				if (isScrolling && value == false)
				{
					OnScrollEnded();
				}
				else if (isScrolling == false && value)
				{
					OnScrollStarted();
				}
				
				isScrolling = value;
			}
		}

		private void Awake()
		{
			camera.orthographic = true;
			camera.clearFlags = CameraClearFlags.Depth;

			camera.farClipPlane = 20;

			if (Content == null)
			{
				// The default content carries a GuiComponent because Reset and UpdateMaxOffset
				// read its bounds.
				GameObject gameObject = new GameObject("Content", typeof(GuiComponent));
				gameObject.transform.parent = transform;
				gameObject.transform.localPosition = Vector3.zero;

				Content = gameObject;
			}

			Reset();
		}

		public void Reset()
		{
			GuiComponent guiComponent = Content.GetComponent<GuiComponent>();
			guiComponent.Refresh();

			guiManager = GetComponent<GuiManager>();

			offset = 0;
			UpdateMaxOffset();
			UpdateOffset();

			UpdateCollider();
		}

		[ContextMenu("Refresh")]
		private void Update()
		{
			UpdateInput();
            UpdateOffset();
		}

		[ContextMenu("Update collider")]
		public void UpdateCollider()
		{
			Vector3 topLeft = camera.ViewportToWorldPoint(new Vector3(0, 1));
			Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1, 1));
			Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0, 0));

			float width = (topRight - topLeft).x;
			float height = (topLeft - bottomLeft).y;

			BoxCollider boxCollider = GetComponent<BoxCollider>();
			
			Vector3 size = boxCollider.size;
			size.x = width;
			size.y = height;
			boxCollider.size = size;
		}

		public void UpdateOffset()
		{
			Vector3 contentPos = GetContentPos();
			contentPos.y += offset;
			
			if (Content.transform.position != contentPos)
			{
				Content.transform.position = contentPos;
			}
		}

		[ContextMenu("Update max offset")]
		public void UpdateMaxOffset()
		{
			Vector3 contentPos = GetContentPos();

			GuiComponent guiComponent = Content.GetComponent<GuiComponent>();
			float height = guiComponent.Bounds.size.y;

			Vector3 bottomCenter = camera.ViewportToWorldPoint(new Vector3(0.5f, 0, 1));
			Vector3 contentBottom = new Vector3(contentPos.x, contentPos.y - height);

			// offsetMax is how far the content reaches below the camera's bottom edge. For
			// example, content with its top at y 3 and height 10 ends at y -7; with the bottom
			// edge at y -3 it can scroll up to 4. Content shorter than the view clamps to 0.
			offsetMax = Mathf.Clamp(bottomCenter.y - contentBottom.y, 0, int.MaxValue);
		}

		private void UpdateInput()
		{
			Vector3 inputPosition = GetInputPosition();

			// A zero input position is the no-input signal from GetInputPosition. Clearing
			// previousWorldPosition makes the next press begin a fresh drag without a jump.
			if (inputPosition == Vector3.zero)
			{
				previousWorldPosition = Vector3.zero;

				IsScrolling = false;
				return;
			}

			Vector3 screenPoint = camera.ScreenToWorldPoint(inputPosition);
			// The ray origin is moved back along z by the forward direction's z component, so the
			// forward ray can reach the box collider on this object.
			screenPoint.z = transform.position.z - transform.forward.z;

			RaycastHit raycast;
			if (Physics.Raycast(screenPoint, transform.forward, out raycast, float.PositiveInfinity))
			{
				// The first hit of a drag only records the point, and the offset moves from the
				// next frame on. For example, a hit moving from y 1.0 to y 1.3 raises the offset
				// by 0.3.
				if (previousWorldPosition != Vector3.zero)
				{
					Vector3 deltaPosition = raycast.point - previousWorldPosition;
					
					offset = Mathf.Clamp(offset + deltaPosition.y, 0, offsetMax);
					
					// Vertical moves of 0.02 units or less still shift the content but don't count
					// as scrolling, so a tap still reaches the GUI.
					if (Mathf.Abs(deltaPosition.y) > 0.02f)
					{
						IsScrolling = true;
						
						OnDisplaced(deltaPosition.y);
					}
				}
				
				previousWorldPosition = raycast.point;
			}
		}

		private void OnScrollStarted()
		{
			guiManager.Disable();
		}
		
		private void OnScrollEnded()
		{
			guiManager.Enable();
		}

		private void OnDisplaced(float displacement)
		{
			guiManager.Disable();
		}

		private Vector3 GetContentPos()
		{
			return camera.ViewportToWorldPoint(new Vector3(0.5f, 1, 1));
		}

		private Vector3 GetInputPosition()
		{
			Vector3 position = Vector3.zero;
			if (Application.isEditor && Input.GetMouseButton(0))
			{
				position = Input.mousePosition;
			}
			else if (Input.touchCount > 0)
			{
				position = Input.GetTouch(0).position;
			}

			return position;
		}
		
		private bool IsInputWithinCamera()
		{
			Vector3 viewPoint = camera.ScreenToViewportPoint(GetInputPosition());

			return (viewPoint.x > 0 && viewPoint.y > 0 && viewPoint.x <= 1 && viewPoint.y <= 1);
		}
	}
}
