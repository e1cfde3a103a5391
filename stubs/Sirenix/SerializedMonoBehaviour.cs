// Stand-in for Odin's SerializedMonoBehaviour (Sirenix.OdinInspector): a MonoBehaviour whose dictionaries are serialized.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Base of behaviours with Odin-serialized fields; the engine stand-in copies them as any other.
    /// </summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
