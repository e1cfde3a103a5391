/// <summary>
/// The axle of a wheel.
/// </summary>
public enum WheelAxle
{
    Front,
    Rear
}
