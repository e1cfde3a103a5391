// Stand-in for Unity's Shader (UnityEngine): a named asset, and the global shader values kept to be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();
        private static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        /// <summary>A shader of that name; there is no shader code to look up.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static void SetGlobalColor(string name, Color value)
        {
            globalColors[name] = value;
        }

        public static Color GetGlobalColor(string name)
        {
            return globalColors.TryGetValue(name, out Color value) ? value : new Color();
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            return globalFloats.TryGetValue(name, out float value) ? value : 0f;
        }
    }
}
