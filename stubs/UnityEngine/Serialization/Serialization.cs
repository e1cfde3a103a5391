// Stand-in for Unity's UnityEngine.Serialization namespace: src/ imports it but uses none of its types.
namespace UnityEngine.Serialization
{
}
