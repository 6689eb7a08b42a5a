using UnityEngine;

using AwesomeEngine.Core.Managers;

using RenviRel.Management.Camera;
using RenviRel.Props;

namespace RenviRel.Management
{
    /// <summary>
    /// Spawns the player's car and keeps the car camera on it.
    /// </summary>
    public class CarManager : Manager<CarManager>
    {
        public Car startingCarPrefab;
        public Transform spawnPoint;

        private CarCameraType carCameraType = CarCameraType.ThirdPerson;

        /// <summary>
        /// The current car.
        /// </summary>
        public Car Car { get; private set; }

        /// <summary>
        /// The view of the car camera.
        /// </summary>
        public CarCameraType CarCameraType
        {
            get { return carCameraType; }
            set
            {
                carCameraType = value;

                var carCamera = FindObjectOfType<CarThirdPersonCamera>();
                if (carCamera != null)
                {
                    carCamera.CameraType = carCameraType;
                }
            }
        }

        /// <summary>
        /// Makes the starting car at the spawn point and points the car camera at it.
        /// </summary>
        public Car SpawnStartingCar()
        {
            Car = (Car)Instantiate(startingCarPrefab, spawnPoint.position, spawnPoint.rotation);

            var carCamera = FindObjectOfType<CarThirdPersonCamera>();
            if (carCamera != null)
            {
                carCamera.Target = Car.transform;
                carCamera.CameraType = carCameraType;
                carCamera.OnCameraActivated();
            }

            return Car;
        }
    }
}
