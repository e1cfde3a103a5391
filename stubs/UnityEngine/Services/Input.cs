// Stand-in for Unity's Input (UnityEngine): keys and gyro that a host sets; the axes stay at rest (no joystick here).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> downSince = new Dictionary<KeyCode, int>();

        public static Gyroscope gyro { get; } = new Gyroscope();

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

        public static float GetAxis(string axisName) => 0;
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
