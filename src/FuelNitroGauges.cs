/*
 * Each frame, fills the fuel and nitro gauge images from the car the spawner last reported; until
 * a car is spawned, the gauges are left as they are.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the fuel and nitro gauges from the spawned car's VehicleFuelNitro.
/// </summary>
public class FuelNitroGauges : MonoBehaviour
{
    [SerializeField] Image fuelGauge;
    [SerializeField] Image nitroGauge;
    VehicleFuelNitro fuelNitro;

    void Start()
    {
        GameManager.Instance.Spawner.VehicleInstantiatedEvent += OnVehicleInstantiated;
    }

    void OnVehicleInstantiated(ActiveVehicleProperties props)
    {
        // Each respawn raises the event again, so the gauges switch to the newest car.
        fuelNitro = props.CurrentCar.GetComponent<VehicleFuelNitro>();
    }

    void Update()
    {
        if (fuelNitro == null) return;
        fuelGauge.fillAmount = fuelNitro.GetFuelAmount();
        nitroGauge.fillAmount = fuelNitro.GetNitroAmount();
    }
}
