// Stand-in for Unity's Graphic (UnityEngine.UI): the base of UI visuals, with a tint colour and whether taps land on it.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;
    }
}
