// Stand-in for Unity's object cloning behind Object.Instantiate: serialized fields copied, references into the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects as Unity's Instantiate does.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly string[] standInRoots = { "UnityEngine", "NWH", "Cinemachine", "TMPro", "Sirenix", "GameToolkit" };
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion rotation)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone;
            EngineHost.Suspended++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c)
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                var t = clone.transform;
                if (position == null && (parent is null || worldStays))
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                if (parent is not null)
                {
                    t.SetParent(parent, worldStays);
                }
                if (position != null)
                {
                    t.position = position.Value;
                    t.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.Suspended--;
            }
            if (EngineHost.Suspended == 0)
            {
                EngineHost.SyncTree(clone);
            }
            return (Object)map[original];
        }

        /// <summary>
        /// Makes the GameObjects and empty components of the copy, recording original to copy.
        /// </summary>
        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, isStatic = source.isStatic };
            go.active = source.activeSelf;
            map[source] = go;
            if (source.transform.GetType() != typeof(Transform))
            {
                go.AddComponent(source.transform.GetType());
            }
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is not Transform && !c.destroyed)
                {
                    var copy = (Component)Create(c.GetType());
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static object Create(Type type) => type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true)
            : RuntimeHelpers.GetUninitializedObject(type);

        static bool IsStandIn(Type t) => t.Namespace != null && standInRoots.Any(r => t.Namespace == r || t.Namespace.StartsWith(r + "."));

        /// <summary>
        /// A plain class of the game (or a stand-in) that is copied by value.
        /// </summary>
        static bool IsPlain(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
            && (IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true);

        /// <summary>
        /// Whether Unity (or the Odin stand-in) serializes a field of this type.
        /// </summary>
        static bool IsSerializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlain(t)
            || (t.IsArray ? IsSerializable(t.GetElementType())
                : t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)));

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        /// <summary>
        /// Game fields: public or [SerializeField]; stand-in fields: all but [NonSerialized]. Delegates are never copied.
        /// </summary>
        static List<FieldInfo> FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = IsStandIn(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (standIn || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field of a [Serializable] class type stays null in the copy here, while
            // Unity's serializer, which does not keep null for such custom classes outside
            // [SerializeReference], gives that field a new default instance when it instantiates.
            if (value is null || value is string || value is Delegate || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out var done) || value is Object)
            {
                return done ?? value;
            }
            var t = value.GetType();
            object copy;
            if (value is Array a)
            {
                var b = Array.CreateInstance(t.GetElementType(), a.Length);
                map[value] = b;
                for (int i = 0; i < a.Length; i++)
                {
                    b.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return b;
            }
            if (value is IList list && t.IsGenericType)
            {
                var l = (IList)(map[value] = Activator.CreateInstance(t));
                foreach (var x in list)
                {
                    l.Add(CopyValue(x, map));
                }
                return l;
            }
            if (value is IDictionary dict && t.IsGenericType)
            {
                var d = (IDictionary)(map[value] = Activator.CreateInstance(t));
                foreach (DictionaryEntry e in dict)
                {
                    d[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                }
                return d;
            }
            if (!IsPlain(t))
            {
                return value;
            }
            map[value] = copy = Create(t);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
