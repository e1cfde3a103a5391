/// <summary>
/// Track ids; Endless is the track a level plays by default.
/// </summary>
public enum TrackTypeEnum
{
    Endless = 1
}
