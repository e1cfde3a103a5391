// Stand-in for Unity's UnityEngine.EventSystems namespace: src/ imports it but uses none of its types.
namespace UnityEngine.EventSystems
{
}
