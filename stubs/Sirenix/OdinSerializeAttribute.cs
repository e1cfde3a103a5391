// Stand-in for Odin Serializer's OdinSerializeAttribute (Sirenix.Serialization): marks a field Odin serializes.
using System;

namespace Sirenix.Serialization
{
    /// <summary>
    /// Marks a field, such as a dictionary, that Unity alone would not serialize.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
