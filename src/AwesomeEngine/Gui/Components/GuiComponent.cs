using UnityEngine;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Gui.Components
{
	/// <summary>
	/// Base of the GUI parts. GuiManager presses, follows and releases the component its ray hits
	/// (through a collider on the object); a press released is a click. Bounds cover the renderers of
	/// the object and its children, kept up to date each frame as the part moves, and give the corners
	/// and the size on the GUI camera's screen.
	/// </summary>
	public class GuiComponent : MonoBehaviour
	{
		public delegate void GuiComponentHandler(GuiComponent sender);

		public event GuiComponentHandler OnPressedDown;
		public event GuiComponentHandler OnPressedUp;
		public event GuiComponentHandler OnClicked;
		public event GuiComponentHandler onDestroy;

		public bool IsDown { get; private set; }

		public Bounds Bounds { get; set; }

		protected Camera GuiCamera
		{
			get { return Manager<GuiManager>.Instance.GuiCamera; }
		}

		/// <summary>
		/// Where the component appears on the GUI camera, as a viewport point
		/// </summary>
		protected Vector3 screenPosition
		{
			get { return GuiCamera.WorldToViewportPoint(transform.position); }
		}

		// INFO :: lifecycle

		private void Awake()
		{
			UpdateBoundsAutomatic();
			AwakeComponent();
		}

		private void Start()
		{
			UpdateBoundsAutomatic();
			StartComponent();
		}

		private void Update()
		{
			UpdateBoundsAutomatic();
			UpdateComponent();
		}

		private void OnDestroy()
		{
			if (onDestroy != null)
			{
				onDestroy(this);
			}
		}

		protected virtual void AwakeComponent()
		{
		}

		protected virtual void StartComponent()
		{
		}

		protected virtual void UpdateComponent()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		// INFO :: input

		public virtual void PressDown(Vector3 position)
		{
			IsDown = true;

			if (OnPressedDown != null)
			{
				OnPressedDown(this);
			}
		}

		public virtual void UpdatePressedDown(Vector3 position)
		{
		}

		public void PressUp(Vector3 position)
		{
			IsDown = false;

			if (OnPressedUp != null)
			{
				OnPressedUp(this);
			}

			if (OnClicked != null)
			{
				OnClicked(this);
			}
		}

		// INFO :: bounds

		public virtual void Refresh()
		{
			UpdateBoundsAutomatic();
		}

		protected virtual void UpdateBoundsAutomatic()
		{
			// the renderers of the object (its own first) and of its active children
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : GetBounds(gameObject);

			for (int i = 1; i < renderers.Length; i++)
			{
				bounds.Encapsulate(renderers[i].bounds);
			}

			Bounds = bounds;
		}

		/// <summary>
		/// The bounds of one object's own renderer, or an empty box at its position
		/// </summary>
		protected Bounds GetBounds(GameObject target)
		{
			Renderer targetRenderer = target.renderer;
			if (targetRenderer != null)
			{
				return targetRenderer.bounds;
			}

			return new Bounds(target.transform.position, Vector3.zero);
		}

		public Vector3 GetTopLeft()
		{
			return new Vector3(Bounds.min.x, Bounds.max.y, Bounds.center.z);
		}

		public Vector3 GetTopRight()
		{
			return new Vector3(Bounds.max.x, Bounds.max.y, Bounds.center.z);
		}

		public Vector3 GetBottomLeft()
		{
			return new Vector3(Bounds.min.x, Bounds.min.y, Bounds.center.z);
		}

		public Vector3 GetBottomRight()
		{
			return new Vector3(Bounds.max.x, Bounds.min.y, Bounds.center.z);
		}

		/// <summary>
		/// The size of the bounds on the screen, in pixels
		/// </summary>
		public Vector2 GetSizeOnScreen()
		{
			return GuiCamera.WorldToScreenPoint(GetTopRight()) - GuiCamera.WorldToScreenPoint(GetBottomLeft());
		}

		/// <summary>
		/// A screen position relative to the bottom-left corner of the bounds on the screen
		/// </summary>
		public Vector3 GetRelativeInputPosition(Vector3 inputPosition)
		{
			Vector3 relative = inputPosition - GuiCamera.WorldToScreenPoint(GetBottomLeft());
			relative.z = 0f;
			return relative;
		}

		// INFO :: children

		public void DestroyChildren()
		{
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
		}

		// INFO :: gizmos

		public void DrawBounds(Color color)
		{
			Gizmos.color = color;
			Gizmos.DrawLine(GetTopLeft(), GetTopRight());
			Gizmos.DrawLine(GetTopRight(), GetBottomRight());
			Gizmos.DrawLine(GetBottomRight(), GetBottomLeft());
			Gizmos.DrawLine(GetBottomLeft(), GetTopLeft());
		}

		public virtual void OnDrawGizmos()
		{
			DrawBounds(Color.white);
		}
	}
}
