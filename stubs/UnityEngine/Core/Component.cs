// Stand-in for Unity's Component and Behaviour (UnityEngine): the owner GameObject, lookups, enabled.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool isOn, dying;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        /// <summary>
        /// Called when the component becomes active and enabled (stand-ins keep their registries here).
        /// </summary>
        internal virtual void OnEngineEnable()
        {
        }

        /// <summary>
        /// Called when the component stops being active and enabled, or is destroyed.
        /// </summary>
        internal virtual void OnEngineDisable()
        {
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        bool enabledState = true;

        public bool enabled
        {
            get => enabledState;
            set
            {
                if (enabledState != value)
                {
                    enabledState = value;
                    EngineHost.Sync(this);
                }
            }
        }
    }
}
