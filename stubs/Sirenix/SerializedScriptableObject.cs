// Stand-in for Odin's SerializedScriptableObject (Sirenix.OdinInspector): a ScriptableObject whose dictionaries are serialized.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Base of assets with Odin-serialized fields; the engine stand-in copies them as any other.
    /// </summary>
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}
