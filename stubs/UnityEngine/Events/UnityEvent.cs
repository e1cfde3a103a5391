// Stand-in for Unity's UnityAction and UnityEvent (UnityEngine.Events): the persistent calls a scene or prefab file holds and runtime listeners, run by Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call a scene or prefab file holds: a target Object and the name of its method with no arguments.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>
    /// Runtime listeners, which as in Unity are not copied when the owner is instantiated, and the
    /// persistent calls a scene or prefab file held, which are (their targets pointed at the clone).
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction> m_Listeners;

        private List<UnityAction> Listeners
        {
            get { return m_Listeners ??= new List<UnityAction>(); }
        }

        /// <summary>What the editor's UnityEventTools.AddPersistentListener does: keeps the call's target and method name.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        /// <summary>
        /// Calls the persistent calls whose target still exists, then the listeners in the order added;
        /// ones added meanwhile wait for the next Invoke.
        /// </summary>
        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target != null)
                {
                    call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes).Invoke(call.target, null);
                }
            }
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }
}
