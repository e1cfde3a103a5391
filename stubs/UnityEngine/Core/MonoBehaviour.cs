// Stand-in for Unity's MonoBehaviour (UnityEngine): coroutines and print; Engine calls its messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of game scripts. Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and
    /// OnDestroy are found by name, private or inherited, and called by the Engine.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> running;
        [NonSerialized] MethodInfo[] messages;

        internal MethodInfo[] Messages => messages ??= EngineHost.MessagesOf(GetType());

        /// <summary>
        /// Runs the routine up to its first yield now, then once per frame after Update while it waits.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            (running ??= new List<Coroutine>()).Add(c);
            EngineHost.Routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => running?.Find(c => c.routine == routine)?.Stop();

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (var c in running?.ToArray() ?? Array.Empty<Coroutine>())
            {
                c.Stop();
            }
        }

        public static void print(object message) => Debug.Log(message);
    }
}
