/// <summary>
/// The equipment items a car can carry.
/// </summary>
public enum EquipmentEnum
{
    Magnet,
    Wings,
    EngineBoostFlip,
    EngineBoostJerrycan,
    LowFuelBoost,
    FlipForce,
    NitroTimer,
    CenterOfMass,
    Spikes
}
