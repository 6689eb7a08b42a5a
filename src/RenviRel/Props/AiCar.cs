using UnityEngine;

using RenviRel.Gui.Hud.Parts;

using AwesomeEngine.Gui.Hud;



namespace RenviRel.Props{
	public class AiCar : Car
{
    public Transform Target;

    protected override void Update ()
    {
        base.Update();

        // If the target is not set, do nothing.
        if (Target == null)
        {
            return;
        }

        // Reset our input.
        ResetInput();

        if (Input.GetKey(KeyCode.UpArrow))
        {
            ProcessInputForward();
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            ProcessInputBackward();
        }

        // Figure out the quaterion and angle required to steer towards our target.
        var direction = Target.position - transform.position;

        var lookRotation = Quaternion.LookRotation(direction);
        var inverseRotation = Quaternion.Inverse(transform.rotation);

        var deltaRotation = inverseRotation * lookRotation;
        var angle = Vector3.Angle(direction,transform.forward);
        var directionSign= deltaRotation.eulerAngles.y < 180 ? 1 : -1;

        if (Gear == -1) // If we're going backwards, invert the sign to properly steer the car.
        {
            directionSign *= -1;
        }

        var steer = angle / MaxSteeringAngle * directionSign;

        SteerInput = Mathf.Clamp(steer,-1f,1f);
    }

    public override void UpdateInput ()
    {
    }
}
}
