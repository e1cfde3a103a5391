/*
 * Merges child meshes into one mesh on this object. At Start, CombineMesh gathers each active
 * child mesh that uses this renderer's material and bakes them into a single world-space mesh. It
 * then deactivates the sources and static-batches the result. ShowMeshes and HideMeshes switch
 * between the merged mesh and the static source objects. AutoWeld is a standalone utility that
 * merges near-coincident vertices of a mesh using a grid of buckets.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshOptimizer : MonoBehaviour
{
    private MeshFilter meshFilter;
   private MeshRenderer meshRenderer;

    private void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        CombineMesh(0);
    }

    private void CombineMesh(float delay)
    {
        // The search includes this object's own filter. If it already holds a mesh with the same
        // material, that mesh is merged and this object is deactivated along with the sources.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        List<CombineInstance> combiners = new List<CombineInstance>();

        Material mat = GetComponent<MeshRenderer>().sharedMaterial;
        List<GameObject> merged = new List<GameObject>();

        for (int i = 0; i < meshFilters.Length; i++)
        {
            // Comparison uses the shared material reference, so a child with an identical-looking
            // but separate material is left out.
            if (mat == meshFilters[i].GetComponent<MeshRenderer>().sharedMaterial && meshFilters[i].sharedMesh != null
                && meshFilters[i].gameObject.activeInHierarchy)
            {
                CombineInstance combiner = new CombineInstance();
                combiner.mesh = meshFilters[i].sharedMesh;
                // World matrices put the merged vertices in world space, which is why this
                // transform is reset afterwards.
                combiner.transform = meshFilters[i].transform.localToWorldMatrix;
                combiners.Add(combiner);

                merged.Add(meshFilters[i].gameObject);
            }
        }
        // Deactivated only after the search, so a merged parent does not hide its children from it.
        foreach (GameObject go in merged)
            go.SetActive(false);

        meshFilter.sharedMesh = new Mesh();
        // mergeSubMeshes true yields a single submesh for the single material, and useMatrices
        // true applies each source transform.
        meshFilter.sharedMesh.CombineMeshes(combiners.ToArray(), true, true);
        meshRenderer.enabled = true;
        // Zero position, zero rotation and unit scale let the world-space vertices render where
        // the sources were.
        transform.position = new Vector3();
        transform.eulerAngles = new Vector3();
        transform.localScale = Vector3.one;
        // Static batching this object means its transform should no longer move.
        StaticBatchingUtility.Combine(new GameObject[1] { this.gameObject },this.gameObject);
        // Reactivates this object in case the search deactivated it together with the sources.
        this.gameObject.SetActive(true);
    }

    public void ShowMeshes()
    {
        // Inactive ones too: CombineMesh deactivated the sources it merged.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>(true);

        Material mat = GetComponent<MeshRenderer>().sharedMaterial;

        for (int i = 0; i < meshFilters.Length; i++)
        {
            // Only sources flagged static are restored, so non-static sources merged by
            // CombineMesh stay inactive.
            if (meshFilters[i].gameObject.isStatic &&
                mat == meshFilters[i].GetComponent<MeshRenderer>().sharedMaterial && meshFilters[i].sharedMesh != null)
            {
                meshFilters[i].gameObject.SetActive(true);
                meshFilters[i].gameObject.GetComponent<MeshRenderer>().enabled = true;
            }
        }

        // Hiding the merged renderer avoids drawing both the sources and the combined copy.
        GetComponent<MeshRenderer>().enabled = false;
    }

    public void HideMeshes()
    {
        // Unlike ShowMeshes, this searches only active children and disables renderers instead of
        // deactivating objects. Sources that CombineMesh deactivated are therefore not touched
        // here.
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

        Material mat = GetComponent<MeshRenderer>().sharedMaterial;

        for (int i = 0; i < meshFilters.Length; i++)
        {
            if (meshFilters[i].gameObject.isStatic &&
                mat == meshFilters[i].GetComponent<MeshRenderer>().sharedMaterial && meshFilters[i].sharedMesh != null)
            {
                meshFilters[i].gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        GetComponent<MeshRenderer>().enabled = true;
    }

    /// <summary>
    /// Replaces the mesh's vertices with welded ones in place and returns the same mesh. threshold
    /// is compared with squared distance, so 0.0001 welds points within 0.01. Mesh.Clear drops UVs
    /// and other attributes, leaving only positions and triangles.
    /// </summary>
    public static Mesh AutoWeld(Mesh mesh, float threshold, float bucketStep)
    {
        Vector3[] oldVertices = mesh.vertices;
        Vector3[] newVertices = new Vector3[oldVertices.Length];
        int[] old2new = new int[oldVertices.Length];
        int newSize = 0;

        // Find AABB
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        // Starting min at MaxValue and max at MinValue lets the first vertex set both bounds.
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for (int i = 0; i < oldVertices.Length; i++)
        {
            if (oldVertices[i].x < min.x) min.x = oldVertices[i].x;
            if (oldVertices[i].y < min.y) min.y = oldVertices[i].y;
            if (oldVertices[i].z < min.z) min.z = oldVertices[i].z;
            if (oldVertices[i].x > max.x) max.x = oldVertices[i].x;
            if (oldVertices[i].y > max.y) max.y = oldVertices[i].y;
            if (oldVertices[i].z > max.z) max.z = oldVertices[i].z;
        }

        // Make cubic buckets, each with dimensions "bucketStep"
        int bucketSizeX = Mathf.FloorToInt((max.x - min.x) / bucketStep) + 1;
        int bucketSizeY = Mathf.FloorToInt((max.y - min.y) / bucketStep) + 1;
        int bucketSizeZ = Mathf.FloorToInt((max.z - min.z) / bucketStep) + 1;
        // Each axis gets floor(span/step)+1 buckets. For example, a span of 2.5 with step 1 gives
        // 3, so the farthest vertex at offset 2.5 falls in index 2.
        List<int>[,,] buckets = new List<int>[bucketSizeX, bucketSizeY, bucketSizeZ];

        // Make new vertices
        for (int i = 0; i < oldVertices.Length; i++)
        {
            // Determine which bucket it is in
            int xbucket = Mathf.FloorToInt((oldVertices[i].x - min.x) / bucketStep);
            int ybucket = Mathf.FloorToInt((oldVertices[i].y - min.y) / bucketStep);
            int zbucket = Mathf.FloorToInt((oldVertices[i].z - min.z) / bucketStep);

            // Check to see if it's already been added
            if (buckets[xbucket, ybucket, zbucket] == null)
                buckets[xbucket, ybucket, zbucket] = new List<int>(); // Make buckets lazily

            bool alreadyAdded = false;
            // Only the vertex's own bucket is searched, so two close vertices on opposite sides of
            // a bucket boundary stay separate.
            for (int j = 0; j < buckets[xbucket, ybucket, zbucket].Count; j++)
            {
                Vector3 to = newVertices[buckets[xbucket, ybucket, zbucket][j]] - oldVertices[i];
                // The first kept vertex within the threshold wins, and the old index maps to it.
                if (Vector3.SqrMagnitude(to) < threshold)
                {
                    old2new[i] = buckets[xbucket, ybucket, zbucket][j];
                    alreadyAdded = true;
                    break;
                }
            }

            if (alreadyAdded) continue; // Skip to next old vertex if this one is already there

            // Add new vertex
            newVertices[newSize] = oldVertices[i];
            // Buckets store indices into newVertices, so later vertices compare against kept
            // positions only.
            buckets[xbucket, ybucket, zbucket].Add(newSize);
            old2new[i] = newSize;
            newSize++;
        }

        // Make new triangles
        int[] oldTris = mesh.triangles;
        // Triangle count and order are kept. Only the indices are remapped through old2new.
        int[] newTris = new int[oldTris.Length];
        for (int i = 0; i < oldTris.Length; i++)
        {
            newTris[i] = old2new[oldTris[i]];
        }

        // Trims the working array to the number of vertices actually kept.
        Vector3[] finalVertices = new Vector3[newSize];
        for (int i = 0; i < newSize; i++)
            finalVertices[i] = newVertices[i];

        mesh.Clear();
        mesh.vertices = finalVertices;
        mesh.triangles = newTris;

        NormalSolver.RecalculateNormals(mesh, 30);


        return mesh;
    }
}
