// Stand-in for Unity's Screen (UnityEngine): a 1920x1080 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
