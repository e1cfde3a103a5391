using System;

/// <summary>
/// Saved distances of one track.
/// </summary>
[Serializable]
public class TrackSave
{
    public int track;
    public int maxDistance;
    public int lastDistance;
}
