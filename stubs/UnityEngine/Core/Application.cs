// Stand-in for Unity's Application (UnityEngine): data path, frame rate, OpenURL recorded for the host, Quit sends OnApplicationQuit and ends the host loop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// GAME_DATA_DIR if set, else GameData in the working directory; created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static void OpenURL(string url) => EngineHost.LastOpenedUrl = url;

        public static void Quit() => EngineHost.Quit();
    }
}
