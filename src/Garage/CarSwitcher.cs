/*
 * Shows one vehicle at a time on a rotating garage stand and lets the player cycle through
 * vehicles. Start, NextCar, PrevCar and SpawnLastUnlokedCar all go through InstantiateVehicle. It
 * raises BeforeCarSpawnEvent, detaches the current vehicle and starts DelayedSpawn. That coroutine
 * reuses or creates the vehicle, stores it as DataController's active vehicle, saves and raises
 * CarSpawnEvent. Created vehicles are cached per CarsEnum and reused, while CarUpgraded and
 * CarStateUpdate only forward to their events.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using ScriptableObjects;
using UnityEngine;

namespace Garage
{
    /// An easy ways to switch between vehicles in a Garage
    public class CarSwitcher : MonoBehaviour
    {
        #region Variables
        [BoxGroup("Transform", centerLabel:true)]
        public Vector3 SpawnPosition;

        [BoxGroup("Transform", centerLabel: true)]
        public Vector3 SpawnRotation;

        [SerializeField]
        public VehicleAnimationHelper animationHelper;

        /// <summary>
        /// Type of the last vehicle DelayedSpawn finished showing; TwistUpToCar steps from this
        /// value, not from DataController's ActiveVehicle.
        /// </summary>
        private CarsEnum spawnedCar;

        /// <summary>
        /// Every vehicle created so far, keyed by type; entries are reused on later switches and
        /// are never removed or destroyed here, so detached vehicles stay in the scene.
        /// </summary>
        private SortedList<CarsEnum, GameObject> InstantiatedVehicles = new SortedList<CarsEnum, GameObject>();

        public bool ShowCarSpawnPoint;
        
        public Transform RotatingCarPlace;

        public GameObject CurrentVehicle;
        /// <summary>
        /// Read through DataController on every access; nothing is cached here.
        /// </summary>
        public CarProperties currentCarProps { get { return DataController.Instance.GetCurrentCarProperties(); } }
        public event Action<CarProperties> CarSpawnEvent;
        public event Action CarUpgradedEvent;
        public event Action BeforeCarSpawnEvent;
        public event Action CarStateUpdateEvent;
        public event Action CarSwitchEvent;
        /// <summary>
        /// Handle of the pending DelayedSpawn so that a newer request can cancel it.
        /// </summary>
        private IEnumerator spawnCorounite;
        /// <summary>
        /// Set only for Unlocked or Rented vehicles, so browsing past locked ones leaves it on the
        /// last usable car.
        /// </summary>
        private CarsEnum lastUnlockedCar;
        #endregion Variables

        #region Private

        private void Start()
        {
            // Without a DataController no vehicle is spawned at all.
            if (DataController.Instance != null)
            {
                CarsEnum carName = DataController.Instance.ActiveVehicle;
                InstantiateVehicle(carName);
            }
        }
        private void InstantiateVehicle(CarsEnum carName)
        {
            float delay = 0;
            // Raised before anything changes, so listeners still see the old vehicle in place.
            BeforeCarSpawnEvent();
            if (CurrentVehicle != null)
            {
                // When a vehicle is already shown, the new one appears 0.8 seconds later; the very
                // first spawn does not wait.
                delay = 0.8f; //  hardcoded for timing;
                // Detaching takes the old vehicle off RotatingCarPlace so it no longer moves with
                // it; it is not destroyed.
                CurrentVehicle.transform.parent = null;
            }
            if (spawnCorounite != null)
            {
                // Cancelling the pending spawn means that after quick repeated requests only the
                // last car is shown.
                StopCoroutine(spawnCorounite);
            }
            spawnCorounite = DelayedSpawn(delay, carName);
            StartCoroutine(spawnCorounite);
        }
        private IEnumerator DelayedSpawn(float delay, CarsEnum carName)
        {
            CarsData carData = DataController.Instance.GetCarData(carName);
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            CarProperties carProps = DataController.Instance.GetCarProperties(carName);
            
            if (InstantiatedVehicles.ContainsKey(carName))
            {
                // A cached vehicle is reattached as it is; its position and rotation are not
                // reset.
                InstantiatedVehicles.TryGetValue(carName, out CurrentVehicle);
                CurrentVehicle.transform.parent = RotatingCarPlace;
            }
            else
            {
                // Created under RotatingCarPlace, then placed at SpawnPosition in world space,
                // while SpawnRotation is applied as local angles.
                CurrentVehicle = Instantiate(carProps.garagePrefab, this.RotatingCarPlace, false);
                CurrentVehicle.transform.position = SpawnPosition;
                CurrentVehicle.transform.localEulerAngles = SpawnRotation;
                InstantiatedVehicles.Add(carName, CurrentVehicle);
            }
            // Saving right away makes Start show this car on the next load.
            DataController.Instance.ActiveVehicle = carProps.type;
            DataController.Instance.SaveGameData();
            if (CarSpawnEvent != null)
                CarSpawnEvent(carProps);
            if (carData.Access == VehicleAccess.Unlocked || carData.Access == VehicleAccess.Rented)
            {
                lastUnlockedCar = carName;
            }
            spawnedCar = carName;
        }
        #endregion Private
        #region Internal
        internal void SpawnLastUnlokedCar()
        {
            InstantiateVehicle(lastUnlockedCar);
        }
        #endregion Internal
        #region Public
        private CarsEnum TwistUpToCar(DirectionEnum direction)
        {
            // d is +1 for NextCar and -1 for PrevCar.
            int d = direction == DirectionEnum.NextCar ? 1 : -1;
            List<CarProperties> props = DataController.Instance.CarProps.carProperties;
            // Returned when spawnedCar is not found in the list.
            CarsEnum result = CarsEnum.Tractor;

            for (int i = 0; i < props.Count; i++)
            {
                if (props[i].type == spawnedCar)
                {
                    // Walks from the current index and skips Hidden entries. For example, going
                    // forward from index 2 with props[3] Hidden picks props[4]. Each index is
                    // passed through Mod with props.Count before the lookup.
                    int j = i + d;
                    while (true)
                    {
                        var p = props[j.Mod(props.Count)];
                        if (p.access != VehicleAccess.Hidden)
                        {
                            result = p.type;
                            break;
                        }
                        else
                          j += d;
                    }
                    break;
                }
            }
            // Raised before the spawn begins, ahead of BeforeCarSpawnEvent.
            CarSwitchEvent();
            InstantiateVehicle(result);
            return result;
        }
        public void NextCar()
        {
            TwistUpToCar( DirectionEnum.NextCar );
        }
        public void PrevCar()
        {
            TwistUpToCar( DirectionEnum.PrevCar );
        }
        #endregion Public

        #region Editor
        void OnDrawGizmos()
        {
            if (ShowCarSpawnPoint)
            {
                float radius = 0.1f;
                float length = 0.5f;
                try
                {
                    // The radius is a tenth of this object's mesh depth; if the MeshFilter or mesh
                    // is missing, the exception is swallowed and 0.1 is kept.
                    radius = GetComponent<MeshFilter>().sharedMesh.bounds.size.z / 10;
                }
                catch { }
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(SpawnPosition, radius);
                Gizmos.color = Color.blue;
                // The axis lines use this transform's orientation, not SpawnRotation.
                Gizmos.DrawLine(SpawnPosition, SpawnPosition + this.transform.forward * length);
                Gizmos.color = Color.red;
                Gizmos.DrawLine(SpawnPosition, SpawnPosition - this.transform.right * length);
                Gizmos.DrawLine(SpawnPosition, SpawnPosition + this.transform.right * length);
                Gizmos.color = Color.green;
                Gizmos.DrawLine(SpawnPosition, SpawnPosition + Vector3.up * length);
            }
        }
        #endregion Editor
        /// <summary>
        /// Lets other code announce an upgrade; it does nothing when no listener is attached.
        /// </summary>
        public void CarUpgraded()
        {
			if (CarUpgradedEvent != null)    
				CarUpgradedEvent();
        }
        public void CarStateUpdate()
        {
            if (CarStateUpdateEvent != null)
                CarStateUpdateEvent();
        }
        /// The direction to spawn a next/previous vehicle
        private enum DirectionEnum
        {
            NextCar = 0,
            PrevCar = 1,
        }
    }
}
