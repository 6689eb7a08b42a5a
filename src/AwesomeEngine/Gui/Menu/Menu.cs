/*
 * Abstract base for menus, with flags for the back button and the menu stack, and two hooks for
 * being stacked and unstacked that do nothing unless overridden.
 */
using UnityEngine;

namespace AwesomeEngine.Gui.Menu
{
	public abstract class Menu : MonoBehaviour
	{
		public bool disableBackButton;
		public bool clearMenuStack;

		public virtual void OnStacked()
		{
		}
		
		public virtual void OnUnstacked()
		{
		}
	}
}
