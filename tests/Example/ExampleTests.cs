/*
 * Plays the example game's scenes end to end. Start resets the Host and prefs, registers the
 * example's scenes, loads the given one and runs one frame; Host.Run then advances time. Open
 * returns a live menu of the given type, or null when none exists.
 */
using System.Linq;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud;
using Menu = AwesomeEngine.Gui.Menu.Menu;
using Phoenix;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Management;
using UnityEngine;
using Xunit;
using Commands = global::Example.Commands;
using Scenes = global::Example.Scenes;

namespace Tests.Example
{
    // The example's scenes as a player goes through them from the start.
    public class ExampleTests
    {
        static void Start(string scene)
        {
            Host.Reset();
            Host.ClearPrefs();
            Scenes.Register();
            Host.LoadScene(scene);
            Host.Step();
        }

        static T Open<T>() where T : Menu
        {
            return Object.FindObjectsOfType<T>().FirstOrDefault();
        }

        [Fact]
        public void BootStartsPhoenixThenShowsTheMainMenu()
        {
            // After booting and running eight seconds, the main menu is loaded and PhoenixCore
            // holds the ad setting.
            Start("Boot");
            Host.Run(8f);

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.NotNull(Open<MainMenu>());
            Assert.Equal("gameover=fuse", PhoenixCore.Instance.Settings.settings["pf-ad-0"]);
        }

        [Fact]
        public void PlayLoadsThroughTheLoadingScreensIntoGolfLevelOneWithTheHud()
        {
            Start("MainMenu");
            // Tapping Play through the command runner moves straight to the city loading scene.
            // Two more seconds reach the first golf lane, with the car HUD part shown, a car
            // spawned and a "Launch" button available.
            Commands.Run("tap Play");
            Assert.Contains("Scene changed to LoadingScreen.", Host.Log);
            Assert.Equal("LoadingTheCity", Application.loadedLevelName);

            Host.Run(2f);

            Assert.Equal("TheCityGolfLane1", Application.loadedLevelName);
            Assert.True(HudManager.GetHudPart<CarHudPart>().gameObject.activeInHierarchy);
            Assert.NotNull(Manager<CarManager>.Instance.Car);
            Assert.Contains("Launch", Commands.Buttons());
        }
    }
}
