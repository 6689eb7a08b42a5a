/*
 * Each test starts a scene with Kit.Start, taps named buttons or presses keys through Host, then
 * checks pause state, listener volume, saved prefs, the active menu and the scene AwesomeCore has
 * queued. Pausing and muting are checked together: IsPaused true goes with AudioListener.volume 0,
 * and resuming or leaving goes with 1. All four tests begin with Kit.Start, because PlayerPrefs,
 * Host.Log and the AwesomeCore statics carry over between calls.
 */
using System.Linq;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Menu;
using RenviRel.Gui.Hud.Parts;
using UnityEngine;
using Xunit;
using GameOverMenu = RenviRel.Gui.Menus.GameOverMenu;
using NextRoundMenu = RenviRel.Gui.Menus.NextRoundMenu;
using RenviRelPauseMenu = RenviRel.Gui.Menus.PauseMenu;

namespace Tests.RenviRel
{
    public class MenuTests
    {
        // Job 21: the main menu's camera clip, more games, play, Escape.
        [Fact]
        public void MainMenuPlaysItsClipOpensTheStoreLoadsTheGameAndQuitsOnEscape()
        {
            // The flyby clip must already be playing right after the scene starts, before any
            // frame has been stepped.
            Kit.Start("MainMenu");
            Animation clip = Camera.main.animation;
            Assert.Equal("MenuCameraFlyby", clip.clip.name);
            Assert.True(clip.isPlaying);

            Kit.Tap("MoreGames");
            // The store link is checked only through Host.Log: any logged line that contains the
            // store host passes.
            Assert.Contains(Host.Log, l => l.Contains("play.google.com"));

            Host.PressKey(KeyCode.Escape);
            // A Step follows the key press so that a frame runs and reads the input before the
            // quit flag is checked.
            Host.Step();
            Assert.True(Host.QuitRequested);

            // The menu is started again so that Play is tapped on a menu that has not already
            // handled the quit.
            Kit.Start("MainMenu");
            Kit.Tap("Play");
            Assert.Equal("LoadingTheCity", AwesomeCore.PendingScene);
        }

        // Job 25: the pause menu mutes and pauses, sets the controller setup with its indicators, resumes and restarts.
        [Fact]
        public void PauseMenuSetsTheControllerSetupResumesAndRestarts()
        {
            Kit.Start("TheCityGolfLane1");
            Host.Run(1f);
            Kit.Tap("Pause");
            Assert.True(AwesomeCore.Instance.IsPaused);
            Assert.Equal(0f, AudioListener.volume);

            Kit.Tap("InputGyroscope");
            CarHudPart hud = HudManager.GetHudPart<CarHudPart>();
            Assert.Equal(CarHudPart.ControllerSetup.GyroSliders, hud.Setup);
            // The setup choice is saved under the key HudControlSetup as the enum member's name.
            Assert.Equal("GyroSliders", PlayerPrefs.GetString("HudControlSetup"));
            RenviRelPauseMenu menu = Object.FindObjectOfType<RenviRelPauseMenu>();
            // Assert.Same compares sprite references: the chosen input's indicator gets the
            // enabled sprite and the other gets the disabled one.
            Assert.Same(menu.spriteStatusEnabled, menu.indicatorGyroscope.sprite);
            Assert.Same(menu.spriteStatusDisabled, menu.indicatorArrows.sprite);

            Kit.Tap("Resume");
            Assert.False(AwesomeCore.Instance.IsPaused);
            Assert.Equal(1f, AudioListener.volume);
            // Resuming removes the pause menu object, not just hides it.
            Assert.Null(Object.FindObjectOfType<RenviRelPauseMenu>());

            Kit.Tap("Pause");
            // The log is cleared here so that the Contains check below can only match a line
            // written by Restart.
            Host.Log.Clear();
            Kit.Tap("Restart");
            Assert.Contains("Scene changed to LoadingScreen.", Host.Log);
            Assert.Equal("TheCityGolfLane1", AwesomeCore.PendingScene);
            Assert.False(AwesomeCore.Instance.IsPaused);
        }

        // Job 25: the next-round menu shows the totals and calls back; its pause button opens the pause menu over it.
        [Fact]
        public void NextRoundMenuShowsTheTotalsCallsBackAndPauses()
        {
            Kit.Start("TheCityGolfLane1");
            MenuManager menus = Manager<MenuManager>.Instance;
            menus.ActivateMenu<NextRoundMenu>();
            int called = 0;
            // The handler is attached after activation, through GetMenu, so it is the activated
            // instance that must raise OnNext.
            menus.GetMenu<NextRoundMenu>().OnNext += () => called++;
            Host.Step();
            Assert.True(GameObject.Find("Gui/Totals").activeSelf);

            Kit.Tap("Pause");
            Assert.IsType<RenviRelPauseMenu>(menus.ActiveMenu);
            // GameObject.Find returns only active objects, so the inactive Totals is reached
            // through transform.Find on its active Gui parent.
            Assert.False(GameObject.Find("Gui").transform.Find("Totals").gameObject.activeSelf);
            Host.PressKey(KeyCode.Escape);
            Host.Step();
            // Escape closes only the pause menu, and the next-round menu it opened over becomes
            // active again.
            Assert.IsType<NextRoundMenu>(menus.ActiveMenu);
            Assert.False(AwesomeCore.Instance.IsPaused);

            Kit.Tap("Next");
            Assert.Equal(1, called);
            // After Next, no NextRoundMenu may stay active in the hierarchy.
            Assert.Null(Object.FindObjectsOfType<NextRoundMenu>().FirstOrDefault(m => m.gameObject.activeInHierarchy));
        }

        // Job 25: the game-over menu restarts the level it is shown in, or quits to the main menu, with the sound back on.
        [Theory]
        [InlineData("Restart", "TheCityGolfLane2")]
        [InlineData("Quit", "MainMenu")]
        public void GameOverMenuRestartsTheLevelOrQuits(string button, string scene)
        {
            // Lane2 rather than Lane1 is used so that the Restart case proves the menu reloads the
            // level it is shown in.
            Kit.Start("TheCityGolfLane2");
            Manager<MenuManager>.Instance.ActivateMenu<GameOverMenu>();
            Host.Step();
            Assert.True(AwesomeCore.Instance.IsPaused);
            Assert.Equal(0f, AudioListener.volume);

            Kit.Tap(button);
            Assert.Equal(scene, AwesomeCore.PendingScene);
            Assert.False(AwesomeCore.Instance.IsPaused);
            // Three seconds let the load finish, and the volume is checked only after the new
            // scene is in place.
            Host.Run(3f);
            Assert.Equal(scene, Application.loadedLevelName);
            Assert.Equal(1f, AudioListener.volume);
        }
    }
}
