// Stand-in for Unity's Random (UnityEngine): seedable random numbers backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)(rng.Next(0, 1 << 24) / (double)((1 << 24) - 1));

        /// <summary>An int in min..max-1; min when max is not above min.</summary>
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
    }
}
