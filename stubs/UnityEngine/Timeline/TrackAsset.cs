// Stand-in for Unity's TrackAsset (UnityEngine.Timeline): a timeline track, the key a director binds an object to.
namespace UnityEngine.Timeline
{
    public class TrackAsset : ScriptableObject
    {
    }
}
