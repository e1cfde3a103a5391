// Stand-in for Unity's UnityEngine.Serialization namespace: the field's former name (a marker).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
