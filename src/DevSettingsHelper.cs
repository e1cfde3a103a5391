/*
 * Development helper for scenes run without SceneController. Once the spawner reports a new
 * vehicle, it waits briefly, then sets every upgrade grade named in that vehicle's component list
 * to one Inspector value, applies that data to the car's CarUpgrade and recomputes its level.
 */
using System.Collections;
using UnityEngine;

public class DevSettingsHelper : MonoBehaviour
{
    [SerializeField, Range(0, 20)] public int initialGrade;
    public int PositionOnTrack;
    public LayerMask ScanLayers;
    public Vector3 startSpawnPoint;
    public bool CheckPosition;

    private void OnEnable()
    {
        // Only subscribes when SceneController is absent; the unsubscribe in OnDisable is harmless
        // either way, because removing a handler that was never added does nothing.
        if (SceneController.Instance == null)
            GameManager.Instance.Spawner.VehicleInstantiatedEvent += OnVehicleInstantiated;
    }

    private void OnDisable()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.Spawner.VehicleInstantiatedEvent -= OnVehicleInstantiated;
    }

    private void OnVehicleInstantiated(ActiveVehicleProperties obj)
    {
        // The delay means CurrentVehicleProperties, which GameManager sets from the same event, is
        // read after that event has finished.
        StartCoroutine(ApplyGrade(0.1f));
    }

    IEnumerator ApplyGrade(float delay)
    {
        yield return new WaitForSeconds(delay);

        var props = GameManager.Instance.CurrentVehicleProperties;
        CarUpgrade upgrade = props.CurrentCar.GetComponent<CarUpgrade>();

        var components = props.VehicleProperties.GetComponentList();

        // A fresh CarsData starts from its defaults, so components missing from the vehicle's list
        // keep whatever CarsData starts with.
        var data = new CarsData();
        for (int i = 0; i < components.Count; i++)
        {
            switch (components[i])
            {
                case CarComponentsEnum.Engine:
                    data.EngineGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Awd:
                    data.AwdGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Suspension:
                    data.SuspensionGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Wheels:
                    data.WheelsGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Body:
                    data.BodyGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Fuel:
                    data.FuelGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.Mass:
                    data.MassGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.FlipForce:
                    data.FlipGrade.CurrentLevel = initialGrade;
                    break;
                case CarComponentsEnum.CenterOfMass:
                    data.COMGrade.CurrentLevel = initialGrade;
                    break;
                default:
                    break;
            }
        }

        upgrade.SetCarData(data);
        // Read after SetCarData so the stored level reflects the grades just applied.
        upgrade.CurrentCarLevel = upgrade.GetCurrentLevel();
    }
}
