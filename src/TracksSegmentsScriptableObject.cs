using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tracks, indexed by track id: where each one's segment prefabs lie under Resources.
/// </summary>
public class TracksSegmentsScriptableObject : ScriptableObject
{
    [Serializable]
    public class TrackProps
    {
        public string trackFolder;
        public string segmentsPrefabPrefix;
        public int segmentsCount;
    }

    public List<TrackProps> tracksProps = new List<TrackProps>();
}
