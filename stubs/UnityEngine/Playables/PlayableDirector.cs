// Stand-in for Unity's PlayableDirector and PlayState (UnityEngine.Playables): track bindings and play state; nothing plays.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Behaviour
    {
        private Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();

        public PlayState state { get; private set; }

        public void SetGenericBinding(Object key, Object value)
        {
            m_Bindings[key] = value;
        }

        /// <summary>The object bound to the key (a track); null if none.</summary>
        public Object GetGenericBinding(Object key)
        {
            return m_Bindings.TryGetValue(key, out Object value) ? value : null;
        }

        public void Play()
        {
            state = PlayState.Playing;
        }
    }
}
