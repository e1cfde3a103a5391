/// <summary>
/// Stunts the detector recognises.
/// </summary>
public enum StuntEnum
{
    FrontFlip,
    BackFlip,
    Jump,
    Wheelie,
    Stoppie
}
