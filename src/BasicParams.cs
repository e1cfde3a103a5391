/*
 * Plain vehicle tuning data with no behaviour of its own: BasicParams groups a list of
 * SupensionParams, an AwdGroup of front and rear power coefficients, and mass, engine, fuel, nitro
 * and wind values.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store it inside other objects; both coefficients default to 1.
/// </summary>
[System.Serializable]
public class AwdGroup
{
    public float AwdFrontPowerCoeff = 1;
    public float AwdRearPowerCoeff = 1;
}

public class BasicParams
{
    
    public List<SupensionParams> Suspension;
    public AwdGroup Awd = new AwdGroup();
    public Vector3 CenterOfMassOffset;
    public float Mass;
    public float FlipForce;
    public float MaxEnginePower;
    public float FrictionForce = 1.8f;
    public float ThrottleSmuthing = 0.3f;

    public float FuelAmount = 30;
    public float FuelEfficiency = 3;
    public float GearMultiplier = 1;
    public float MaxEngineRPM = 6000;

    public ForceInduction Nitro = new ForceInduction();
    public Vector3 WindResist;

}

public class SupensionParams
{
    public float Bump;
    public float Rebound;
    public float SpringForce;
}
