/*
 * Gives a spawned car an initial push that scales with its level. Each time the component is
 * enabled, it shifts the spawner and subscribes to the spawn event. After a spawn it waits
 * briefly, then adds a velocity change to the new car.
 */
using UnityEngine;
using LevelScene;

public class CarInitialSpeed : MonoBehaviour {

    [SerializeField]
    Vector3 initPosOffset;

    [SerializeField]
    Vector3 initForce;

    [SerializeField]
    AnimationCurve initForceFromCarLevel;

    CarSpawner carSpawner;

    void OnEnable() {
        // This moves the spawner's own transform and adds to it on every enable, so repeated
        // enables shift the spawner further.
        transform.position += initPosOffset;
        carSpawner = GetComponent<CarSpawner>();
        carSpawner.VehicleInstantiatedEvent += OnCarSpawned;
    }

    void OnDisable() {
        carSpawner.VehicleInstantiatedEvent -= OnCarSpawned;
    }

    void OnCarSpawned(ActiveVehicleProperties props) {
        StartCoroutine(AddForce());
    }

    System.Collections.IEnumerator AddForce() {
        yield return new WaitForSeconds(0.1f);
        // ForceMode.VelocityChange ignores mass. Example: initForce (0,0,10) with a curve value of
        // 2 at the saved level gives a velocity change of (0,0,20).
        carSpawner.currentCar.GetComponent<Rigidbody>().AddForce(initForce * initForceFromCarLevel.Evaluate(DataController.Instance.GetCarData().VehicleLevel), ForceMode.VelocityChange);
    }

}
