/*
 * Swaps this object's mesh for the inspector-assigned one when a reported collider's rigidbody
 * speed is above the threshold.
 */
using UnityEngine;

public class CollisionReplaceMesh : MonoBehaviour, ICollisionAction
{
    [SerializeField] [Range(0, 10)] private float velosityThreshold;
    [SerializeField] private Mesh mesh;
    private MeshFilter meshFilter;

    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
    }

    public void OnCollision(Collider collider)
    {
        if (Vector3.Magnitude(collider.attachedRigidbody.velocity) > velosityThreshold)
        {
            // Assigning sharedMesh creates no per-object copy, so repeated hits just reassign the
            // same asset.
            meshFilter.sharedMesh = mesh;
        }
    }
}
