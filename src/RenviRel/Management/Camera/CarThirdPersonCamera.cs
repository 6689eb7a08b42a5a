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
        private const float distance = 6f;
        private const float height = 2.5f;
        private const float damping = 5f;

        /// <summary>
        /// The driver's seat, relative to the car.
        /// </summary>
        public Vector3 driverSeat = new Vector3(-0.4f, 1.2f, 0.1f);

        public CarCameraType CameraType = CarCameraType.ThirdPerson;

        public override void OnCameraActivated()
        {
            Follow(true);
        }

        private void LateUpdate()
        {
            Follow(false);
        }

        /// <summary>
        /// In first person: in the driver's seat, facing as the car. Otherwise behind and above, looking at
        /// the target, closing in by damping unless snapped there.
        /// </summary>
        private void Follow(bool snap)
        {
            if (Target == null)
            {
                return;
            }

            if (CameraType == CarCameraType.FirstPerson && Target.GetComponent<Car>() != null)
            {
                transform.position = Target.TransformPoint(driverSeat);
                transform.rotation = Target.rotation;
                return;
            }

            Vector3 desiredPosition = Target.position - Target.forward * distance + Vector3.up * height;
            transform.position = snap ? desiredPosition : Vector3.Lerp(transform.position, desiredPosition, damping * Time.deltaTime);
            transform.LookAt(Target);
        }
    }
}
