// The world parts of the level: props and scenery put on the track's segments, and the level cameras.
using UnityEngine;

public static class WorldParts
{
    /// <summary>Puts the world parts on one segment prefab of a track.</summary>
    public static void Decorate(GameObject segment, int track, int index)
    {
    }

    /// <summary>Builds the level cameras in the level scene being built.</summary>
    public static void BuildLevelCameras()
    {
    }
}
