/*
 * Builds a set of child sprite objects, one per segment, all using the assigned sprite, named by
 * index and placed at the local origin. Every Refresh, including one triggered by the Segments
 * setter, destroys the existing children and recreates them. No children are rebuilt while sprite
 * is null.
 */
using UnityEngine;

namespace AwesomeEngine.Gui.Components
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(SpriteRenderer))]
	public class SegmentedBar : GuiComponent
	{
		public Sprite sprite;
		public int segments;

		public int Segments
		{
			get { return segments; }
			set { segments = value; Refresh(); }
		}

		protected override void AwakeComponent()
		{
			UpdateSegments();
		}

		[ContextMenu("Refresh")]
		public override void Refresh()
		{
			UpdateSegments();

			base.Refresh();
		}

		private void UpdateSegments()
		{
			if (sprite == null)
			{
				return;
			}

			// Destroy all child objects
			DestroyChildren();

			// A segments value of zero or less leaves the bar with no children after the destroy.
			for (int i = 0; i < segments; i++)
			{
				// Create new game object as a child
				GameObject gameObject = new GameObject(i.ToString());
				gameObject.transform.parent = transform;
				gameObject.transform.localPosition = Vector3.zero;

				// Add sprite renderer and update sprite
				SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
				spriteRenderer.sprite = sprite;
			}
		}
	}
}
