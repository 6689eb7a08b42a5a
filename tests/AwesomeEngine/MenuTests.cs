/*
 * Drives the menu stack, the sound toggle, the main and pause menus and the HUD through loaded
 * scenes and taps. Most tests call StartWithMenus. It builds a HudManager prefab with a
 * MainHudPart and a MenuManager prefab whose starting menu is a PlainMenu, loads "Level" with
 * them, and keeps the live managers in the menus and hud fields. Escape presses the key and runs
 * two frames before any checks. The assertions read which menu, HUD and background objects are
 * active, plus AudioListener.volume, Time.timeScale and AwesomeCore.PendingScene.
 */
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Hud.Parts;
using AwesomeEngine.Gui.Menu;
using UnityEngine;
using Xunit;
using static Tests.AwesomeEngine.EngineScenes;

namespace Tests.AwesomeEngine
{
    public class MenuTests
    {
        // Job 4
        [Fact]
        public void SoundToggleSwitchesTheSavedSoundSettingAndShowsIt()
        {
            Host.Reset();
            // Prefs are cleared and SoundEnabled is saved as 0, so the AudioManager starts muted:
            // volume 0 and only the Off button showing.
            Host.ClearPrefs();
            PlayerPrefs.SetInt("SoundEnabled", 0);
            SoundToggle toggle = null;
            Start("Level", Core(Prefab<AudioManager>("AudioManager"), Prefab<GuiManager>("GuiManager")), scene =>
            {
                toggle = Child<SoundToggle>(GuiPanel(), "Sound");
                toggle.buttonSoundOn = AddButton(toggle, "On");
                toggle.buttonSoundOff = AddButton(toggle, "Off");
            });
            AudioManager audio = Manager<AudioManager>();
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(toggle.buttonSoundOn.gameObject.activeSelf);
            Assert.True(toggle.buttonSoundOff.gameObject.activeSelf);

            // Tapping the visible Off button turns sound on: the pref becomes 1, the volume 1, and
            // the toggle swaps to show On.
            Tap(toggle.buttonSoundOff);
            Assert.True(audio.SoundEnabled);
            Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(toggle.buttonSoundOn.gameObject.activeSelf);
            Assert.False(toggle.buttonSoundOff.gameObject.activeSelf);
            // The clip's name reaching the log shows that playback goes through while sound is
            // enabled.
            audio.Play(new AudioClip("click", 0.1f));
            Assert.True(Logged("click"));

            // Tapping On switches back to muted, with volume 0.
            Tap(toggle.buttonSoundOn);
            Assert.False(audio.SoundEnabled);
            Assert.Equal(0f, AudioListener.volume);
        }

        /// <summary>
        /// The live instances from the loaded scene, not the prefabs; StartWithMenus sets them.
        /// </summary>
        private MenuManager menus;
        private HudManager hud;

        // A core with sound, GUI input, a HUD with its main part and menus; the starting menu is a PlainMenu.
        private void StartWithMenus(Menu pauseMenu, params Menu[] menuPrefabs)
        {
            // The part is added to the prefab's HudParts list, and its Pause button is a child of
            // the part.
            HudManager hudPrefab = Prefab<HudManager>("HudManager");
            MainHudPart mainPart = Prefab<MainHudPart>("MainHud");
            mainPart.buttonPause = AddButton(mainPart, "Pause");
            hudPrefab.HudParts.Add(mainPart);
            MenuManager menuPrefab = Menus(Prefab<PlainMenu>("Start"), pauseMenu, menuPrefabs);
            // The background starts inactive. The tests expect the manager to show it while a menu
            // is open and hide it when the stack is empty.
            menuPrefab.background = new GameObject("Background");
            menuPrefab.background.transform.parent = menuPrefab.transform;
            menuPrefab.background.SetActive(false);
            Start("Level", Core(Prefab<AudioManager>("AudioManager"), Prefab<GuiManager>("GuiManager"), hudPrefab, menuPrefab));
            menus = Manager<MenuManager>();
            hud = Manager<HudManager>();
        }

        /// <summary>
        /// Resume, Restart and Quit sit at x -3, 0 and 3, so each tap lands on only its own
        /// collider.
        /// </summary>
        private static PauseMenu PauseMenuPrefab()
        {
            PauseMenu pause = Prefab<PauseMenu>("Pause");
            pause.buttonResume = AddButton(pause, "Resume", -3f);
            pause.buttonRestart = AddButton(pause, "Restart");
            pause.buttonQuit = AddButton(pause, "Quit", 3f);
            return pause;
        }

        /// <summary>
        /// Presses Escape and runs two frames, so the menu change is in place when the caller
        /// asserts.
        /// </summary>
        private void Escape()
        {
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            Host.Step();
        }

        // Job 5
        [Fact]
        public void MenuStackShowsOnlyTheTopMenuAndEscapeWalksBackToThePauseMenu()
        {
            Host.Reset();
            CoveringMenu covering = Prefab<CoveringMenu>("Covering");
            // Gives the covering menu an enter clip; once the menu is activated, the test expects
            // its Animation to be playing a clip named "enable".
            covering.gameObject.AddComponent<GuiAnimation>().enterAnimation = new AnimationClip("slide", 0.5f);
            StartWithMenus(PauseMenuPrefab(), covering);

            // The starting PlainMenu is active right after load, with the HUD hidden and the
            // background shown.
            PlainMenu start = menus.GetMenu<PlainMenu>();
            Assert.Same(start, menus.ActiveMenu);
            Assert.True(start.gameObject.activeInHierarchy);
            Assert.False(hud.HudTransform.gameObject.activeSelf);
            Assert.True(menus.background.activeSelf);

            // Pushing a menu hides the one under it, so only the top of the stack is shown.
            menus.ActivateMenu<CoveringMenu>();
            CoveringMenu top = menus.GetMenu<CoveringMenu>();
            Assert.Same(top, menus.ActiveMenu);
            Assert.False(start.gameObject.activeSelf);
            Assert.True(top.GetComponent<Animation>().IsPlaying("enable"));

            // Each Escape pops one menu. The first returns to the starting menu, the second
            // empties the stack (HUD shown, background hidden), and a third opens the pause menu
            // and pauses the core.
            Escape();
            Assert.Same(start, menus.ActiveMenu);
            Assert.True(start.gameObject.activeSelf);
            Assert.False(top.gameObject.activeSelf);

            Escape();
            Assert.Null(menus.ActiveMenu);
            Assert.True(hud.HudTransform.gameObject.activeSelf);
            Assert.False(menus.background.activeSelf);

            Escape();
            Assert.IsType<PauseMenu>(menus.ActiveMenu);
            Assert.True(AwesomeCore.Instance.IsPaused);

            // a clearing menu hides the menus it drops and opens no pause menu over an empty stack
            PauseMenu pause = menus.GetMenu<PauseMenu>();
            // With clearMenuStack now set, activating the covering menu drops the pause and
            // starting menus and hides both.
            top.clearMenuStack = true;
            menus.ActivateMenu<PlainMenu>(false);
            menus.ActivateMenu<CoveringMenu>(false);
            Assert.False(pause.gameObject.activeSelf);
            Assert.False(start.gameObject.activeSelf);
            // Escape closes the only remaining menu. Activating the covering menu again must leave
            // the pause menu hidden, with the covering menu on top.
            Escape();
            menus.ActivateMenu<CoveringMenu>(false);
            Assert.False(pause.gameObject.activeSelf);
            Assert.Same(top, menus.ActiveMenu);
        }

        [Fact]
        public void ClearingMenuDropsTheStackAndBackButtonCanBeDisabled()
        {
            Host.Reset();
            CoveringMenu covering = Prefab<CoveringMenu>("Covering");
            // With both flags set, Escape leaves the covering menu on top, and the starting menu
            // it cleared stays hidden.
            covering.clearMenuStack = true;
            covering.disableBackButton = true;
            StartWithMenus(null, covering);

            menus.ActivateMenu<CoveringMenu>(false);
            Escape();
            Assert.IsType<CoveringMenu>(menus.ActiveMenu);
            Assert.False(menus.GetMenu<PlainMenu>().gameObject.activeSelf);

            // DeactivateMenu still closes a menu whose back button is disabled, and the HUD
            // returns.
            menus.DeactivateMenu();
            Assert.Null(menus.ActiveMenu);
            Assert.True(hud.HudTransform.gameObject.activeSelf);

            // No pause menu was passed here, so ActivatePauseMenu leaves nothing active and logs
            // the null-menu message.
            menus.ActivatePauseMenu();
            Assert.Null(menus.ActiveMenu);
            Assert.True(Logged("Unable to activate menu because it is null."));
        }

        // Job 6
        [Fact]
        public void EngineMainMenuPlaysTheCameraClipLoadsTheCityAndQuitsOnEscape()
        {
            Host.Reset();
            MainMenu main = Prefab<MainMenu>("Main");
            // Back is disabled on this menu, yet the test expects Escape on it to request
            // quitting; the clip is expected to play on the main camera's Animation as soon as the
            // scene starts.
            main.cameraAnimation = new AnimationClip("fly", 4f);
            main.disableBackButton = true;
            main.buttonPlay = AddButton(main, "Play");
            // At x 3, More stays clear of the Play button's collider.
            main.buttonMoreGames = AddButton(main, "More", 3f);
            MenuManager menuPrefab = Menus(main, null);
            Start("Level", Core(Prefab<GameManager>("GameManager"), Prefab<GuiManager>("GuiManager"), menuPrefab));
            MainMenu shown = Manager<MenuManager>().GetMenu<MainMenu>();
            Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("fly"));

            Tap(shown.buttonPlay);
            // Play sets the core's pending scene to LoadingTheCity.
            Assert.Equal("LoadingTheCity", AwesomeCore.PendingScene);

            Escape();
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void EnginePauseMenuMutesAndPausesAndItsButtonsResumeRestartAndQuit()
        {
            Host.Reset();
            Host.ClearPrefs();
            StartWithMenus(PauseMenuPrefab());
            // The starting menu is closed first, so the pause menu opens over an empty stack.
            menus.DeactivateMenu();
            PauseMenu pause = menus.GetMenu<PauseMenu>();

            // Opening the pause menu mutes audio and sets Time.timeScale to 0, pausing the core.
            menus.ActivatePauseMenu();
            Assert.Same(pause, menus.ActiveMenu);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, Time.timeScale);

            // The tap is handled even though Time.timeScale is 0. Resume closes the menu, restores
            // the volume and unpauses.
            Tap(pause.buttonResume);
            Assert.Null(menus.ActiveMenu);
            Assert.Equal(1f, AudioListener.volume);
            Assert.False(AwesomeCore.Instance.IsPaused);

            menus.ActivatePauseMenu();
            // Restart and Quit each set their own pending scene and restore the volume muted by
            // the pause menu.
            Tap(pause.buttonRestart);
            Assert.Equal("LoadingTheCity", AwesomeCore.PendingScene);
            Assert.Equal(1f, AudioListener.volume);
            menus.ActivatePauseMenu();
            Tap(pause.buttonQuit);
            Assert.Equal("LoadingMainMenu", AwesomeCore.PendingScene);
            Assert.Equal(1f, AudioListener.volume);
        }

        // Job 7
        [Fact]
        public void HudPartsAreFoundByTypeHiddenAndThePauseButtonOpensThePauseMenu()
        {
            Host.Reset();
            StartWithMenus(PauseMenuPrefab());
            // Closed so that the HUD, which is hidden while a menu shows, is active for the taps.
            menus.DeactivateMenu();

            // The static lookups find the part by type; it sits under HudTransform and is the only
            // part.
            MainHudPart part = HudManager.GetHudPart<MainHudPart>();
            Assert.Same(hud.HudTransform, part.transform.parent);
            Assert.Single(HudManager.GetHudParts());

            // With the HUD disabled, a tap on Pause opens nothing. Once it is enabled, the same
            // tap opens the pause menu and hides the HUD again.
            hud.SetHudEnabled(false);
            Tap(part.buttonPause);
            Assert.Null(menus.ActiveMenu);

            hud.SetHudEnabled(true);
            Tap(part.buttonPause);
            Assert.IsType<PauseMenu>(menus.ActiveMenu);
            Assert.False(hud.HudTransform.gameObject.activeSelf);
        }
    }
}
