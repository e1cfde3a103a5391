// Stand-in for Unity's Image (UnityEngine.UI): a UI sprite with a tint; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
