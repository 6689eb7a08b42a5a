/*
 * Tests the RenviRel car: HUD controller setups read from PlayerPrefs, driving by arrow keys, HUD
 * pedals, wheel, tilt and brake slider, flip detection, AI steering, and the default game mode
 * spawning the player. Most tests go through Kit.Start, which resets the host and prefs, saves the
 * given setup under HudControlSetup and loads the scene. The others build a minimal world with
 * Kit.PlacedCar on a 400 by 400 floor. Input goes in through Host.SetKey, Kit.Hold, Commands.Run
 * or Kit.Touch, and its effects are read after frames have run.
 */
using System.Linq;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Management;
using RenviRel.Management.Camera;
using RenviRel.Management.GameModes.Default;
using RenviRel.Props;
using RenviRel.World;
using UnityEngine;
using Xunit;
using Commands = global::Example.Commands;
using Levels = global::Example.Levels;
using Parts = global::Example.Parts;

namespace Tests.RenviRel
{
    public class CarTests
    {
        // Job 22: the saved controller setup is loaded and shows its controls; speed, gear and the camera toggle.
        [Fact]
        public void CarHudLoadsTheSavedSetupShowsSpeedAndGearAndTogglesTheCamera()
        {
            // The setup is saved before the scene loads, so the HUD starts with the wheel and
            // single accelerator slider shown and the other roots hidden.
            Kit.Start("TheCityGolfLane1", "WheelSlider");
            Host.Run(1f);
            CarHudPart hud = HudManager.GetHudPart<CarHudPart>();
            Assert.Equal(CarHudPart.ControllerSetup.WheelSlider, hud.Setup);
            Assert.True(hud.steeringWheelRoot.gameObject.activeSelf);
            Assert.True(hud.accelSingleSliderRoot.gameObject.activeSelf);
            Assert.False(hud.steeringButtonsRoot.gameObject.activeSelf);
            Assert.False(hud.accelPedalsRoot.gameObject.activeSelf);
            Assert.Equal("N", hud.textGear.text);
            // The debug buttons switch steering from wheel to buttons and acceleration from single
            // to double slider, each hiding the root it replaces.
            Kit.Tap("DebugSteering");
            Assert.True(hud.steeringButtonsRoot.gameObject.activeSelf && !hud.steeringWheelRoot.gameObject.activeSelf);
            Kit.Tap("DebugAccel");
            Assert.True(hud.accelDoubleSliderRoot.gameObject.activeSelf && !hud.accelSingleSliderRoot.gameObject.activeSelf);

            // Holding Up for 1 s leaves neutral for gear 1; the speed texts are the car's km/h and
            // mph values rounded to whole numbers.
            Kit.Hold(KeyCode.UpArrow, 1f);
            Assert.Equal("1", hud.textGear.text);
            Assert.Equal(Mathf.RoundToInt(Kit.PlayerCar.GetSpeedKmh()) + " km/h", hud.textSpeedKmh.text);
            Assert.Equal(Mathf.RoundToInt(Kit.PlayerCar.GetSpeedMph()) + " mph", hud.textSpeedMph.text);

            // The first toggle gives first person, with the camera within 0.01 of the driver seat
            // point taken into world space; the second toggle returns to third person.
            Kit.Tap("ToggleCamera");
            CarThirdPersonCamera camera = Object.FindObjectOfType<CarThirdPersonCamera>();
            Assert.Equal(CarCameraType.FirstPerson, Manager<CarManager>.Instance.CarCameraType);
            Assert.True(Vector3.Distance(Kit.PlayerCar.transform.TransformPoint(camera.driverSeat), camera.transform.position) < 0.01f);
            Kit.Tap("ToggleCamera");
            Assert.Equal(CarCameraType.ThirdPerson, camera.CameraType);
        }

        // Job 22: no saved setup gives arrows and pedals, saved; an unreadable one falls back to them with a warning.
        [Theory]
        [InlineData(null)]
        [InlineData("Joystick")]
        public void CarHudFallsBackToArrowsAndPedals(string saved)
        {
            // With null nothing is saved, since Kit.Start clears prefs; "Joystick" is not a setup
            // the HUD reads. Both end on ArrowPedals, which is written back to prefs.
            Kit.Start("TheCityGolfLane1", saved);
            CarHudPart hud = HudManager.GetHudPart<CarHudPart>();
            Assert.Equal(CarHudPart.ControllerSetup.ArrowPedals, hud.Setup);
            Assert.Equal("ArrowPedals", PlayerPrefs.GetString("HudControlSetup"));
            // The warning is expected exactly when a value had been saved.
            Assert.Equal(saved != null, Host.Log.Any(l => l.Contains("Unable to load controller setup.")));
        }

        // Job 23: the arrow keys drive, steer, brake and reverse the player's car.
        [Fact]
        public void ArrowKeysDriveSteerBrakeAndReverseThePlayersCar()
        {
            Kit.Start("TheCityGolfLane1");
            Host.Run(0.5f);
            Car car = Kit.PlayerCar;
            Vector3 start = car.transform.position;

            // One second of Up moves the car more than 3 m along z in gear 1.
            Kit.Hold(KeyCode.UpArrow, 1f);
            Assert.True(car.transform.position.z > start.z + 3f);
            Assert.Equal(1, car.Gear);
            // Dividing km/h by 3.6 and mph by 2.237 both give metres per second, so the two must
            // agree to 3 decimals.
            Assert.Equal(car.GetSpeedKmh() / 3.6f, car.GetSpeedMph() / 2.237f, 3);

            // Up stays held while steering, so the car moves and turns; a negative forward.x means
            // it turned left.
            Host.SetKey(KeyCode.UpArrow, true);
            Kit.Hold(KeyCode.LeftArrow, 0.5f);
            Host.SetKey(KeyCode.UpArrow, false);
            Assert.True(car.transform.forward.x < -0.1f);

            // Down while moving forward brakes fully on the next frame (BrakeInput 1); only once
            // the car has slowed does it shift to reverse, allowed up to 5 s.
            Host.SetKey(KeyCode.DownArrow, true);
            Host.Step();
            Assert.Equal(1f, car.BrakeInput);
            Assert.True(Kit.RunUntil(() => car.Gear == -1, 5f));
            Host.SetKey(KeyCode.DownArrow, false);
            Assert.False(car.IsFlipped());
        }

        // Job 23: the HUD's pedals drive the car (the arrows and pedals setup).
        [Fact]
        public void HudPedalsDriveTheCar()
        {
            Kit.Start("TheCityGolfLane1", "ArrowPedals");
            Host.Run(0.5f);
            Vector3 start = Kit.PlayerCar.transform.position;
            // Holds the HUD's Forward control for 1 s, checked against the same 3 m as the arrow
            // key.
            Commands.Run("hold Forward 1");
            Assert.True(Kit.PlayerCar.transform.position.z > start.z + 3f);
        }

        // Job 23: the HUD's steering wheel and the tilt steer the car in their setups.
        [Theory]
        [InlineData("WheelSlider")]
        [InlineData("GyroSliders")]
        public void WheelAndTiltSteerTheCar(string setup)
        {
            Kit.Start("TheCityGolfLane1", setup);
            Host.Run(0.5f);
            // Up is held throughout so the car moves; only the steering source differs between the
            // two cases.
            Host.SetKey(KeyCode.UpArrow, true);
            if (setup == "WheelSlider")
            {
                // a quarter turn clockwise, from the top of the wheel to its right
                Commands.Run("hold Wheel 1 0.5 0.95 0.95 0.5");
            }
            else
            {
                // Tilting 0.5 along x for a second should steer right, like the quarter wheel
                // turn; a forward.x above 0.1 means a right turn.
                Host.SetAcceleration(new Vector3(0.5f, 0f, 0f));
                Host.Run(1f);
            }
            Assert.True(Kit.PlayerCar.transform.forward.x > 0.1f);
        }

        // Job 23: the brake slider (double sliders): low it brakes, near its rest it pulls the handbrake, above it reverses.
        [Theory]
        [InlineData(0.05f, 0.2f, 0f, 0)]
        [InlineData(0.15f, 0f, 0.6f, 0)]
        [InlineData(0.9f, 0f, 0f, -1)]
        public void BrakeSliderBrakesPullsTheHandbrakeOrReverses(float at, float brake, float handbrake, int gear)
        {
            // GyroSliders brings up the double sliders, which include SliderBrake.
            Kit.Start("TheCityGolfLane1", "GyroSliders");
            Host.Run(0.5f);
            // A Began frame then a Stationary frame at the slider's horizontal middle and the
            // given height. From the data: 0.05 gives brake 0.2, 0.15 gives handbrake 0.6, and 0.9
            // selects gear -1 with motor 0.52, each within 0.05.
            Kit.Touch("SliderBrake", 0.5f, at, TouchPhase.Began);
            Kit.Touch("SliderBrake", 0.5f, at, TouchPhase.Stationary);
            Car car = Kit.PlayerCar;
            Assert.Equal(brake, car.BrakeInput, 0.05f);
            Assert.Equal(handbrake, car.HandbrakeInput, 0.05f);
            Assert.Equal(gear, car.GearInput);
            Assert.Equal(gear == -1 ? 0.52f : 0f, car.MotorInput, 0.05f);
        }

        // Job 23: flipped only when upside down and at rest.
        [Fact]
        public void CarIsFlippedOnlyWhenUpsideDownAndAtRest()
        {
            // Only a floor and a car, with no scene, so nothing else drives or moves the car.
            Host.Reset();
            // 0.001 above the floor's top at y 0, standing upright and at rest.
            Car car = Kit.PlacedCar<Car>(new Vector3(0f, 0.001f, 0f));
            Assert.False(car.IsFlipped());
            // Rolled 180 degrees and at rest it counts as flipped; giving it 5 along z clears
            // that, so upside down alone is not enough.
            car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            Assert.True(car.IsFlipped());
            car.rigidbody.velocity = new Vector3(0f, 0f, 5f);
            Assert.False(car.IsFlipped());
        }

        // Job 24: the AI car steers toward its target, and the other way when it goes backward.
        [Fact]
        public void AiCarSteersTowardItsTarget()
        {
            Host.Reset();
            // PlacedCar replaces the prefab's Car with an AiCar on the same object.
            AiCar car = Kit.PlacedCar<AiCar>(new Vector3(0f, 0.001f, 0f));
            // The target lies ahead and to the right at (20, 0, 20), so on the first frame the
            // steering is positive.
            car.Target = Parts.Obj("Target", null, 20f, 0f, 20f).transform;
            Host.Step();
            Assert.True(car.SteerInput > 0f);

            Kit.Hold(KeyCode.UpArrow, 2f);
            // After 2 s the car has moved more than 1 m to the right of where it started.
            Assert.True(car.transform.position.x > 1f);

            // Facing +z again but moving backward at 5, it selects gear -1 and steers the other
            // way for the same target.
            car.transform.rotation = Quaternion.identity;
            car.rigidbody.velocity = new Vector3(0f, 0f, -5f);
            Host.Step();
            Assert.Equal(-1, car.Gear);
            Assert.True(car.SteerInput < 0f);
        }

        // Job 28: the default game mode adds a player with the starting car at the spawn point.
        [Fact]
        public void DefaultGameModeAddsAPlayerWithTheStartingCar()
        {
            Host.Reset();
            // The Default scene is built in code: a CarManager with the car prefab and a spawn at
            // (5, 0.001, 7), a WorldManager, and a DefaultGameMode.
            Host.RegisterScene("Default", () =>
            {
                CarManager cars = Parts.Manager<CarManager>();
                cars.startingCarPrefab = Levels.Car();
                cars.spawnPoint = Parts.Obj("Spawn", null, 5f, 0.001f, 7f).transform;
                Parts.Scene(Parts.Manager<WorldManager>(), cars);
                Parts.Add<DefaultGameMode>("GameMode", null);
            });
            Host.LoadScene("Default");
            // One frame after the load is enough for the game mode to add the player.
            Host.Step();

            OcPlayer player = (OcPlayer)Manager<WorldManager>.Instance.MainPlayer;
            Assert.Same(Manager<CarManager>.Instance.Car, player.Car);
            // The starting car is the manager's car and is parented to the player.
            Assert.Same(player.transform, player.Car.transform.parent);
            Vector3 position = player.GetTransform().position;
            // Only x and z are compared, because the height starts at 0.001 and can change as the
            // car settles.
            Assert.Equal(new Vector2(5f, 7f), new Vector2(position.x, position.z));
        }
    }
}
