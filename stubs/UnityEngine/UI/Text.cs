// Stand-in for Unity's Text (UnityEngine.UI): a UI label's string and tint; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
