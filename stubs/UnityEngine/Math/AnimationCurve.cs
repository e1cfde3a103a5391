// Stand-in for Unity's AnimationCurve and Keyframe (UnityEngine): keys joined linearly, held at the ends.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = (Keyframe[])keys.Clone();
            Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>The value at time; 0 with no keys.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time <= b.time)
                {
                    // Unity's keyframes carry in and out tangents that bend the curve between
                    // keys; this stub's have none to bend it.
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
