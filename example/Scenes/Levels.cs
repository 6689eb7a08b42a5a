// The golf lanes (in the streamed city) and the darts lane: the lane, the car, the cameras, the HUD, the menus,
// the score displays and the game mode.
using System.Collections.Generic;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using Phoenix.Ads;
using RenviRel.Management;
using RenviRel.Management.Camera;
using RenviRel.Management.GameModes.Default;
using RenviRel.Props;
using RenviRel.World.Streaming;
using UnityEngine;

namespace Example
{
    public static class Levels
    {
        public const string DartsLane = "TheCityDartsLane";
        public const float LaneX = -80f;    // the middle column of the city layout
        public const int PassengerLayer = 8;

        // What the two lanes share; the game modes take these.
        class Lane
        {
            public Transform Gui;
            public Sprite[] Digits;
            public CarThirdPersonCamera Camera;
            public Transform CameraStart;
            public GameObject PointOfNoReturn;
            public Camera[] TrackingCameras = new Camera[3];
            public Transform[] CameraTriggers = new Transform[3];
            public ScoreList Totals;
            public HighScoreGUI HighScores;
            public Button Restart, MainMenu, MoreGames;
            public Ad GameOverAd;
            public List<CoreComponent> Managers;
        }

        // "TheCityGolfLane<level>": levels 1 to 3, each leading to the next; the third is the last.
        public static void Golf(int level)
        {
            Lane lane = Build("TheCityGolfLane" + level, 320f);
            Transform gui = lane.Gui;

            GolfGUI golfGui = gui.gameObject.AddComponent<GolfGUI>();
            Parts.Set(golfGui, "_roundLabel", Parts.Picture("RoundLabel", gui, -7.5f, 4.2f, 1.2f, 0.5f).gameObject);
            Parts.Set(golfGui, "_bonusLabel", Parts.Picture("BonusLabel", gui, -7.5f, 4.2f, 1.2f, 0.5f, false).gameObject);
            Parts.Set(golfGui, "_roundText", Parts.Number("RoundText", gui, -6.6f, 4.2f, 1, lane.Digits));
            golfGui._scoreText = Parts.Number("ScoreText", gui, -4.5f, 4.2f, 6, lane.Digits);
            GameObject bonus = Parts.Picture("Bonus", gui, -4.5f, 3.5f, 1.2f, 0.5f, false).gameObject;
            Parts.Set(golfGui, "_bonus", bonus);
            Parts.Set(golfGui, "_bonusScore", Parts.Number("BonusScore", bonus.transform, 1f, 0f, 6, lane.Digits));
            ActiveBonusList powerUps = Parts.Add<ActiveBonusList>("PowerUps", gui, -7.5f, 3.4f);
            powerUps.MaxImages = 3;
            Parts.Set(powerUps, "_bonusImages", new[] { Parts.Blank("x2", 0.6f, 0.6f), Parts.Blank("x3", 0.6f, 0.6f) });
            Parts.Set(golfGui, "_powerupList", powerUps);
            Parts.Set(golfGui, "_holeInOne", Parts.Picture("HoleInOne", gui, 0f, 1f, 6f, 2f, false).gameObject);
            Parts.Set(golfGui, "_highscore", lane.HighScores);

            Speedometer speedometer = Parts.Add<Speedometer>("Speedometer", gui, 6.5f, 2.8f);
            Parts.Set(speedometer, "_needle", Parts.Picture("Needle", speedometer.transform, 0f, 0f, 0.1f, 1f).transform);
            Parts.Set(speedometer, "_textSpeed", Parts.Text("SpeedText", speedometer.transform, 0f, -0.8f));

            // the hole at the end of the lane and the power-ups on the way
            Hole hole = Parts.Add<Hole>("Hole", null, LaneX, 0f, 160f);
            hole.DeadZoneRadius = 1.5f;
            hole.PointsPerDistanceUnit = 2f;
            PowerUp(0, 2, LaneX + 2f, 30f, 8f);
            PowerUp(1, 3, LaneX - 4f, 110f, 4f);

            // the city around the lane, streamed from the shipped layout around the camera
            ChunkStreamingManager city = Parts.Manager<ChunkStreamingManager>();
            city.levelLayout = Parts.Data("RenviRel/World/Streaming/LevelLayout.txt");
            city.gridSize = new Vector3(City.Size, 0f, City.Size);
            city.physicsActivationDistance = 1.5f;
            city.target = lane.Camera.transform;
            lane.Managers.Add(city);

            GolfGameMode mode = Parts.Add<GolfGameMode>("GolfGameMode", null);
            Parts.Set(mode, "_trackingCameras", lane.TrackingCameras);
            Parts.Set(mode, "_speedometer", speedometer);
            Parts.Set(mode, "_launchSound", Parts.Clip("launch"));
            Parts.Set(mode, "_flySound", Parts.Clip("fly", 3f));
            Parts.Set(mode, "_maxTries", 3);
            Parts.Set(mode, "_hole", hole);
            Parts.Set(mode, "_levelNumber", level);
            Parts.Set(mode, "_lastLevel", level == 3);
            Parts.Set(mode, "_nextLevelScene", level < 3 ? "TheCityGolfLane" + (level + 1) : "MainMenu");
            Parts.Set(mode, "_restartLevelScene", "LoadingTheCity");
            mode._launchTimeout = 1.5f;
            mode.TimeOut = 3f;
            Finish(lane, mode);
        }

        // The darts lane: the same launch, into the pins at its end.
        public static void Darts()
        {
            Lane lane = Build(DartsLane, 200f);
            Transform gui = lane.Gui;
            PinManager pins = Parts.Add<PinManager>("Pins", null, LaneX, 0f, 120f);
            for (int row = 0; row < 5; row++)
            {
                for (int i = 0; i <= row; i++)
                {
                    BoxCollider pin = Parts.Box("Pin" + (pins.transform.childCount + 1), pins.transform, new Vector3((i - row / 2f) * 0.8f, 0.001f, row * 0.8f), new Vector3(0.4f, 1.2f, 0.4f));
                    pin.center = new Vector3(0f, 0.6f, 0f);
                    pin.gameObject.AddComponent<Rigidbody>();
                }
            }

            DartsGameMode mode = Parts.Add<DartsGameMode>("DartsGameMode", null);
            mode._dartBoardCameras = lane.TrackingCameras;
            mode._mainCamera = lane.Camera.camera;
            mode.LaunchSound = Parts.Clip("launch");
            mode.FlySound = Parts.Clip("fly", 3f);
            mode.ScoreText = Parts.Number("ScoreText", gui, -4.5f, 4.2f, 6, lane.Digits);
            mode.RoundText = Parts.Number("RoundText", gui, -6.6f, 4.2f, 1, lane.Digits);
            mode.MaxTries = 3;
            mode.TimeOut = 6f;
            mode.LaunchTimeout = 1.5f;
            Parts.Set(mode, "_strike", Parts.Picture("Strike", gui, 0f, 1f, 6f, 2f, false).gameObject);
            Parts.Set(mode, "_highscore", lane.HighScores);
            Parts.Set(mode, "_targets", pins);
            Finish(lane, mode);
        }

        static Lane Build(string scene, float length)
        {
            Lane lane = new Lane();
            lane.Digits = Parts.Digits();
            Transform gui = lane.Gui = Parts.Gui();
            lane.Totals = Parts.ScoreList<ScoreList>("Totals", gui, -2.5f, 2.5f, lane.Digits);
            lane.HighScores = Parts.ScoreList<HighScoreGUI>("HighScores", gui, 2.5f, 2.5f, lane.Digits);
            lane.Restart = Parts.Button("PlayAgain", gui, -3.5f, -4.3f, 3f, 1f, false);
            lane.MainMenu = Parts.Button("MainMenu", gui, 0f, -4.3f, 3f, 1f, false);
            lane.MoreGames = Parts.Button("MoreGames", gui, 3.5f, -4.3f, 3f, 1f, false);
            GameObject background = Parts.Picture("MenuBackground", gui, 0f, 0f, 17f, 10f, false).gameObject;

            // the lane the car drives on, its start, the point of no return and the tracking cameras
            Parts.Box("Ground", null, new Vector3(LaneX, -0.5f, length / 2f), new Vector3(1000f, 1f, 1000f));
            Transform spawn = Parts.Obj("SpawnPoint", null, LaneX, 0.001f, 0f).transform;
            lane.CameraStart = Parts.Obj("CameraStart", null, LaneX, 3f, -8f).transform;
            lane.PointOfNoReturn = Parts.Obj("PointOfNoReturn", null, LaneX, 0f, 75f);
            for (int i = 0; i < 3; i++)
            {
                float z = 80f + 35f * i;
                lane.CameraTriggers[i] = Parts.Obj("CameraTrigger" + (i + 1), null, LaneX, 0f, z).transform;
                lane.TrackingCameras[i] = Parts.Camera("TrackingCamera" + (i + 1), new Vector3(LaneX + 12f, 6f, z + 12f), false, false);
                lane.TrackingCameras[i].gameObject.AddComponent<LookatJustin>();
            }
            lane.Camera = Parts.Camera("CarCamera", lane.CameraStart.position, true).gameObject.AddComponent<CarThirdPersonCamera>();

            Transform ads = Parts.Obj("Ads", null).transform;
            lane.GameOverAd = Ad("gameover", ads, true);

            CarManager cars = Parts.Manager<CarManager>();
            cars.startingCarPrefab = Car();
            cars.spawnPoint = spawn;
            MenuManager menus = Parts.Menus(null, Parts.PauseMenu<RenviRel.Gui.Menus.PauseMenu>("PauseMenu", scene), background,
                Parts.NextRoundMenu(), Parts.PauseMenu<RenviRel.Gui.Menus.GameOverMenu>("GameOverMenu", null));
            lane.Managers = new List<CoreComponent> { menus, Parts.Hud(), Parts.Manager<WorldManager>(), cars };
            return lane;
        }

        // Wires what both game modes take from the lane under the same names, then makes the scene.
        static void Finish(Lane lane, MonoBehaviour mode)
        {
            Parts.Set(mode, "_gameOverAd", lane.GameOverAd);
            Parts.Set(mode, "_totals", lane.Totals);
            Parts.Set(mode, "_restartButton", lane.Restart);
            Parts.Set(mode, "_mainMenuButton", lane.MainMenu);
            Parts.Set(mode, "_moreGamesButton", lane.MoreGames);
            Parts.Set(mode, "_camera", lane.Camera);
            Parts.Set(mode, "_cameraStartPos", lane.CameraStart);
            Parts.Set(mode, "_cameraTriggers", lane.CameraTriggers);
            Parts.Set(mode, "PointOfNoReturn", lane.PointOfNoReturn);
            Parts.Scene(lane.Managers.ToArray());
            // what lies directly under the GUI root stands in front of its camera
            foreach (Transform child in lane.Gui)
            {
                child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 5f);
            }
        }

        // The player's car: the vehicle, the car script, and the passenger riding in it.
        public static Car Car()
        {
            Car car = Parts.Prefab(Parts.Add<Car>("Car", null));
            GameObject go = car.gameObject;
            go.AddComponent<Rigidbody>().mass = 1000f;
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.6f, 0f);
            body.size = new Vector3(2f, 1.2f, 4f);
            go.AddComponent<CarControl>().CenterOfMass = Parts.Obj("CenterOfMass", car.transform, 0f, 0.4f, 0f).transform;
            go.AddComponent<CarSound>();
            go.AddComponent<CarSettings>();
            go.AddComponent<CarCameras>();
            Rigidbody passenger = Parts.Add<Rigidbody>("Passenger", car.transform, 0f, 0.8f, 0f);
            passenger.isKinematic = true;
            passenger.gameObject.layer = PassengerLayer;
            passenger.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.5f);
            go.AddComponent<DartsCar>()._passenger = passenger;
            return car;
        }

        static Ad Ad(string placement, Transform parent, bool cacheOnStart)
        {
            Ad ad = Parts.Add<Ad>(placement, parent);
            ad.PlacementID = placement;
            ad.AdShowMode = AdShowMode.Manual;
            ad.CacheOnStart = cacheOnStart;
            return ad;
        }

        // A trigger on the lane that multiplies the score when the passenger passes through it.
        static void PowerUp(int index, int multiplier, float x, float z, float width)
        {
            PowerUp powerUp = Parts.Add<PowerUp>("PowerUp" + multiplier, null, x, 1.5f, z);
            BoxCollider trigger = powerUp.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(width, 3f, 2f);
            powerUp.PowerUpIndex = index;
            powerUp.Multiplier = multiplier;
            powerUp._collisionMask = 1 << PassengerLayer;
            GameObject sign = Parts.Add<MeshRenderer>("Sign", powerUp.transform).gameObject;
            Parts.Set(powerUp, "_offAfterPickup", new[] { sign });
            Parts.Set(powerUp, "_onAfterPickup", new GameObject[0]);
        }
    }
}
