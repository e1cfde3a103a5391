using System;

/// <summary>
/// Z distances to the player at which a segment loads, shows, hides and unloads, in that
/// descending order.
/// </summary>
[Serializable]
public class TrackSegmentsLoaderProps
{
    public float distanceThresholdLoad;
    public float distanceThresholdShow;
    public float distanceThresholdHide;
    public float distanceThresholdUnload;
}
