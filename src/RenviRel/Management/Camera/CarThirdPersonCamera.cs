using UnityEngine;

using RenviRel.Props;

namespace RenviRel.Management.Camera
{
    /// <summary>
    /// Follows its target from behind and above: the car, then the launched passenger.
    /// In first person it sits in the driver's seat of the car it follows.
    /// </summary>
    public class CarThirdPersonCamera : BaseCamera
    {
        public float distance = 6f;
        public float height = 2.5f;
        public float damping = 5f;

        /// <summary>
        /// The driver's seat, relative to the car.
        /// </summary>
        public Vector3 driverSeat = new Vector3(-0.4f, 1.2f, 0.1f);

        public CarCameraType CameraType = CarCameraType.ThirdPerson;

        public override void OnCameraActivated()
        {
            if (Target == null)
            {
                return;
            }

            transform.position = GetDesiredPosition();
            UpdateRotation();
        }

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }

            if (IsFirstPerson())
            {
                transform.position = GetDesiredPosition();
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, GetDesiredPosition(), damping * Time.deltaTime);
            }
            UpdateRotation();
        }

        private bool IsFirstPerson()
        {
            return CameraType == CarCameraType.FirstPerson && Target.GetComponent<Car>() != null;
        }

        private Vector3 GetDesiredPosition()
        {
            if (IsFirstPerson())
            {
                return Target.TransformPoint(driverSeat);
            }

            return Target.position - Target.forward * distance + Vector3.up * height;
        }

        private void UpdateRotation()
        {
            if (IsFirstPerson())
            {
                transform.rotation = Target.rotation;
            }
            else
            {
                transform.LookAt(Target);
            }
        }
    }
}
