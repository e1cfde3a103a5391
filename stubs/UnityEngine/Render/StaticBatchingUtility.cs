// Stand-in for Unity's StaticBatchingUtility (UnityEngine): marks renderers as statically batched; geometry is left as it is.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        /// <summary>Marks every renderer under the given objects as part of a static batch.</summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
            foreach (GameObject go in gos)
            {
                foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
                {
                    renderer.isPartOfStaticBatch = true;
                }
            }
        }
    }
}
