/// <summary>
/// A car's access; Locked (0) is a new record's default.
/// </summary>
public enum VehicleAccess
{
    Locked,
    Unlocked,
    Rented,
    Hidden
}
