/*
 * HUD part that holds the pause button; a click asks the MenuManager singleton to open the pause
 * menu. Awake subscribes to the button, so buttonPause must be assigned before this object wakes.
 */
using UnityEngine;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.World;

namespace AwesomeEngine.Gui.Hud.Parts
{
	public class MainHudPart : HudPart
	{
		public Button buttonPause;

		private void Awake()
		{
			buttonPause.OnClicked += OnPauseClicked;
		}

		private void OnPauseClicked(GuiComponent sender)
		{
			MenuManager menuManager = Manager<MenuManager>.Instance;
			menuManager.ActivatePauseMenu();
		}
	}
}
