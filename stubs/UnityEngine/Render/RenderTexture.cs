// Stand-in for Unity's RenderTexture (UnityEngine): a camera's target texture, held by reference only.
namespace UnityEngine
{
    public class RenderTexture : Object
    {
    }
}
