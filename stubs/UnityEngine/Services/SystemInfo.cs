// Stand-in for Unity's SystemInfo (UnityEngine): the device has a gyroscope.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsGyroscope => true;
    }
}
