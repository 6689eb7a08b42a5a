/*
 * Keeps a stack of menu instances under a "Menu" child of the GUI root, and shows only the top one
 * while the HUD is hidden. AwakeManager creates the prefabs inactive, at most one per type, and
 * GetMenu finds them later by type. ActivateMenu hides the current top, pushes the new menu and
 * calls its OnStacked. DeactivateMenu pops the top menu, calls its OnUnstacked and shows the menu
 * below again. When the stack empties, the background is hidden, the HUD returns and the core is
 * unpaused; Escape pops the top menu, or opens the pause menu if none is open.
 */
using System;
using System.Collections.Generic;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using UnityEngine;

namespace AwesomeEngine.Gui.Menu
{
	
	public class MenuManager : Manager<MenuManager>
	{
		/// <summary>
		/// Only the top menu is active; covered menus stay on the stack but are set inactive.
		/// </summary>
		private Stack<Menu> menuStack = new Stack<Menu>();
		private Menu startingMenuInst;
		private Menu pauseMenuInst;
		
		public List<Menu> menuPrefabs = new List<Menu>();
		public GameObject background;
		public Menu startingMenu;
		public Menu pauseMenu;
		public bool DisablePauseButton = false;
		
		/// <summary>
		/// Retrieves the top stacked menu
		/// </summary>
		public Menu ActiveMenu
		{
			get { return menuStack.Count > 0 ? menuStack.Peek() : null; }
		}
		
		/// <summary>
		/// Retrieves the parent of all menus instantiated by this manager
		/// </summary>
		public Transform MenuTransform { get; protected set; }
		
		protected override void AwakeManager()
		{
			MenuTransform = VerifyTransformChild(CoreTransforms.Gui, "Menu");
			
			// Menus appear behind HUD elements
			Vector3 pos = MenuTransform.localPosition;
			pos.z = 5.0f;
			MenuTransform.localPosition = pos;
			
			// Instantiate pre-assigned menus
			foreach (Menu menuPrefab in menuPrefabs)
			{
				InstantiateMenu(menuPrefab);
			}

			// Instantiate some common menus
			startingMenuInst = InstantiateMenu(startingMenu);
			pauseMenuInst = InstantiateMenu(pauseMenu);
			
			// Automatically activate the starting menu that was added
			if (startingMenuInst != null)
			{
				startingMenuInst.gameObject.SetActive(true);
			}
		}
		
		private Menu InstantiateMenu(Menu menuPrefab)
		{
			// Null prefabs return null, and so does any prefab whose type already has an instance
			// under MenuTransform; so if the pause or starting prefab is also listed in
			// menuPrefabs, its instance field here stays null.
			if(!menuPrefab || GetMenu(menuPrefab.GetType()))
			{
				return null;
			}
			Menu menuInst = (Menu)UnityEngine.Object.Instantiate(menuPrefab);
			menuInst.transform.parent = MenuTransform;
			menuInst.transform.position = MenuTransform.position;
			menuInst.transform.rotation = MenuTransform.rotation;
			// New instances start hidden until ActivateMenu or the starting-menu step shows them.
			menuInst.gameObject.SetActive(false);
			return menuInst;
		}
		
		protected override void StartManager()
		{
			if(startingMenu != null)
			{
				ActivateMenu(startingMenuInst);
			}
		}
		
		protected override void UpdateManager()
		{
			// With no menu open, Escape acts only when a HUD manager exists, and then opens the
			// pause menu through DeactivateMenu; with a menu open, it pops that menu unless the
			// menu sets disableBackButton.
			bool shouldDeactivate = ActiveMenu == null ? HudManager.Instance != null : !ActiveMenu.disableBackButton;
			if(UnityEngine.Input.GetKeyDown(KeyCode.Escape) && shouldDeactivate)
			{
				DeactivateMenu();
			}
		}
		
		/// <summary>
		/// Enables a menu and displays it
		/// </summary>
		public void ActivateMenu<T>() where T : Menu
		{
			this.ActivateMenu<T>(true);
		}
		
		/// <summary>
		/// Enables a menu and displays it
		/// </summary>
		/// <param name="animate">
		/// A <see cref="System.Boolean"/> - play animation?
		/// </param>
		public void ActivateMenu<T>(bool animate) where T : Menu
		{
			T menu = GetMenu<T>();
			if(menu != null)
			{
				ActivateMenu(menu, animate);
			}
			else
			{
				Debug.LogWarning("Unable to activate menu \"" + typeof(T).Name + "\" because it couldn't be found.");
			}
		}
		
		/// <summary>
		/// Enables a menu and displays it
		/// </summary>
		public void ActivateMenu(Menu menu)
		{
			ActivateMenu(menu, true);
		}
		
		/// <summary>
		/// Enables a menu and displays it
		/// </summary>
		/// <param name="animate">
		/// A <see cref="System.Boolean"/> - play animation?
		/// </param>
		public void ActivateMenu(Menu menu, bool animate)
		{
			if(menu == null)
			{
				Debug.LogWarning("Unable to activate menu because it is null.");
				return;
			}
			
			// A menu flagged clearMenuStack first drops everything below it, so popping it returns
			// straight to the HUD.
			if(menu.clearMenuStack)
			{
				EraseStack();
			}
			
			SetHudEnabled(false);
			// The covered menu is hidden but stays stacked, so DeactivateMenu can show it again
			// later.
			if(ActiveMenu != null)
			{
				ActiveMenu.gameObject.SetActive(false);
			}
			menuStack.Push(menu);
			menu.OnStacked();
			
			// Play animation before showing menu
			if(animate)
			{
				// When a GuiAnimation is present, its Enable call takes the place of
				// SetActive(true); menus without one are shown at once.
				GuiAnimation animation = menu.GetComponent<GuiAnimation>();
				if(animation)
				{
					animation.Enable();
				}
				else
				{
					menu.gameObject.SetActive(true);
				}
			}
			// Show menu immediately
			else
			{
				menu.gameObject.SetActive(true);
			}
			
			SetBackgroundEnabled(true);
		}
		
		/// <summary>
		/// Displays the pause menu if not disabled
		/// </summary>
		public void ActivatePauseMenu()
		{
			if(!DisablePauseButton)
			{
				// pauseMenuInst is null when no pause prefab was assigned, and ActivateMenu then
				// logs a warning.
				ActivateMenu(pauseMenuInst);
			}
		}
		
		/// <summary>
		/// Deactivates the last stacked menu
		/// </summary>
		public Menu DeactivateMenu()
		{
			// When there is no active menu...
			if(menuStack.Count == 0)
			{
				// ...replace it with the pause menu (if any)
				ActivatePauseMenu();
				return null;
			}
			
			// Deactivate menu and notify it that it's unstacked
			Menu menu = menuStack.Pop();
			menu.gameObject.SetActive(false);
			menu.OnUnstacked();
			
			// The menu now on top was hidden when it was covered, so it is shown again here.
			if(ActiveMenu != null)
			{
				ActiveMenu.gameObject.SetActive(true);
			}
			// Deactivate manager if no menus are left on stack
			if(menuStack.Count == 0)
			{
				SetBackgroundEnabled(false);
				SetHudEnabled(true);
				AwesomeCore.Instance.SetPaused(false);
			}
			return menu;
		}
		
		/// <summary>
		/// Retrieves a menu by it's type - NULL if not found
		/// </summary>
		public Menu GetMenu(Type type)
		{
			// Inactive children are included, and subclasses of the type also match; the first
			// match in hierarchy order wins.
			Component[] menus = MenuTransform.GetComponentsInChildren(type, true);
			if(menus.Length > 0)
			{
				return (Menu)menus[0];
			}
			return null;
		}
		
		/// <summary>
		/// Retrieves a menu by it's type - NULL if not found
		/// </summary>
		public T GetMenu<T>() where T : Menu
		{
			Menu menu = GetMenu(typeof(T));
			return menu != null ? (T)menu : null;
		}

		/// <summary>
		/// Henceforth the HUD will be enabled/disabled
		/// </summary>
		public void SetHudEnabled(bool enabled)
		{
			HudManager hud = Manager<HudManager>.Instance;
			if(hud != null)
			{
				hud.SetHudEnabled(enabled);
			}
		}
		
		/// <summary>
		/// Deactivates all menus in the menu stack
		/// </summary>
		public void EraseStack()
		{
			// A single menu goes through DeactivateMenu, which hides it and calls its OnUnstacked.
			// With more, each is hidden and gets OnUnstacked here, since DeactivateMenu would show
			// the one below again; an empty stack is left alone, since it would open the pause menu.
			if(menuStack.Count == 1)
			{
				DeactivateMenu();
			}
			foreach(Menu stackedMenu in menuStack)
			{
				stackedMenu.gameObject.SetActive(false);
				stackedMenu.OnUnstacked();
			}
			menuStack.Clear();
		}
		
		private void SetBackgroundEnabled(bool enabled)
		{
			if(background == null)
			{
				return;
			}
			
			// SetActive is called only when the state actually changes.
			if(enabled && !background.activeSelf)
			{
				background.SetActive(true);
			}
			else if(!enabled && background.activeSelf)
			{
				background.SetActive(false);
			}
		}
	}
}
