// Stand-in for Unity's TimelineAsset (UnityEngine.Timeline): an asset holding its tracks; a host builds it with CreateTrack.
using System.Collections.Generic;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : ScriptableObject
    {
        [SerializeField] private List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetRootTracks()
        {
            return m_Tracks;
        }

        public T CreateTrack<T>(string name) where T : TrackAsset
        {
            T track = CreateInstance<T>();
            track.name = name;
            m_Tracks.Add(track);
            return track;
        }
    }
}
