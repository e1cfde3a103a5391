/*
 * Reports fuel and nitro levels as 0..1 fractions. Fuel comes from the VehicleController, while
 * nitro is tracked here: each EnableNitroEvent from CarEquipment restarts a coroutine that lowers
 * nitroAmount from 1 toward 0 over the given duration.
 */
using NWH.VehiclePhysics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleFuelNitro : MonoBehaviour
{
    [SerializeField] VehicleController vehicleController;
    [SerializeField] CarEquipment equipment;
    float nitroAmount;
    IEnumerator nitro;
    void Awake()
    {
        if (vehicleController == null)
        {
            //gets VehicleController class which contains all the properties of vehicle.
            vehicleController = this.GetComponent<VehicleController>();
        }
        if (equipment == null)
        {
            equipment = this.GetComponent<CarEquipment>();
        }
    }
    private void OnEnable()
    {
        if (equipment != null)
        {
            equipment.EnableNitroEvent += StartNitroCountdown;
        }
    }
    private void OnDisable()
    {
        if (equipment != null)
        {
            equipment.EnableNitroEvent -= StartNitroCountdown;
        }
    }

    public float GetFuelAmount()
	{
        // Float division, so a MaxAmount of zero gives NaN or infinity.
        return vehicleController.fuel.Amount / vehicleController.fuel.MaxAmount;
    }
    public float GetNitroAmount()
	{
        return nitroAmount;

    }
    void StartNitroCountdown(float duration)
	{
        // Stopping the running countdown makes a new event restart the level at full instead of
        // running two countdowns.
        if (nitro!=null)
        {
            StopCoroutine(nitro);
        }
        nitro = NitroCountdown(duration);
        StartCoroutine(nitro);
    }
    IEnumerator NitroCountdown(float duration)
	{
        float countDown = duration;
        do
        {
            // Duration 2 with 0.5 s elapsed gives 0.75; a zero duration gives NaN for one frame
            // before the reset to 0.
            nitroAmount = countDown /duration;
            countDown -= Time.deltaTime;
            yield return null;
        } while (countDown>0);
        nitroAmount = 0;
    }
}
