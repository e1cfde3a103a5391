// Stand-in for Unity's SceneManager, Scene and LoadSceneMode (UnityEngine.SceneManagement): scenes the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal bool loaded;
    }

    /// <summary>
    /// A loaded (or once loaded) scene.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;

        public int buildIndex => data?.buildIndex ?? -1;
    }

    /// <summary>
    /// Loads and unloads the scenes registered with EngineHost.RegisterScene; loads happen in the next frame.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active, building;

        /// <summary>
        /// The scene new objects go to: the one being built, else the active one.
        /// </summary>
        internal static SceneData Target => building ?? active;

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.data))
            {
                throw new ArgumentException($"SceneManager.SetActiveScene failed; scene '{scene.name}' is not loaded");
            }
            active = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (registered.FindIndex(r => r.name == sceneName) < 0)
            {
                Console.Error.WriteLine($"Scene '{sceneName}' couldn't be loaded because it has not been registered");
                return null;
            }
            var op = new AsyncOperation();
            EngineHost.Pending.Add((op, () =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var scene in loaded.ToArray())
                    {
                        Unload(scene);
                    }
                }
                var loadedScene = Load(sceneName);
                if (mode == LoadSceneMode.Single)
                {
                    active = loadedScene;
                }
            }));
            return op;
        }

        /// <summary>
        /// This stub unloads even the last loaded scene, which leaves no active scene; Unity
        /// refuses to unload the last loaded scene and returns null.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            var scene = loaded.Find(s => s.buildIndex == sceneBuildIndex);
            if (scene == null)
            {
                Console.Error.WriteLine("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            EngineHost.Pending.Add((op, () => Unload(scene)));
            return op;
        }

        internal static void Register(string name, Action build)
        {
            int index = registered.FindIndex(r => r.name == name);
            if (index < 0)
            {
                registered.Add((name, build));
            }
            else
            {
                registered[index] = (name, build);
            }
        }

        /// <summary>
        /// Runs the scene's builder now; its objects wake when it returns.
        /// </summary>
        internal static SceneData Load(string name)
        {
            int index = registered.FindIndex(r => r.name == name);
            if (index < 0)
            {
                throw new ArgumentException($"Scene '{name}' is not registered");
            }
            // Here buildIndex is the scene's position in registration order; Unity's comes from
            // the build settings.
            var scene = new SceneData { name = name, buildIndex = index, loaded = true };
            loaded.Add(scene);
            active ??= scene;
            var outer = building;
            building = scene;
            EngineHost.Suspended++;
            try
            {
                registered[index].build();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
            finally
            {
                building = outer;
                EngineHost.Suspended--;
            }
            EngineHost.Wake();
            return scene;
        }

        /// <summary>
        /// Destroys the scene's objects; another loaded scene becomes active if it was.
        /// </summary>
        internal static void Unload(SceneData scene)
        {
            if (!loaded.Remove(scene))
            {
                return;
            }
            var roots = EngineHost.Objects.Where(go => go.transform.parentT is null && go.ownScene == scene).ToArray();
            // As Unity unloads a scene: every object is disabled first, then all are destroyed.
            Array.ForEach(roots, EngineHost.Disable);
            Array.ForEach(roots, EngineHost.Kill);
            scene.loaded = false;
            if (active == scene)
            {
                active = loaded.Count > 0 ? loaded[0] : null;
            }
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
            active = building = null;
        }
    }
}
