/*
 * Upgrades a car's physics from saved per-component grades. Awake caches the vehicle controller
 * and rigidbody. Start records the car's stock physics values, loads the active vehicle's saved
 * grades through SetCarData, and derives an overall level. Each grade property checks its value,
 * raises CarUpgradeEvent, maps the grade to a factor through progressCurve, and lerps each
 * affected setting from its stock value toward the matching field in Bounds. Every setter reads
 * the stock values, so they must be captured before any grade is set.
 */
using System.Collections.Generic;
using GameToolkit.Localization;
using NWH.VehiclePhysics;
using UnityEngine;

[System.Serializable]
public class CarUpgrade : MonoBehaviour {
    /// <summary>
    /// This is the highest grade any component accepts. Setters drop values above it, and
    /// GetGradeValue divides by it to normalize a grade.
    /// </summary>
    public const int Max = 20;
    public int CurrentCarLevel;
    /// <summary>
    /// GetGradeValue evaluates this curve at grade/Max, and the result is the lerp factor.
    /// Mathf.Lerp clamps that factor to 0–1.
    /// </summary>
    public AnimationCurve progressCurve;

    VehicleController vehicleController;

    /// <summary>
    /// These back the grade properties and should be changed only through the setters, which also
    /// push the physics changes.
    /// </summary>
    int engineGrade;
    int wheelGrade;
    int suspensionGrade;
    int awdGrade;
    int bodyGrade;
    int massGrade;
    int comGrade;
    int fuelGrade;
    int flipGrade;

    WindageResistance streamlining;
    Rigidbody rb;
    /// <summary>
    /// InitBasicParams fills this once with the car's stock values. Setters always lerp from these,
    /// so grade 0 restores the car's own settings, not the previous grade's.
    /// </summary>
    BasicParams basicParams = new BasicParams();
    /// <summary>
    /// Each field is the value a setting reaches when the curved grade factor is 1.
    /// </summary>
    public UpgradeTreshold Bounds = new UpgradeTreshold();

    /// <summary>
    /// Each setter raises this with the component and its new grade, before the physics values
    /// change.
    /// </summary>
    public event System.Action<CarComponentsEnum, int> CarUpgradeEvent;
    /// <summary>
    /// Raised once at the end of SetCarData, after all nine grades have been applied.
    /// </summary>
    public event System.Action UpgradeApplyEvent;


    void Awake()
    {
        vehicleController = GetComponent<VehicleController>();
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // This must come before SetVehicleUpgrades. The setters lerp from basicParams, and
        // SuspensionGrade indexes the per-wheel list that this call creates.
        InitBasicParams();
        SetVehicleUpgrades();
        // Computed last, from the grades just loaded, and kept in the car's save for its initial push.
        CurrentCarLevel = GetCurrentLevel();
        DataController.Instance.GetCarData(DataController.Instance.ActiveVehicle).VehicleLevel = CurrentCarLevel;
    }

    void SetVehicleUpgrades()
    {
        var carData = DataController.Instance.GetCarData(DataController.Instance.ActiveVehicle);
        SetCarData(carData);
    }

    /// <summary>
    /// Sums the grades of the components listed for the spawned vehicle, then integer-divides by 4.
    /// Each enum value is checked against every list entry, so a duplicate entry counts twice.
    /// Example: Engine, Wheels and Mass at grades 20, 20 and 10 give 50 / 4 = 12.
    /// </summary>
    public int GetCurrentLevel()
    {
        // This reads through GameManager's Spawner, so both must exist when Start runs.
        var componentList = GameManager.Instance.Spawner.GetVehicleProps().GetComponentList();
        int count = 0;
        var enums = (CarComponentsEnum[])System.Enum.GetValues(typeof(CarComponentsEnum));
        for (var i = 0; i < enums.Length; i++)
        {
            var component = enums[i];
            for (int j = 0; j < componentList.Count; j++)
            {
                if (componentList[j] == component)
                {
                    count += GetGradeByEnum(component);
                }
            }
        }
        count /= 4;
        return count;
    }

    /// <summary>
    /// Returns 0 for any enum value that has no case here.
    /// </summary>
    public int GetGradeByEnum(CarComponentsEnum component)
    {
        var grade = 0;
        switch (component)
        {
            case CarComponentsEnum.Engine:
                grade = engineGrade;
                break;
            case CarComponentsEnum.Awd:
                grade = this.awdGrade;
                break;
            case CarComponentsEnum.Suspension:
                grade = this.SuspensionGrade;
                break;
            case CarComponentsEnum.Wheels:
                grade = this.wheelGrade;
                break;
            case CarComponentsEnum.Body:
                grade = this.BodyGrade;
                break;
            case CarComponentsEnum.Fuel:
                grade = this.FuelGrade;
                break;
            case CarComponentsEnum.Mass:
                grade = this.MassGrade;
                break;
            case CarComponentsEnum.FlipForce:
                grade = flipGrade;
                break;
            case CarComponentsEnum.CenterOfMass:
                grade = comGrade;
                break;
        }
        return grade;
    }

    /// <summary>
    /// Each grade is assigned through its property, so it is range-checked, raises CarUpgradeEvent
    /// and updates physics. A saved value outside 0–Max leaves that grade as it was.
    /// </summary>
    public void SetCarData(CarsData data)
    {
        EngineGrade = data.EngineGrade.CurrentLevel;

        WheelGrade = data.WheelsGrade.CurrentLevel;
        SuspensionGrade = data.SuspensionGrade.CurrentLevel;
        AwdGrade = data.AwdGrade.CurrentLevel;
        BodyGrade = data.BodyGrade.CurrentLevel;
        MassGrade = data.MassGrade.CurrentLevel;

        CenterOfMassGrade = data.COMGrade.CurrentLevel;
        FuelGrade = data.FuelGrade.CurrentLevel;
        FlipGrade = data.FlipGrade.CurrentLevel;
        UpgradeApplyEvent?.Invoke();
    }

    /// <summary>
    /// Records the car's unmodified physics settings. If it ran after any setter, the captured
    /// stock values would already include upgrades.
    /// </summary>
    void InitBasicParams() {
        var controller = vehicleController.Wheels[0].WheelController;
        basicParams.Suspension = new List<SupensionParams>();
        // Stores one entry per wheel by index, and SuspensionGrade reads entry i for wheel i. The
        // wheel count must therefore not grow after this capture.
        for (int i = 0; i < vehicleController.Wheels.Count; i++)
        {
            basicParams.Suspension.Add(new SupensionParams
            {
                Bump = vehicleController.Wheels[i].wheelController.damperUnitBumpForce,
                Rebound = vehicleController.Wheels[i].wheelController.damperUnitReboundForce,
                SpringForce = vehicleController.Wheels[i].wheelController.springMaximumForce
            }
            );
        }

        basicParams.MaxEnginePower = vehicleController.engine.maxPower;
        basicParams.MaxEngineRPM = vehicleController.engine.maxRPM;
        
        basicParams.Nitro.SpoolUpTime = vehicleController.engine.forcedInduction.spoolUpTime;
        basicParams.Nitro.MaxPowerGainMultiplier = vehicleController.engine.forcedInduction.maxPowerGainMultiplier;

        // An axle counts as front when its right wheel's local z is positive and as rear when it
        // is negative; z = 0 is skipped. With several axles on one side, the last axle's
        // coefficient is the one kept.
        for (int i = 0; i < vehicleController.axles.Count; i++)
        {
            var wheelPosZ = vehicleController.axles[i].rightWheel.WheelController.transform.localPosition.z;
            if (wheelPosZ > 0)
            {
                //Передние
                basicParams.Awd.AwdFrontPowerCoeff = vehicleController.axles[i].powerCoefficient;
            }
            else if (wheelPosZ < 0)
            {
                //Задние
                basicParams.Awd.AwdRearPowerCoeff = vehicleController.axles[i].powerCoefficient;
            }
        }

        // Friction is read from the first wheel only, and WheelGrade later applies the lerped
        // value to every wheel.
        basicParams.FrictionForce = vehicleController.Wheels[0].WheelController.forwardFriction.forceCoefficient;
        basicParams.CenterOfMassOffset = GetComponent<NWH.VehiclePhysics.CenterOfMass>().centerOfMassOffset;
        basicParams.Mass = rb.mass;
        basicParams.FlipForce = vehicleController.flipControl.FlipForce;
        basicParams.ThrottleSmuthing = vehicleController.engine.throttleSmoothing;
        basicParams.GearMultiplier = vehicleController.transmission.gearMultiplier;
        basicParams.FuelAmount = vehicleController.fuel.MaxAmount;
        basicParams.FuelEfficiency = vehicleController.fuel.efficiency;
        basicParams.WindResist = GetComponent<WindageResistance>().DragMultiplier;
    }

    public int EngineGrade {
        get
        {
            return engineGrade;
        }
        set {
            // An out-of-range value is dropped silently, and the grade, the event and the physics
            // all stay as they were.
            if(value < 0 || value > Max) {
                return;
            }
            engineGrade = value;
            if (CarUpgradeEvent != null) {
                CarUpgradeEvent(CarComponentsEnum.Engine, engineGrade);
            }
            // Example: grade 10 gives 10/20 = 0.5, and progressCurve(0.5) is how far each stock
            // value moves toward its engineGroup target.
            var grade = GetGradeValue(engineGrade);
            vehicleController.engine.maxPower = Mathf.Lerp(basicParams.MaxEnginePower, Bounds.engineGroup.MaxEnginePower, grade);
            vehicleController.engine.throttleSmoothing = Mathf.Lerp(basicParams.ThrottleSmuthing, Bounds.engineGroup.ThrottleSmoothing, grade);

            vehicleController.engine.maxRPM = Mathf.Lerp(basicParams.MaxEngineRPM, Bounds.engineGroup.MaxEngineRpm, grade);
            vehicleController.transmission.gearMultiplier = Mathf.Lerp(basicParams.GearMultiplier, Bounds.engineGroup.GearMultiplier, grade);
            vehicleController.fuel.efficiency = Mathf.Lerp(basicParams.FuelEfficiency, Bounds.engineGroup.FuelEfficiency, grade);

            vehicleController.engine.forcedInduction.maxPowerGainMultiplier = Mathf.Lerp(basicParams.Nitro.MaxPowerGainMultiplier, Bounds.engineGroup.Nitro.MaxPowerGainMultiplier, grade);
            vehicleController.engine.forcedInduction.spoolUpTime = Mathf.Lerp(basicParams.Nitro.SpoolUpTime, Bounds.engineGroup.Nitro.SpoolUpTime, grade);
        }
    }
    float GetGradeValue(int grade) {
        // Multiplying by 1.0f forces float division. Integer division would turn every grade below
        // Max into 0.
        var gradeFactor = grade * 1.0f / Max;
        gradeFactor = progressCurve.Evaluate(gradeFactor);
        return gradeFactor;
    }

    public int WheelGrade {
        get
        {
            return wheelGrade;
        }
        set {
            if (value < 0 || value > Max)
            {
                return;
            }
            wheelGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Wheels, wheelGrade);
            }
            var grade = GetGradeValue(wheelGrade);
            // Every wheel gets the same friction, lerped from the first wheel's stock value.
            for (int i = 0; i < vehicleController.Wheels.Count; i++)
            {
                vehicleController.Wheels[i].WheelController.forwardFriction.forceCoefficient = Mathf.Lerp(basicParams.FrictionForce, Bounds.wheelGroup.FrictionForce, grade);
            }
        }
    }
    public int SuspensionGrade {
        get
        {
            return suspensionGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            suspensionGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Suspension, suspensionGrade);
            }
            var grade = GetGradeValue(suspensionGrade);
            // Each wheel lerps from its own stock bump, rebound and spring values toward the
            // shared suspensionGroup targets.
            for (int i = 0; i < vehicleController.Wheels.Count; i++)
            {
                vehicleController.Wheels[i].WheelController.damperUnitBumpForce = Mathf.Lerp(basicParams.Suspension[i].Bump, Bounds.suspensionGroup.Bump, grade);
                vehicleController.Wheels[i].WheelController.damperUnitReboundForce = Mathf.Lerp(basicParams.Suspension[i].Rebound, Bounds.suspensionGroup.Rebound, grade);
                vehicleController.Wheels[i].WheelController.springMaximumForce = Mathf.Lerp(basicParams.Suspension[i].SpringForce, Bounds.suspensionGroup.SpringForce, grade);
            }
        }
    }

    public int AwdGrade {
        get
        {
            return awdGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            awdGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Awd, awdGrade);
            }
            var grade = GetGradeValue(awdGrade);
            // Uses the same front/rear split as InitBasicParams, so an axle whose wheel sits at z
            // = 0 keeps its power coefficient.
            for (int i = 0; i < vehicleController.axles.Count; i++)
            {
                var wheelPosZ = vehicleController.axles[i].rightWheel.WheelController.transform.localPosition.z;
                if (wheelPosZ > 0)
                {
                    vehicleController.axles[i].powerCoefficient = Mathf.Lerp(basicParams.Awd.AwdFrontPowerCoeff, Bounds.awdGroup.AwdFrontPowerCoeff, grade);
                }
                if (wheelPosZ < 0)
                {
                    vehicleController.axles[i].powerCoefficient = Mathf.Lerp(basicParams.Awd.AwdRearPowerCoeff, Bounds.awdGroup.AwdRearPowerCoeff, grade);
                }
            }
        }
    }

    public int BodyGrade {
        get
        {
            return bodyGrade;
        }
        set {

            if (value < 0 || value > Max)
            {
                return;
            }
            bodyGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Body, bodyGrade);
            }
            var grade = GetGradeValue(bodyGrade);
            // Only the y and z drag multipliers change, and x keeps its current value.
            GetComponent<WindageResistance>().DragMultiplier.y = Mathf.Lerp(basicParams.WindResist.y, Bounds.bodyGroup.WindResist.y, grade);
            GetComponent<WindageResistance>().DragMultiplier.z = Mathf.Lerp(basicParams.WindResist.z, Bounds.bodyGroup.WindResist.z, grade);
        }
    }
    public int CenterOfMassGrade {
        get
        {
            return comGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            comGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.CenterOfMass, comGrade);
            }
            var grade = GetGradeValue(comGrade);
            // Vector3.Lerp moves all three axes of the offset by the same clamped factor.
            GetComponent<NWH.VehiclePhysics.CenterOfMass>().centerOfMassOffset = Vector3.Lerp(basicParams.CenterOfMassOffset, Bounds.centerOfMassGroup.CenterOfMassOffset, grade);
        }
    }
    public int FuelGrade {
        get
        {
            return fuelGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            fuelGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Fuel, fuelGrade);
            }
            
            var grade = GetGradeValue(fuelGrade);
            // The new capacity is lerped from the stock maximum captured at start, not from the
            // previous grade's value.
            vehicleController.fuel.MaxAmount = Mathf.Lerp(basicParams.FuelAmount, Bounds.fuelGroup.MaxFuelAmount, grade);
            vehicleController.fuel.Reset(false);
        }
    }
    public int FlipGrade {
        get
        {
            return flipGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            flipGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.FlipForce, flipGrade);
            }
            var grade = GetGradeValue(flipGrade);
            vehicleController.flipControl.FlipForce = Mathf.Lerp(basicParams.FlipForce, Bounds.flipForceGroup.FlipForce, grade);
        }
    }
    public int MassGrade {
        get
        {
            return massGrade;
        }
        set
        {
            if (value < 0 || value > Max)
            {
                return;
            }
            massGrade = value;
            if (CarUpgradeEvent != null)
            {
                CarUpgradeEvent(CarComponentsEnum.Mass, massGrade);
            }
            var grade = GetGradeValue(massGrade);
            // Writes the rigidbody's mass directly, lerped from the mass captured at start.
            rb.mass = Mathf.Lerp(basicParams.Mass, Bounds.massGroup.Mass, grade);
        }
    }

}

[System.Serializable]
public class UpgradeTreshold {
    public EngineGroup engineGroup = new EngineGroup();
    public SuspensionGroup suspensionGroup = new SuspensionGroup();
    public WheelGroup wheelGroup = new WheelGroup();
    public FuelGroup fuelGroup = new FuelGroup();
    public BodyGroup bodyGroup = new BodyGroup();
    public MassGroup massGroup = new MassGroup();
    public FlipForceGroup flipForceGroup = new FlipForceGroup();
    public CenterOfMassGroup centerOfMassGroup = new CenterOfMassGroup();
    public AwdGroup awdGroup = new AwdGroup();
}

/// <summary>
/// EngineGrade uses all of these together. A field left at 0 pulls its setting toward 0 as the
/// grade rises.
/// </summary>
[System.Serializable]
public class EngineGroup
{
    public float MaxEnginePower = 3000;
    public float MaxEngineRpm = 0;
    public float FuelEfficiency = 0;
    public float GearMultiplier = 0;
    public float ThrottleSmoothing = 0;
    public ForceInduction Nitro = new ForceInduction();
}

[System.Serializable]
public class ForceInduction
{
    public float SpoolUpTime = 1;
    public float MaxPowerGainMultiplier = 5;
}

[System.Serializable]
public class SuspensionGroup
{
    public float Bump = 600;
    public float Rebound = 500;
    public float SpringForce = 16000;
}

[System.Serializable]
public class WheelGroup
{
    public float FrictionForce = 2.0f;
}

[System.Serializable]
public class FuelGroup
{
    public float MaxFuelAmount = 0;
}

[System.Serializable]
public class BodyGroup
{
    public Vector3 WindResist = new Vector3(0, 0.5f, 0.5f);
}

[System.Serializable]
public class MassGroup
{
    public float Mass = 1500;
}

[System.Serializable]
public class FlipForceGroup
{
    public float FlipForce = 0;
}

[System.Serializable]
public class CenterOfMassGroup
{
    public Vector3 CenterOfMassOffset = new Vector3(0, 0, -0.2f);
}
