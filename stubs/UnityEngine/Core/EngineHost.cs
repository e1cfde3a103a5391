// Stand-in for Unity's player loop: the host's entry that steps frames, registers scenes and resources, and runs the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host steps simulated frames here; each runs the scripts in Unity's order.
    /// </summary>
    public static class EngineHost
    {
        enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit }

        /// <summary>
        /// Exceptions thrown by game methods; each is also written to the console and the frame goes on.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested;
        public static string LastOpenedUrl;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        internal static readonly List<(AsyncOperation op, Action run)> Pending = new List<(AsyncOperation, Action)>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        internal static int Suspended;
        internal static bool InFixed;
        static double fixedTime;
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        #region Host

        /// <summary>
        /// One frame: pending loads, Start, fixed steps (FixedUpdate, physics), Update, coroutines, LateUpdate, destroys.
        /// </summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.scaledDelta = dt * Time.timeScale;
            Time.now += Time.scaledDelta;
            var pending = Pending.ToArray();
            Pending.Clear();
            foreach (var (op, run) in pending)
            {
                run?.Invoke();
                op.Complete();
            }
            // As Unity: a routine waiting on a finished load goes on at once, before the loaded scene's Start.
            for (int i = 0, n = Routines.Count; i < n; i++)
            {
                if (!Routines[i].done && Routines[i].WaitsOnOperation && Routines[i].Ready())
                {
                    Routines[i].Advance();
                }
            }
            RunStarts();
            for (fixedTime += Time.scaledDelta; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                InFixed = true;
                Broadcast(Msg.FixedUpdate);
                Physics.Simulate(Time.fixedDeltaTime);
                InFixed = false;
            }
            RunStarts();
            Broadcast(Msg.Update);
            for (int i = 0, n = Routines.Count; i < n; i++)
            {
                if (!Routines[i].done && Routines[i].Ready())
                {
                    Routines[i].Advance();
                }
            }
            Broadcast(Msg.LateUpdate);
            while (DestroyQueue.Count > 0)
            {
                var queue = DestroyQueue.ToArray();
                DestroyQueue.Clear();
                Array.ForEach(queue, Kill);
            }
            Objects.RemoveAll(o => o.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            Routines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Steps frames of 1/60 s for the given seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++)
            {
                Step(1f / 60f);
            }
        }

        /// <summary>
        /// Registers a scene; objects that build makes belong to the scene being loaded. Build index is the order.
        /// </summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>
        /// Loads a registered scene now and makes it active (the host's boot).
        /// </summary>
        public static void LoadFirstScene(string name) => SceneManager.SetActiveScene(new Scene(SceneManager.Load(name)));

        /// <summary>
        /// Makes an asset loadable with Resources.Load(path).
        /// </summary>
        public static void RegisterResource(string path, Object asset) => Assets[path] = asset;

        /// <summary>
        /// The root of a prefab: it and what is put under it stay out of every scene and never run; clones do.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isAsset = true, ownScene = null };

        /// <summary>
        /// Ends the game: the live scripts get OnApplicationQuit, then the host stops stepping.
        /// </summary>
        internal static void Quit()
        {
            Broadcast(Msg.OnApplicationQuit);
            QuitRequested = true;
        }

        /// <summary>
        /// Destroys every object and scene and clears scenes, resources, time and the records (for tests).
        /// </summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.transform.parentT is null)
                {
                    Kill(go);
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Routines.Clear();
            DestroyQueue.Clear();
            Pending.Clear();
            Assets.Clear();
            SceneManager.Clear();
            Time.Reset();
            fixedTime = 0;
            Suspended = 0;
            InFixed = false;
            Exceptions.Clear();
            QuitRequested = false;
            LastOpenedUrl = null;
        }

        #endregion

        #region Life cycle

        static void RunStarts()
        {
            for (int i = 0; i < Behaviours.Count; i++)
            {
                var mb = Behaviours[i];
                if (mb.isOn && !mb.started && !mb.pendingDestroy && !mb.gameObject.pendingDestroy)
                {
                    mb.started = true;
                    if (Message(mb, Msg.Start) is IEnumerator routine && mb.isOn)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        static void Broadcast(Msg msg)
        {
            for (int i = 0, n = Behaviours.Count; i < n; i++)
            {
                var mb = Behaviours[i];
                if (mb.isOn && mb.started)
                {
                    Message(mb, msg);
                }
            }
        }

        /// <summary>
        /// Brings a component's state in line with its GameObject: Awake once when first active, then
        /// OnEnable/OnDisable (and the stand-ins' engine hooks) as it becomes active-and-enabled or stops being so.
        /// </summary>
        internal static void Sync(Component c)
        {
            var mb = c as MonoBehaviour;
            bool live = c.gameObject.activeInHierarchy && !c.dying;
            if (!live && mb?.running?.Count > 0)
            {
                mb.StopAllCoroutines();
            }
            if (live && Suspended > 0)
            {
                return;
            }
            if (live && mb != null && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, Msg.Awake);
                live = c.gameObject.activeInHierarchy && !c.dying;
            }
            bool on = live && (c is not Behaviour b || b.enabled);
            if (on == c.isOn)
            {
                return;
            }
            c.isOn = on;
            if (on)
            {
                c.OnEngineEnable();
                Message(mb, Msg.OnEnable);
            }
            else
            {
                c.OnEngineDisable();
                Message(mb, Msg.OnDisable);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Sync(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        /// <summary>
        /// Wakes everything made while scripts were held back (a scene being built).
        /// </summary>
        internal static void Wake()
        {
            if (Suspended > 0)
            {
                return;
            }
            foreach (var go in Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT is null)
                {
                    SyncTree(go);
                }
            }
        }

        /// <summary>
        /// Destroys now: OnDisable, then OnDestroy, then the object (and its children) become null.
        /// </summary>
        internal static void Kill(Object o)
        {
            if (!Object.Alive(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                Disable(go);
                ForTree(go, g => Array.ForEach(g.components.ToArray(), c => Message(c as MonoBehaviour, Msg.OnDestroy)));
                go.transform.parentT?.children.Remove(go.transform);
                ForTree(go, g =>
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                });
            }
            else if (o is Transform)
            {
                Console.Error.WriteLine("Can't destroy Transform component; destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                c.dying = true;
                Sync(c);
                Message(c as MonoBehaviour, Msg.OnDestroy);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        /// <summary>
        /// The first half of destroying a GameObject: it and its children are disabled (OnDisable).
        /// </summary>
        internal static void Disable(GameObject go)
        {
            ForTree(go, g =>
            {
                g.dying = true;
                g.components.ForEach(c => c.dying = true);
            });
            SyncTree(go);
        }

        static void ForTree(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray())
            {
                ForTree(child.gameObject, action);
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Calls a life-cycle message; OnDestroy only on scripts that had their Awake.
        /// </summary>
        static object Message(MonoBehaviour mb, Msg msg)
        {
            if (mb == null || msg == Msg.OnDestroy && !mb.awoken)
            {
                return null;
            }
            return Call(mb, mb.Messages[(int)msg], null);
        }

        internal static MethodInfo[] MessagesOf(Type type)
            => Array.ConvertAll(Enum.GetNames(typeof(Msg)), name => FindMethod(type, name, null));

        /// <summary>
        /// The instance method of that name, private or inherited, taking no parameter or one that accepts arg.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, Type arg)
        {
            var key = (type, name, arg);
            if (methods.TryGetValue(key, out var found))
            {
                return found;
            }
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ps = m.GetParameters();
                    if (m.Name == name && !m.IsGenericMethod
                        && (ps.Length == 0 || arg != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg))
                        && (found == null || ps.Length == 1))
                    {
                        found = m;
                    }
                }
            }
            return methods[key] = found;
        }

        internal static object Call(object target, MethodInfo method, object arg)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, arg == null || method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        #endregion
    }
}
