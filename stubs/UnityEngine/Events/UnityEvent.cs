// Stand-in for Unity's UnityAction and UnityEvent (UnityEngine.Events): a list of callbacks run by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Holds only runtime listeners: a host adds in code the calls a scene file held. As in Unity,
    /// runtime listeners are not copied when the owner is instantiated.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_Listeners;

        private List<UnityAction> Listeners
        {
            get { return m_Listeners ??= new List<UnityAction>(); }
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        /// <summary>Calls the listeners in the order added; ones added meanwhile wait for the next Invoke.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }
}
