// Stand-in for Unity's PlayerPrefs (UnityEngine): int settings in PlayerPrefs.json under Application.persistentDataPath, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values;

        /// <summary>The values of the current data folder, read again when the folder changes.</summary>
        static Dictionary<string, int> Values
        {
            get
            {
                string p = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (p != path)
                {
                    path = p;
                    values = File.Exists(p) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(p)) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            string json = JsonSerializer.Serialize(Values);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }
    }
}
