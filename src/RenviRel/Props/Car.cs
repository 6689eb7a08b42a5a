using UnityEngine;
using System.Collections.Generic;

using RenviRel.Gui.Hud.Parts;

using AwesomeEngine.Gui.Hud;


namespace RenviRel.Props{
	
public class Car : MonoBehaviour
{
    /// <summary>
    /// How fast should the steering be when the accelerometer is used.
    /// </summary>
    protected float accelerometerSteerSpeed = 0.8f;

    /// <summary>
    /// Deadzone of the accelerator.
    /// </summary>
    protected float accelerationDeadzone = 0.05f;

    /// <summary>
    /// How much should the phone needs to be tilted for the wheels to turn at max steering angle.
    /// </summary>
    protected float accelerationAngleMax = 90f;

    public CarControl CarControl { get; private set; }         // CarControl - manipulated by many script in the engine.

    public CarSound CarSound { get; private set; }             // CarSound - manipulated by many script in the engine.

    public CarSettings CarSettings { get; private set; }         // CarSettings - manipulated by many script in the engine.

    public CarCameras CarCameras { get; private set;}

    /// <summary>
    /// The current gear of the car.
    /// </summary>    
    public int Gear {
        get { return CarSound.currentGear; }
    }

    public float MaxSteeringAngle{
        get { return CarControl.steerMax; }
        set { CarControl.steerMax = value; }
    }

    public Transform CenterOfMass {
        get { return CarControl.CenterOfMass; }
    }

    public HashSet<Collider> Colliders { get; private set; }

    #region States

    /// <summary>
    /// Input representation of the gear.
    /// </summary>
    public int GearInput {
        get { return CarControl.gearInput; }
        set { CarControl.gearInput = Mathf.Clamp(value, -1, 1); }
    }

    /// <summary>
    /// Input for brakes.
    /// From 0 to 1.
    /// </summary>
    public float BrakeInput {
        get { return CarControl.brakeInput; }
        set { CarControl.brakeInput = Mathf.Clamp(value, -1f, 1f); }
    }

    /// <summary>
    /// Input for handbrake.
    /// From 0 to 1.
    /// </summary>
    public float HandbrakeInput {
        get { return CarControl.handbrakeInput; }
        set { CarControl.handbrakeInput = Mathf.Clamp(value, -1f, 1f); }
    }

    /// <summary>
    /// Input for motor.
    /// From -1 to 1.
    /// </summary>
    public float MotorInput {
        get { return CarControl.motorInput; }
        set { CarControl.motorInput = Mathf.Clamp(value, -1f, 1f); }
    }

    /// <summary>
    /// Input for steering.
    /// From -1 to 1.
    /// </summary>
    public float SteerInput {
        get { return CarControl.steerInput; }
        set { CarControl.steerInput = Mathf.Clamp(value, -1f, 1f); }
    }

    #endregion

    #region Unity functions

    protected virtual void Awake()
    {
        CarControl = GetComponent<CarControl>();
        CarSound = GetComponent<CarSound>();
        CarSettings = GetComponent<CarSettings>();
        CarCameras = GetComponent<CarCameras>();

        CarSettings.externalInput = true;

        Colliders = new HashSet<Collider>(GetComponentsInChildren<Collider>(true));
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        UpdateInput();
    }

    public virtual void UpdateInput() {
        ResetInput();

        if( !enabled ) {
            return;
        }

        UpdateInputTouch();

        UpdateInputAccelerometer();

        UpdateInputKeyboard();
    }

    #endregion

    /// <summary>
    /// Update keyboard input.
    /// </summary>
    protected void UpdateInputKeyboard(){
        if (Input.GetKey(KeyCode.UpArrow))
        {
            ProcessInputForward();
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            ProcessInputBackward();
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            ProcessInputLeft();
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            ProcessInputRight();
        }

        if (Input.GetKey(KeyCode.Space)) {
            HandbrakeInput = 1f;
        }
    }


    /// <summary>
    /// Update input based on the touch input.
    /// </summary>
    protected void UpdateInputTouch() {
		// Get one of the Car-type hud part.
		var part = HudManager.GetHudPart<CarHudPart>();

		// If we don't have one, or if it's empty, return.
		if (part == null) {
			return;
		}

		// Set accelerations.
		if (part.AccelerationInput == CarHudPart.AccelerationMode.Pedals) {
			if (part.buttonForward.IsDown) {
				ProcessInputForward ();
			}else if(part.buttonBackward.IsDown){
                ProcessInputBackward();
            }
		}

		// Set steering buttons.
		if (part.SteeringInput == CarHudPart.SteeringMode.Buttons) {
			if (part.buttonLeft.IsDown) {
				ProcessInputLeft ();
			} else if (part.buttonRight.IsDown) {
				ProcessInputRight ();
			}
		}

		// Set gas pedal.
		if (part.AccelerationInput == CarHudPart.AccelerationMode.SingleSlider) {
			SetAcceleration (part.sliderSingleAccel.Input);
		}

		// Set gas and brakes to the appropriates controls.
		if (part.AccelerationInput == CarHudPart.AccelerationMode.DoubleSliders) {
			SetAcceleration (part.sliderDoubleAccel.Input);
			var brakeInput = part.sliderDoubleDecel.Input;

			if( brakeInput < 0 ) {
				// Reverse
				SetAcceleration(brakeInput * 0.6f);
			}else if( brakeInput > 0 ){
                if (brakeInput <= 0.5f) {
                    BrakeInput = brakeInput;
                } else {
                    HandbrakeInput = brakeInput;
				}
			}
		}

		// Set steering wheel.
		if (part.SteeringInput == CarHudPart.SteeringMode.Wheel) {
			SteerInput = part.steeringWheel.SteeringAngle;
		}
	}

    /// <summary>
    /// Update input based on the accelerometer input.
    /// </summary>
    protected void UpdateInputAccelerometer() {
        var part = HudManager.GetHudPart<CarHudPart>();

        // If we don't have one, or not using the right control mode, return.
        if (part == null || part.SteeringInput != CarHudPart.SteeringMode.Gyro) {
            return;
        }

        float angle = 0f;

        // As accelerometer is used to steer, only the X axis is retained.
        var accelerometer = Input.acceleration * accelerometerSteerSpeed;
        if (Mathf.Abs(accelerometer.x) > accelerationDeadzone) {
            angle -= accelerometer.x;

            if (angle > accelerationAngleMax) {
                angle = accelerationAngleMax;
            }

            if (angle < -1f * accelerationAngleMax) {
                angle = -1f * accelerationAngleMax;
            }
        }
        SteerInput = -1f * angle;
    }

    /// <summary>
    /// Reset all input related to driving.
    /// </summary>
    protected void ResetInput() {
        BrakeInput   = 0f;
        HandbrakeInput = 0f;
        MotorInput  = 0f;
        SteerInput  = 0f;
    }

    /// <summary>
    /// Action of pressing the forward button.
    /// </summary>
    public void ProcessInputForward(){
        SetAcceleration(1f);
    }

    /// <summary>
    /// Action of pressing the backward button.
    /// </summary>
    public void ProcessInputBackward(){
        SetAcceleration(-1f);
    }

    /// <summary>
    /// Action of pressing the left button.
    /// </summary>
    public void ProcessInputLeft(){
        SteerInput = -1f;
    }

    /// <summary>
    /// Action of pressing the right button.
    /// </summary>
    public void ProcessInputRight(){
        SteerInput = 1f;
    }

    /// <summary>
    /// Move the car based on an intent of acceleration.
    /// Also changes the gear.
    /// </summary>
    /// <param name="accel"></param>
    private void SetAcceleration(float accel) {
        if (accel > 0f ) {
            if (Gear < 0f) {
                BrakeInput = 1f;
            }else{
                GearInput = 1;
                MotorInput = accel;
            }
        }
        else if (accel < 0f) {
            if (Gear > 0f) {
                BrakeInput = 1f;
            }else{
                GearInput = -1;
                MotorInput = Mathf.Abs(accel);
            }
        }
    }

    /// <summary>
    /// Get the speed (absolute) in m/s
    /// </summary>
    /// <returns></returns>
    private float GetSpeedMs(){
        var signedSpeed = new Vector2(
                Vector3.Dot(rigidbody.velocity, transform.forward),
                Vector3.Dot(rigidbody.velocity,transform.right));
        return signedSpeed.magnitude;
    }

    /// <summary>
    /// Get the speed (absolute) in mph
    /// </summary>
    /// <returns></returns>
    public float GetSpeedMph(){
        return GetSpeedMs()*2.237f;
    }

    /// <summary>
    /// Get the speed (absolute) in km/h
    /// </summary>
    /// <returns></returns>
    public float GetSpeedKmh(){
        return GetSpeedMs()*3.6f;
    }

    /// <summary>
    /// Check whether the car is flipped.
    /// </summary>
    /// <returns><c>true</c> if this instance is flipped; otherwise, <c>false</c>.</returns>
    public bool IsFlipped(){
        var carRot = transform.rotation.eulerAngles.z;
        var rigidVelocity = rigidbody.velocity;
        var rigidAngularVelocity = rigidbody.angularVelocity;

        return rigidVelocity.magnitude < 1f && rigidAngularVelocity.magnitude < 1f && carRot > 90 && carRot < 270;
    }
}
}
