// Stand-in for Unity's legacy Animation (UnityEngine): play state only; there are no clips to sample.
using System;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [NonSerialized] private bool m_Playing;

        public bool Play()
        {
            m_Playing = true;
            return true;
        }

        /// <summary>Back to the start; with no clips there is no time to reset.</summary>
        public void Rewind()
        {
        }

        /// <summary>Applies the current pose; with no clips there is none.</summary>
        public void Sample()
        {
        }
    }
}
