/*
 * Deforms the meshes this object's trigger touches. On every trigger enter and stay from a
 * collider on ScanLayer, it fetches that collider's MeshDeformable and slows the rigidbody in
 * proportion to the deformable's density. It then pushes the mesh at the nearest bounds point,
 * shifted back along the velocity.
 */
using UnityEngine;

public class MeshDeformer : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    private MeshDeformable meshDeformable;
    public LayerMask ScanLayer;
    public float force = 10f;
    public float forceOffset = .1f;

    private Collider prevCollider;

    private void Awake()
    {
    }

    private void OnTriggerEnter(Collider collider)
    {
        OnCollision(collider);
    }
    private void OnTriggerStay(Collider collider)
    {
        OnCollision(collider);
    }

    private void OnCollision(Collider collider)
    {
        // A collider on layer 4 passes only if bit value 16 is set in the mask.
        if ((1 << collider.gameObject.layer & ScanLayer.value) == 0) return;

        if (prevCollider != collider)
        {
            meshDeformable = collider.GetComponent<MeshDeformable>();
        }
        if (meshDeformable)
        {
            AddForcesFromLiquid(meshDeformable);

            Vector3 closestPoint = collider.ClosestPointOnBounds(transform.position);
            // Shifting against the velocity places the push behind the motion. For example,
            // velocity (0,0,5) with offset 0.1 moves the point 0.5 back on z.
            closestPoint -= (rb.velocity * forceOffset);

            meshDeformable.AddDeformingForce(closestPoint, force);
        }
    }

    private void AddForcesFromLiquid(MeshDeformable meshDeformable)
    {
        if(rb) rb.AddForce(-rb.velocity * meshDeformable.density);
    }
}
