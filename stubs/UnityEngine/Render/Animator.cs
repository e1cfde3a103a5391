// Stand-in for Unity's Animator (UnityEngine): trigger parameters, kept so hosts and tests can read them back; no animation runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Names by hash, so a trigger set by hash is recorded by its name.</summary>
        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        [NonSerialized] private List<string> m_FiredTriggers;
        [NonSerialized] private HashSet<string> m_SetTriggers;

        /// <summary>Every trigger set on this animator, oldest first (stand-in only, for reading back).</summary>
        public List<string> FiredTriggers
        {
            get { return m_FiredTriggers ??= new List<string>(); }
        }

        private HashSet<string> SetTriggers
        {
            get { return m_SetTriggers ??= new HashSet<string>(); }
        }

        /// <summary>A stable 32-bit FNV-1a hash of the name.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            hashNames[(int)hash] = name;
            return (int)hash;
        }

        public void SetTrigger(string name)
        {
            FiredTriggers.Add(name);
            SetTriggers.Add(name);
        }

        public void SetTrigger(int id)
        {
            SetTrigger(hashNames.TryGetValue(id, out string name) ? name : id.ToString());
        }

        public void ResetTrigger(string name)
        {
            SetTriggers.Remove(name);
        }
    }
}
