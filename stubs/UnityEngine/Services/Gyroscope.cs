// Stand-in for Unity's Gyroscope (UnityEngine): at rest unless a host sets the rate.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }

        /// <summary>Radians per second around each axis.</summary>
        public Vector3 rotationRateUnbiased { get; set; }
    }
}
