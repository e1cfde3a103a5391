// Stand-in for Unity's GameObject (UnityEngine): components, activation, layer, tag, scene, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// An object in a scene: a Transform and other components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData ownScene;
        internal bool active = true, isAsset, dying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownScene = SceneManager.Target;
            EngineHost.Objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Any int is kept here, unlike Unity, which only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept here, unlike Unity, whose setter throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool isStatic { get; set; }

        public bool activeSelf => active;

        /// <summary>
        /// Active itself and all its parents, and not part of a prefab asset.
        /// </summary>
        public bool activeInHierarchy => active && !destroyed
            && (transform.parentT is null ? !isAsset : transform.parentT.gameObject.activeInHierarchy);

        public Scene scene => new Scene(transform.root.gameObject.ownScene);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            EngineHost.SyncTree(this);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds a component; a Transform subtype (RectTransform) replaces the Transform.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(transform))
                {
                    var t = (Transform)Activator.CreateInstance(componentType, true);
                    t.go = this;
                    t.Replace(transform);
                    components[0] = transform = t;
                }
                return transform;
            }
            // RequireComponent and DisallowMultipleComponent are not read in this stub, unlike
            // Unity, which also adds the required components and refuses a second copy of a
            // disallowed one.
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            EngineHost.Sync(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.Behaviours.Add(mb);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>
        /// Components of the type on this object and its descendants, depth first, active ones only unless
        /// includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!go.active && !includeInactive)
            {
                return;
            }
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            // The parent chain is walked without checking whether each object is active, unlike
            // Unity, whose default GetComponentInParent skips inactive GameObjects.
            for (var t = transform; t is not null; t = t.parentT)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        #endregion

        /// <summary>
        /// Calls the named method on every MonoBehaviour here, with arg as its one parameter when it takes one.
        /// </summary>
        internal void SendEngineMessage(string method, object arg)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    EngineHost.Call(mb, EngineHost.FindMethod(mb.GetType(), method, arg?.GetType()), arg);
                }
            }
        }
    }
}
