/*
 * Sizes the viewport of the scroll view's own camera so it covers this component's bounds as the
 * GUI camera sees them. If no ScrollViewController is assigned, Awake creates a child object that
 * carries one. Refresh then sets that camera's rect and orthographic size and asks the controller
 * to fit its collider to the new view.
 */
using UnityEngine;
using AwesomeEngine.Gui.Components;

namespace AwesomeEngine.Gui.Components
{
	public class ScrollView : GuiComponent
	{
		public ScrollViewController scrollViewController = null;

		public float cameraSize = 4;

        protected override void AwakeComponent()
        {
            if (scrollViewController == null)
			{
                GameObject gameObject = new GameObject("ScrollViewController");
				gameObject.transform.parent = transform;
				gameObject.transform.localPosition = Vector3.zero;
				scrollViewController = gameObject.AddComponent<ScrollViewController>();
			}
        }

		[ContextMenu("Refresh")]
		public override void Refresh()
		{
			base.Refresh();

			// Zero-size bounds would give a zero-sized camera rect, so the camera is left
			// unchanged until the bounds are set.
			if (Bounds.size == Vector3.zero)
			{
				return;
			}

			if (scrollViewController == null)
			{
				return;
			}

			Camera cam = scrollViewController.camera;

			Vector3 topLeft = GetTopLeft();
			Vector3 topRight = GetTopRight();
			Vector3 bottomLeft = GetBottomLeft();
			
			// Width and height are differences of viewport coordinates; for example, corners at
			// viewport x 0.2 and 0.7 give a rect width of 0.5. The bottom-left corner is the rect
			// origin because viewport y grows upward.
			Vector3 size = new Vector3(GuiCamera.WorldToViewportPoint(topRight).x - GuiCamera.WorldToViewportPoint(topLeft).x, GuiCamera.WorldToViewportPoint(topLeft).y - GuiCamera.WorldToViewportPoint(bottomLeft).y);
			Vector3 position = GuiCamera.WorldToViewportPoint(bottomLeft);

			Rect rect = cam.rect;
			rect.width = size.x;
			rect.height = size.y;
			rect.x = position.x;
			rect.y = position.y;
			cam.rect = rect;

			cam.orthographicSize = cameraSize;

			scrollViewController.UpdateCollider();
		}

		public override void OnDrawGizmos()
		{
			DrawBounds(Color.green);
		}
	}
}
