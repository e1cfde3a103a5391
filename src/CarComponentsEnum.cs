/// <summary>
/// The upgradable components of a car.
/// </summary>
public enum CarComponentsEnum
{
    Engine,
    Awd,
    Suspension,
    Wheels,
    Body,
    Fuel,
    Mass,
    FlipForce,
    CenterOfMass
}
