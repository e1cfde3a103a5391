/// <summary>
/// The cars; Tractor, the starter car, is 0.
/// </summary>
public enum CarsEnum
{
    Tractor,
    Jeep,
    Truck
}
