using UnityEngine;
using NWH.VehiclePhysics;

[System.Serializable]
public class FuelByTime {

    /// <summary>
    /// Should fuel be used? False - car will have infinite fuel.
    /// </summary>
    [Tooltip("Should fuel be used?")]
    public bool UseFuel = false;

    /// <summary>
    /// Amount is seconds of driving at a burn rate of 1.
    /// </summary>
    [Tooltip("Fuel amoun interpret in seconds")]
    public float MaxAmount = 10;
    public float Amount;
    [Tooltip("Time increases by this value when Accel or Brake active")]
    public float Multiplier = 2;
    public float efficiency = 1;
    private VehicleController vc;
    bool vehicleActive;

    public void Initialize(VehicleController vc)
    {

        Amount = MaxAmount;
        this.vc = vc;
        
    }

    /// <summary>
    /// Does the car have fuel (or is fuel not used by setting useFuel to false).
    /// </summary>
    public bool HasFuel
    {
        get
        {
            if (!UseFuel)
                return true;

            if (Amount > 0)
                return true;
            else return false;
        }
    }

    InputManager input;
    public void Update()
    {
        if (input == null)
            input = InputManager.Instance;

        FuelCountdown();
    }
    public void Reset(bool activeVehicle)
    {
        Amount = MaxAmount;
        vehicleActive = activeVehicle;
    }

    void FuelCountdown()
    {
        // Fuel only counts down while GameOverOn is true.
        if (!GameManager.Instance.GameOverOn)
            return;

        //refill fuel at expence of inactive vehicle
        if (vehicleActive == false && input.VerticalInput != 0 && vc.engine.IsRunning)
            Reset(true);
        //burn active vehicle fuel
        if (UseFuel && vehicleActive == true)
        {
            // Burn rate is at least 1 per second; full throttle with Multiplier 2 gives 2, so
            // MaxAmount 10 lasts 5 seconds at efficiency 1.
            float burnRate = Mathf.Clamp( Multiplier * Mathf.Abs(input.VerticalInput), 1 , Mathf.Infinity);
            // With all wheels off the ground only the base rate of 1 is burned.
            if (GameManager.Instance.WheelsGroundedCount == 0)
                burnRate = 1;
            Amount = Mathf.Clamp(Amount - Time.deltaTime * burnRate/efficiency, 0, Mathf.Infinity);
            // The clamp makes Amount exactly 0 when empty, so the exact comparison is reliable.
            if (Amount.Equals(0))
                GameManager.Instance.OnFuelRanOut(vc.engine, ref vehicleActive);
        }
    }
}
