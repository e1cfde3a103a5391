using System;
using System.Collections;
using NWH.VehiclePhysics;
using ScriptableObjects;
using UnityEngine;

namespace LevelScene
{
    /// <summary>
    /// Spawns the car's level prefab at this transform and reports it through
    /// VehicleInstantiatedEvent; its position is the zero point of the run's distance.
    /// </summary>
    public class CarSpawner : MonoBehaviour
    {
        /// <summary>
        /// The car SpawnVehicle makes; a spawn on start takes the active vehicle.
        /// </summary>
        public CarsEnum carType;

        [Tooltip("Spawns the active vehicle on its own; off where another script calls SpawnVehicle.")]
        [SerializeField] bool spawnOnStart = true;

        [Tooltip("How far a revived car is lifted before it is set upright.")]
        [SerializeField] float reviveLift = 1f;

        /// <summary>
        /// The spawned car, null before the first spawn.
        /// </summary>
        public GameObject currentCar { get; private set; }

        public event Action<ActiveVehicleProperties> VehicleInstantiatedEvent;

        IEnumerator Start()
        {
            if (!spawnOnStart)
            {
                yield break;
            }
            // One frame later, so listeners that subscribe in their Start are in place.
            yield return null;
            carType = DataController.Instance.ActiveVehicle;
            SpawnVehicle();
        }

        /// <summary>
        /// Replaces any current car with a new one of carType and raises VehicleInstantiatedEvent
        /// before the new car's Start runs.
        /// </summary>
        public void SpawnVehicle()
        {
            if (currentCar != null)
            {
                Destroy(currentCar);
            }
            CarProperties props = GetVehicleProps();
            currentCar = Instantiate(props.levelPrefab, transform.position, transform.rotation);

            var vehicleProperties = new ActiveVehicleProperties
            {
                CurrentCar = currentCar,
                ActiveVehicleController = currentCar.GetComponent<VehicleController>(),
                Upgrades = currentCar.GetComponent<CarUpgrade>(),
                Equipment = currentCar.GetComponent<CarEquipment>(),
                VehicleProperties = props
            };
            VehicleInstantiatedEvent?.Invoke(vehicleProperties);
        }

        /// <summary>
        /// Stops the current car where it is, lifts it and turns it to face along the track.
        /// GameManager refills the fuel and starts the engine.
        /// </summary>
        public void ReviveCar()
        {
            Rigidbody rb = currentCar.GetComponent<Rigidbody>();
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            currentCar.transform.position += Vector3.up * reviveLift;
            currentCar.transform.rotation = transform.rotation;
        }

        public CarProperties GetVehicleProps()
        {
            return DataController.Instance.GetCarProperties(carType);
        }
    }
}
