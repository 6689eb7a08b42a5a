/*
 * Menu that pauses the game and mutes audio while it is on the menu stack. It offers resume,
 * restart and quit, plus buttons that choose one of CarHudPart's three controller presets.
 * OnStacked and OnUnstacked set the pause flag and volume as the menu is pushed and popped.
 * Restart and quit restore volume from the sound setting before loading a level. Each input button
 * assigns a preset on the HUD part, which saves it, and then redraws the status indicators; the
 * indicators are also refreshed whenever the menu is enabled.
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
    public class GameOverMenu : Menu
    {
        public Button buttonResume;
        public Button buttonRestart;
        public Button buttonQuit;

        public Button buttonInputSteeringWheel;
        public Button buttonInputArrows;
        public Button buttonInputGyroscope;

        public SpriteRenderer indicatorSteeringWheel, indicatorArrows, indicatorGyroscope;
        public Sprite spriteStatusEnabled, spriteStatusDisabled;


        private void Awake()
        {
            // Resume, restart and quit must be assigned; the input buttons are optional and stay
            // unsubscribed when empty.
            buttonResume.OnClicked += OnResumeClicked;
            buttonRestart.OnClicked += OnRestartClicked;
            buttonQuit.OnClicked += OnQuitClicked;

            if (buttonInputSteeringWheel != null)
                buttonInputSteeringWheel.OnClicked += OnInputSteeringWheelClicked;
            if (buttonInputArrows != null)
                buttonInputArrows.OnClicked += OnInputArrowsClicked;
            if (buttonInputGyroscope != null)
                buttonInputGyroscope.OnClicked += OnInputGyroscopeClicked;
        }

        private void OnEnable()
        {
            UpdateInputButtons();
        }

        private void OnResumeClicked(GuiComponent sender)
        {
            AwesomeCore.Instance.IsPaused = false;
            Manager<MenuManager>.Instance.DeactivateMenu();
        }

        private void OnRestartClicked(GuiComponent sender)
        {
            var am = Manager<AudioManager>.Instance;
            // Restores volume from the sound setting, 1 when enabled and 0 when muted, undoing the
            // 0 set by OnStacked.
            am.Volume = am.SoundEnabled ? 1.0f : 0.0f;

            AwesomeCore.Instance.RestartLevel();
        }

        private void OnQuitClicked(GuiComponent sender)
        {
            var am = Manager<AudioManager>.Instance;
            am.Volume = am.SoundEnabled ? 1.0f : 0.0f;

            AwesomeCore.Instance.LoadLevel("MainMenu");
        }

        public override void OnStacked()
        {
            // Volume is forced to 0 while this menu is stacked, whatever the sound setting.
            Manager<AudioManager>.Instance.Volume = 0.0f;
            AwesomeCore.Instance.IsPaused = true;
        }

        public override void OnUnstacked()
        {
            var am = Manager<AudioManager>.Instance;
            // Volume follows SoundEnabled again once the menu leaves the stack.
            am.Volume = am.SoundEnabled ? 1.0f : 0.0f;
            AwesomeCore.Instance.IsPaused = false;
        }

        private void OnSoundClicked(GuiComponent sender)
        {
            var am = Manager<AudioManager>.Instance;
            am.SoundEnabled = !am.SoundEnabled;
        }

        private void OnInputSteeringWheelClicked(GuiComponent sender)
        {
            var hud = HudManager.GetHudPart<CarHudPart>();
            // Setting Setup applies the preset to the HUD and saves it to PlayerPrefs before the
            // indicators are redrawn.
            hud.Setup = CarHudPart.ControllerSetup.WheelSlider;
            UpdateInputButtons();
        }

        private void OnInputArrowsClicked(GuiComponent sender)
        {
            var hud = HudManager.GetHudPart<CarHudPart>();
            hud.Setup = CarHudPart.ControllerSetup.ArrowPedals;
            UpdateInputButtons();
        }

        private void OnInputGyroscopeClicked(GuiComponent sender)
        {
            var hud = HudManager.GetHudPart<CarHudPart>();
            hud.Setup = CarHudPart.ControllerSetup.GyroSliders;
            UpdateInputButtons();
        }

        private void UpdateInputButtons()
        {
            var hud = HudManager.GetHudPart<CarHudPart>();
            // Without a CarHudPart the indicators keep their current sprites.
            if (hud == null)
                return;

            // The indicator matching the current preset gets the enabled sprite and the others get
            // the disabled one; unassigned renderers are skipped.
            if (indicatorSteeringWheel != null)
                indicatorSteeringWheel.sprite = hud.Setup == CarHudPart.ControllerSetup.WheelSlider ? spriteStatusEnabled : spriteStatusDisabled;
            if (indicatorArrows != null)
                indicatorArrows.sprite = hud.Setup == CarHudPart.ControllerSetup.ArrowPedals ? spriteStatusEnabled : spriteStatusDisabled;
            if (indicatorGyroscope != null)
                indicatorGyroscope.sprite = hud.Setup == CarHudPart.ControllerSetup.GyroSliders ? spriteStatusEnabled : spriteStatusDisabled;
        }
    }
}
