// Stand-in for Unity's GUI (UnityEngine): the immediate-mode GUI's draw order; nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static int depth { get; set; }
    }
}
