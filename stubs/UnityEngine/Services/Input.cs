// Stand-in for Unity's Input (UnityEngine): axes, keys and gyro that a host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<KeyCode, int> downSince = new Dictionary<KeyCode, int>();

        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>Sets an axis, e.g. "Vertical" to 1; it holds until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Presses or releases a key between frames; the next frame sees it go down.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                downSince.Remove(key);
            }
            else if (!downSince.ContainsKey(key))
            {
                downSince[key] = Time.frameCount + 1;
            }
        }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKey(KeyCode key) => downSince.ContainsKey(key);

        /// <summary>True only in the frame in which the key went down.</summary>
        public static bool GetKeyDown(KeyCode key) => downSince.TryGetValue(key, out int f) && f == Time.frameCount;
    }

    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274,
    }
}
