/*
 * Menu shown between rounds that displays the Gui/Totals object while enabled and offers Next and
 * Pause. Next calls the OnNext callback, if set, and then deactivates the menu. Pause, or Escape
 * during Update, hides the totals and opens the pause menu.
 */
using UnityEngine;

using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Menu;
using RenviRel.Gui.Hud.Parts;

namespace RenviRel.Gui.Menus
{
    public class NextRoundMenu : Menu
    {
        public delegate void OnNextHandler();

		GameObject _totals;

        public Button buttonNext;
        public Button buttonPause;

        public OnNextHandler OnNext;


        private void Awake()
        {
            buttonNext.OnClicked += OnNextClicked;
            buttonPause.OnClicked += OnPauseClicked;

            // Found once by scene path and reused for every later show and hide.
            _totals = GameObject.Find("Gui/Totals").gameObject;
        }

        private void OnDestroy()
        {
            // Unsubscribes so the buttons keep no handlers pointing at the destroyed menu.
            buttonNext.OnClicked -= OnNextClicked;
            buttonPause.OnClicked -= OnPauseClicked;
        }

        private void OnEnable()
        {
            ShowTotals();
        }

        private void OnNextClicked(GuiComponent sender)
        {
            if (OnNext != null)
                OnNext.Invoke();
            Manager<MenuManager>.Instance.DeactivateMenu();
        }

        private void OnPauseClicked(GuiComponent sender)
        {
			if(_totals != null) _totals.SetActive(false);
			Manager<MenuManager>.Instance.ActivatePauseMenu();
        }

        private void ShowTotals()
        {
			_totals.SetActive(true);
        }

		public void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(_totals != null) _totals.SetActive(false);
				Manager<MenuManager>.Instance.ActivatePauseMenu();
			}
		}
    }
}
