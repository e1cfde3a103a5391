// Stand-in for Unity's Time (UnityEngine): simulated frame time, scaled and unscaled.
namespace UnityEngine
{
    /// <summary>
    /// Time of the simulated frames that the Engine steps.
    /// </summary>
    public static class Time
    {
        internal static double now;
        internal static float scaledDelta;

        /// <summary>
        /// Scaled seconds of this frame; fixedDeltaTime inside FixedUpdate.
        /// </summary>
        public static float deltaTime => EngineHost.InFixed ? fixedDeltaTime : scaledDelta;

        public static float unscaledDeltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float time => (float)now;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = 0;
            scaledDelta = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
