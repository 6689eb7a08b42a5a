/*
 * A player that spawns its starting car on Awake and parents it under itself, reporting the car's
 * transform as its position whenever a car is set.
 */
using UnityEngine;

using AwesomeEngine.Core.Managers;

using RenviRel.Management;

using RenviRel.Props;

namespace RenviRel.World{
	public class OcPlayer : AwesomeEngine.World.Player
	{		
		private Car car;
		
		public Car Car{
			get{
				return car;
			}
			
			set{
				car = value;		
				car.transform.parent = this.transform;
			}
		}
		
		public override Transform GetTransform(){
			if(Car){
				return Car.transform;
			}else{
				return transform;
			}
		}

		void Awake () {
			Car = Manager<CarManager>.Instance.SpawnStartingCar();
		}
}
}
