using System.Linq;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using RenviRel.Management.GameModes.Default;
using UnityEngine;
using Xunit;
using NextRoundMenu = RenviRel.Gui.Menus.NextRoundMenu;
using Parts = global::Example.Parts;

namespace Tests.RenviRel
{
    public class GameModeTests
    {
        static bool NextRoundShown()
        {
            return Manager<MenuManager>.Instance.ActiveMenu is NextRoundMenu;
        }

        // Drives down the lane, launches the passenger with L and waits for the try's score.
        static Rigidbody Shoot(float drive)
        {
            Host.Run(0.5f);
            Kit.Hold(KeyCode.UpArrow, drive);
            Rigidbody passenger = Kit.PlayerCar.GetComponent<DartsCar>()._passenger;
            Host.PressKey(KeyCode.L);
            Host.Step();
            Assert.False(passenger.isKinematic);
            Assert.NotSame(Kit.PlayerCar.transform, passenger.transform.parent);
            return passenger;
        }

        static int Try(GolfGameMode mode)
        {
            Rigidbody ball = Shoot(3f);
            Assert.True(Kit.RunUntil(NextRoundShown, 20f));
            return Object.FindObjectOfType<Hole>().GetScore(ball.transform.position) * Kit.Get<int>(mode, "_scoreMultiplier");
        }

        // Job 26: a try scores by the distance to the hole times the power-ups, shown in the score and the totals.
        [Fact]
        public void GolfTryScoresByDistanceToTheHoleTimesPowerUps()
        {
            Kit.Start("TheCityGolfLane1");
            GolfGameMode mode = Object.FindObjectOfType<GolfGameMode>();
            int score = Try(mode);

            Assert.True(score > 0);
            Assert.Equal(2, Kit.Get<int>(mode, "_scoreMultiplier"));
            Assert.Equal(score, Object.FindObjectOfType<GolfGUI>()._scoreText.Value);
            RoundScore row = GameObject.Find("Gui/Totals").GetComponentInChildren<RoundScore>();
            Assert.Equal(score, Kit.Get<LGNumberSprite>(row, "_points").Value);

            // scores of another length take the place of the rows shown, and hide with the list
            ScoreList totals = GameObject.Find("Gui/Totals").GetComponent<ScoreList>();
            totals.SetScores(new[] { 1, 2 }, 2);
            Host.Step();
            Assert.Equal(2, totals.GetComponentsInChildren<RoundScore>().Length);
            totals.Hide();
            Assert.Empty(totals.GetComponentsInChildren<RoundScore>());
        }

        // Job 26: every try of a level counts in the level's total.
        [Fact]
        public void EveryTryOfALevelCountsInTheTotal()
        {
            Kit.Start("TheCityGolfLane1");
            GolfGameMode mode = Object.FindObjectOfType<GolfGameMode>();
            int first = Try(mode);
            Kit.Tap("Next");
            int second = Try(mode);

            Assert.Equal(first + second, Object.FindObjectOfType<GolfGUI>()._scoreText.Value);
        }

        // Job 26: a hole in one on every try of the level leads to a bonus round on one of the lanes.
        [Fact]
        public void HolesInOneLeadToTheBonusRound()
        {
            Kit.Start("TheCityGolfLane1");
            GolfGameMode mode = Object.FindObjectOfType<GolfGameMode>();
            Object.FindObjectOfType<Hole>().DeadZoneRadius = 1000f;
            for (int i = 0; i < 3; i++)
            {
                int score = Try(mode);
                Assert.Equal(100 * Kit.Get<int>(mode, "_scoreMultiplier"), score);
                Assert.NotNull(GameObject.Find("Gui/HoleInOne"));
                Kit.Tap("Next");
                Host.Run(0.5f);
                Assert.Null(GameObject.Find("Gui/HoleInOne"));
            }
            Host.Run(4f);

            Assert.True(GolfGameMode.IsBonusRound);
            Assert.StartsWith("TheCityGolfLane", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("Gui/BonusLabel"));
            Assert.Null(GameObject.Find("Gui/RoundText"));
        }

        // Job 26: past the point of no return the passenger is launched by itself after the time-out.
        [Fact]
        public void PassengerIsLaunchedByTimeOutPastThePointOfNoReturn()
        {
            Kit.Start("TheCityGolfLane1");
            Host.Run(0.5f);
            Rigidbody passenger = Kit.PlayerCar.GetComponent<DartsCar>()._passenger;
            Host.SetKey(KeyCode.UpArrow, true);
            Assert.True(Kit.RunUntil(() => passenger.transform.position.z > 60f, 10f));
            Host.SetKey(KeyCode.UpArrow, false);
            Assert.True(passenger.isKinematic);

            Host.Run(2f);
            Assert.False(passenger.isKinematic);
            Assert.False(Kit.PlayerCar.enabled);
        }

        // Job 26: the last try of the last level goes into the high scores and offers the main menu and the next level
        // (the main menu after the last level).
        [Theory]
        [InlineData("MainMenu")]
        [InlineData("NextLevel")]
        public void LastTryOfTheLastLevelGoesIntoTheHighScores(string button)
        {
            // the lane, before its mode starts, given the next-level button the example's lanes leave out (in front of the GUI camera)
            Kit.Start("MainMenu");
            Host.LoadScene("TheCityGolfLane3");
            GolfGameMode mode = Object.FindObjectOfType<GolfGameMode>();
            Button next = Parts.Button("NextLevel", GameObject.Find("Gui").transform, 0f, -3f, 3f, 1f, false);
            next.transform.localPosition += Vector3.forward * 5f;
            Parts.Set(mode, "_nextLevelButton", next);
            Parts.Set(mode, "_maxTries", 1);
            Shoot(3f);
            Assert.True(Kit.RunUntil(() => GameObject.Find("MainMenu") != null, 20f));

            int total = Object.FindObjectOfType<GolfGUI>()._scoreText.Value;
            Assert.True(total > 0);
            Assert.Contains(total, HighScoreList.Scores);
            Assert.Equal(total, PlayerPrefs.GetInt("LG_AR_CB_HS_14"));
            Kit.Tap("MoreGames");
            Assert.Single(Host.Log, l => l.StartsWith("OpenURL:"));

            Kit.Tap(button);
            Host.Run(3f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        // Job 27: the darts score is the pins knocked down; the next try stands them up again.
        [Fact]
        public void DartsScoresThePinsKnockedDown()
        {
            Kit.Start("TheCityDartsLane");
            DartsGameMode mode = Object.FindObjectOfType<DartsGameMode>();
            PinManager pins = Object.FindObjectOfType<PinManager>();
            Shoot(3.5f);
            Assert.True(Kit.RunUntil(NextRoundShown, 20f));

            int down = pins.GetScore();
            Assert.True(down > 0);
            Assert.Equal(down, mode.ScoreText.Value);
            Assert.Equal(down > 10, GameObject.Find("Gui").transform.Find("Strike").gameObject.activeSelf);

            Kit.Tap("Next");
            Host.Run(0.5f);
            Assert.Equal(0, pins.GetScore());
            Assert.Equal(2, mode.RoundText.Value);
            Assert.Equal(down, mode.ScoreText.Value);
        }

        // Job 27: the last try's total goes into the high scores; play again restarts the lane.
        [Fact]
        public void DartsLastTryGoesIntoTheHighScoresAndPlayAgainRestarts()
        {
            Kit.Start("TheCityDartsLane");
            DartsGameMode mode = Object.FindObjectOfType<DartsGameMode>();
            mode.MaxTries = 1;
            Shoot(3.5f);
            Assert.True(Kit.RunUntil(() => GameObject.Find("PlayAgain") != null, 20f));

            int total = mode.ScoreText.Value;
            Assert.True(total > 0);
            Assert.Equal(total, HighScoreList.Scores.Last());
            RoundScore best = GameObject.Find("Gui/HighScores").GetComponentInChildren<RoundScore>();
            Assert.Equal(total, Kit.Get<LGNumberSprite>(best, "_points").Value);

            Host.Log.Clear();
            Kit.Tap("PlayAgain");
            Host.Run(3f);
            Assert.Contains("Scene changed to LoadingScreen.", Host.Log);
            Assert.Equal("TheCityDartsLane", Application.loadedLevelName);
            Assert.Equal(1, Object.FindObjectOfType<DartsGameMode>().RoundText.Value);
        }
    }
}
