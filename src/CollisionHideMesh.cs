/*
 * Hides the object by turning off its mesh renderer, leaving the object active, when a reported
 * collider's rigidbody exceeds the speed threshold.
 */
using UnityEngine;

public class CollisionHideMesh : MonoBehaviour, ICollisionAction
{
    [SerializeField] [Range(0, 10)] private float velosityThreshold;

    private MeshRenderer meshRenderer;


    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void OnCollision(Collider collider)
    {
        if (Vector3.Magnitude(collider.attachedRigidbody.velocity) > velosityThreshold)
        {
            meshRenderer.enabled = false;
        }
    }
}
