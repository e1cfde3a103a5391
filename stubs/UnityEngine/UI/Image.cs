// Stand-in for Unity's Image (UnityEngine.UI): a UI sprite with a tint and how much of it is filled; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }
}
