// Stand-in for Unity's Sprite (UnityEngine): an image asset, held by reference only.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
