// Stand-in for Unity's Object (UnityEngine): name, Unity's null, Instantiate, Destroy, FindObjectOfType(s).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName = "";
        internal bool destroyed, pendingDestroy;

        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        public override int GetHashCode() => id;

        internal static bool Alive(Object o) => o is not null && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
            => (T)Cloner.Clone(original, null, false, null, default);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, false, position, rotation);

        #endregion

        /// <summary>
        /// Destroys the object at the end of the frame; a GameObject goes with its children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj) || obj.pendingDestroy)
            {
                return;
            }
            obj.pendingDestroy = true;
            EngineHost.DestroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => EngineHost.Kill(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>
        /// The first enabled component of the type on an active GameObject.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            // Only components are scanned here, so asking for GameObject or a ScriptableObject
            // type gives null, unlike Unity, which also finds those objects.
            foreach (var go in EngineHost.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components)
                {
                    if (type.IsInstanceOfType(c) && (c is not Behaviour b || b.enabled))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every component of the type in the loaded scenes; the inactive ones too when asked (prefabs never).
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            // As in FindObjectOfType, only components are collected, so GameObject and
            // ScriptableObject types give an empty array here, unlike Unity.
            foreach (var go in EngineHost.Objects)
            {
                if (go.activeInHierarchy || (includeInactive && !go.destroyed && !go.transform.root.gameObject.isAsset))
                {
                    found.AddRange(go.components.OfType<T>().Where(c => includeInactive || c is not Behaviour b || b.enabled));
                }
            }
            return found.ToArray();
        }
    }
}
