/*
 * Drives the car HUD: it shows the control groups for the chosen steering and acceleration input,
 * writes speed and gear text each frame, and toggles the car camera. Setup picks a preset pair of
 * modes, applies it through UpdateSetup and UpdateControls, and saves its name to PlayerPrefs;
 * LoadSetup reads it back during Awake. The debug buttons flip one mode without touching or saving
 * Setup, so their change lasts only until Setup is next assigned.
 */
using UnityEngine;

using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud.Parts;
using RenviRel.Management;
using RenviRel.Gui.Hud.Components;

namespace RenviRel.Gui.Hud.Parts
{
    public class CarHudPart : HudPart
    {
        const string controlSetupKey = "HudControlSetup";

        public enum SteeringMode
        {
            Wheel,
            Buttons,
            Gyro
        }

        public enum AccelerationMode
        {
            Pedals,
            SingleSlider,
            DoubleSliders
        }

        public enum ControllerSetup
        {
            WheelSlider,
            ArrowPedals,
            GyroSliders
        }

        public Button debugButtonSwitchSteering;
        public Button debugButtonSwitchAccel;

        // Buttons
        public Button buttonLeft, buttonRight;
        public Button buttonForward, buttonBackward;

        // [Column] Middle
        public Button buttonToggleCamera;
        public AccelerationSlider sliderSingleAccel;
        public AccelerationSlider sliderDoubleAccel;
        public AccelerationSlider sliderDoubleDecel;

        public SteeringWheel steeringWheel;

        // [Column] Left
        public Transform accelPedalsRoot;
        public Transform accelSingleSliderRoot;
        public Transform accelDoubleSliderRoot;

        // [Column] Right
        public Transform steeringButtonsRoot;
        public Transform steeringWheelRoot;

        public TextMesh textSpeedKmh;
        public TextMesh textSpeedMph;
        public TextMesh textGear;

        /// <summary>
        /// These backing fields are what UpdateControls reads; assigning them directly skips the
        /// refresh that the properties perform.
        /// </summary>
        private SteeringMode steeringInput;
        private AccelerationMode accelerationInput = AccelerationMode.DoubleSliders;
        private ControllerSetup setup;

        public SteeringMode SteeringInput
        {
            get { return steeringInput; }
            set
            {
                steeringInput = value;
                UpdateControls();
            }
        }

        public AccelerationMode AccelerationInput
        {
            get { return accelerationInput; }
            set
            {
                accelerationInput = value;
                UpdateControls();
            }
        }

        public ControllerSetup Setup
        {
            get { return setup; }
            set
            {
                setup = value;
                // UpdateSetup overwrites both input modes before the value is saved, so the preset
                // replaces any earlier per-mode change.
                UpdateSetup();
                SaveSetup();
            }
        }

        public Button LaunchButton;

        private void Awake()
        {
            // Both debug buttons are required references; the camera button is optional and is
            // skipped when unset.
            debugButtonSwitchSteering.OnClicked += OnSwitchSteeringClicked;
            debugButtonSwitchAccel.OnClicked += OnSwitchAccelClicked;
            if (buttonToggleCamera != null)
                buttonToggleCamera.OnClicked += OnToggleCameraClicked;
          
            // LoadSetup assigns Setup, which applies the preset, refreshes the control groups and
            // writes the value back to PlayerPrefs.
            LoadSetup();
            UpdateControls();
        }

        private void OnToggleCameraClicked(GuiComponent sender)
        {
            var manager = Manager<CarManager>.Instance;
            if (!manager)
                return;

            // Swaps first and third person; any other camera type also switches to first person.
            manager.CarCameraType = manager.CarCameraType == RenviRel.Management.Camera.CarCameraType.FirstPerson ? RenviRel.Management.Camera.CarCameraType.ThirdPerson : RenviRel.Management.Camera.CarCameraType.FirstPerson;
        }

        private void Update()
        {
            UpdateSpeedIndicators();
        }

        [ContextMenu("Update controls")]
        public void UpdateControls()
        {
            // Exactly one acceleration group is active, and Gyro mode activates neither steering
            // group.
            steeringButtonsRoot.gameObject.SetActive(steeringInput == SteeringMode.Buttons);
            steeringWheelRoot.gameObject.SetActive(steeringInput == SteeringMode.Wheel);

            accelPedalsRoot.gameObject.SetActive(accelerationInput == AccelerationMode.Pedals);
            accelSingleSliderRoot.gameObject.SetActive(accelerationInput == AccelerationMode.SingleSlider);
            accelDoubleSliderRoot.gameObject.SetActive(accelerationInput == AccelerationMode.DoubleSliders);
        }

        private void OnSwitchSteeringClicked(GuiComponent sender)
        {
            // Cycles only between Wheel and Buttons, so Gyro switches to Wheel; Setup is left as
            // it is and nothing is saved.
            steeringInput = steeringInput == SteeringMode.Wheel ? SteeringMode.Buttons : SteeringMode.Wheel;
            UpdateControls();
        }

        private void OnSwitchAccelClicked(GuiComponent sender)
        {
            // Alternates SingleSlider and DoubleSliders; Pedals switches to SingleSlider.
            accelerationInput = accelerationInput == AccelerationMode.SingleSlider ? AccelerationMode.DoubleSliders : AccelerationMode.SingleSlider;
            UpdateControls();
        }

        private void UpdateSetup()
        {
            // Each preset fixes both modes; a value outside the three leaves them unchanged but
            // still refreshes the groups.
            switch (setup)
            {
                case ControllerSetup.ArrowPedals:
                    steeringInput = SteeringMode.Buttons;
                    accelerationInput = AccelerationMode.Pedals;
                    break;
                case ControllerSetup.WheelSlider:
                    steeringInput = SteeringMode.Wheel;
                    accelerationInput = AccelerationMode.SingleSlider;
                    break;
                case ControllerSetup.GyroSliders:
                    steeringInput = SteeringMode.Gyro;
                    accelerationInput = AccelerationMode.DoubleSliders;
                    break;
            }
            UpdateControls();
        }

        public void SaveSetup()
        {
            // Stores the enum member name, for example "WheelSlider", which LoadSetup parses back.
            PlayerPrefs.SetString(controlSetupKey, setup.ToString());
        }

        public void LoadSetup()
        {
            // On first run, assigning the default also saves it, so the key exists from then on.
            if (!PlayerPrefs.HasKey(controlSetupKey))
            {
                Setup = ControllerSetup.ArrowPedals;
                return;
            }

            string savedSetup = PlayerPrefs.GetString(controlSetupKey);
            var s = ControllerSetup.ArrowPedals;

            try
            {
                // Enum.Parse throws on a string that names no member, which leaves s at
                // ArrowPedals; a numeric string is accepted as it is.
                s = (ControllerSetup)System.Enum.Parse(typeof(ControllerSetup), savedSetup);
            }
            catch
            {
                Debug.LogWarning("Unable to load controller setup. Using default setup.");
            }
            // Assigning through the property reapplies the preset and rewrites the stored value,
            // so an unparsable entry is replaced by the default.
            Setup = s;
        }

        private void UpdateSpeedIndicators()
        {
            var car = Manager<CarManager>.Instance.Car;
            // Skipped while no car is present, so the last text stays on screen.
            if (!car)
                return;

            // Rounded to a whole number; for example, 87.6 shows as 88.
            textSpeedKmh.text = Mathf.RoundToInt(car.GetSpeedKmh()) + " km/h";
            textSpeedMph.text = Mathf.RoundToInt(car.GetSpeedMph()) + " mph";

            // Positive gears show their number, zero shows N and any negative gear shows R;
            // neutral is also coloured green.
            textGear.text = car.Gear > 0 ? car.Gear.ToString() : car.Gear == 0 ? "N" : "R";
            textGear.color = car.Gear == 0 ? Color.green : Color.white;
        }
    }
}
