using System.Linq;
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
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
            Commands.Run("tap Play");
            Assert.Contains("Scene changed to LoadingScreen.", Host.Log);
            Assert.Equal("LoadingTheCity", Application.loadedLevelName);

            Host.Run(2f);

            Assert.Equal("TheCityGolfLane1", Application.loadedLevelName);
            Assert.True(HudManager.GetHudPart<CarHudPart>().gameObject.activeInHierarchy);
            Assert.NotNull(Manager<CarManager>.Instance.Car);
            Assert.Contains("Launch", Commands.Buttons());
        }

        [Fact]
        public void TheSoundToggleSwitchesTheSoundAndShowsItsState()
        {
            Start("MainMenu");
            Commands.Run("tap SoundOn");

            Assert.False(Manager<AudioManager>.Instance.SoundEnabled);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Contains("SoundOff", Commands.Buttons());
            Assert.DoesNotContain("SoundOn", Commands.Buttons());
        }

        [Fact]
        public void PauseStopsTimeAndResumeGoesBackToTheHud()
        {
            Start("TheCityGolfLane1");
            Host.Run(1f);
            Commands.Run("tap Pause");
            Assert.NotNull(Open<PauseMenu>());
            Assert.True(AwesomeCore.Instance.IsPaused);

            Commands.Run("tap Resume");
            Assert.Null(Open<PauseMenu>());
            Assert.False(AwesomeCore.Instance.IsPaused);
            Assert.True(HudManager.GetHudPart<CarHudPart>().gameObject.activeInHierarchy);
        }

        [Fact]
        public void ADrivenLaunchScoresWhereThePassengerStopsAndOffersTheNextRound()
        {
            Start("TheCityGolfLane1");
            Host.Run(1f);
            Commands.Run("key up 4");
            Commands.Run("tap Launch");
            Rigidbody passenger = Object.FindObjectOfType<DartsCar>()._passenger;
            Host.Run(12f);

            Assert.True(passenger.isKinematic);
            Assert.NotNull(Open<NextRoundMenu>());
            // the x2 power-up lies on the lane's middle
            int score = 2 * Object.FindObjectOfType<Hole>().GetScore(passenger.transform.position);
            Assert.True(score > 0);
            Assert.Equal(score, GameObject.Find("Gui").GetComponent<GolfGUI>()._scoreText.Value);
        }

        [Fact]
        public void TheDartsLaneStartsByNameAndCountsThePinsKnockedDown()
        {
            Start(global::Example.Levels.DartsLane);
            Host.Run(1f);
            Commands.Run("key up 5");
            Commands.Run("tap Launch");
            Host.Run(10f);

            int down = Object.FindObjectOfType<PinManager>().GetScore();
            Assert.True(down > 0);
            Assert.NotNull(Open<NextRoundMenu>());
            Assert.Contains("ScoreText " + down, Commands.Show());
        }
    }
}
