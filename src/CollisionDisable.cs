/*
 * Deactivates its own game object when a reported collider's rigidbody moves faster than the
 * inspector threshold.
 */
using UnityEngine;

public class CollisionDisable : MonoBehaviour, ICollisionAction
{
    [SerializeField] [Range(0, 10)] private float velosityThreshold;

    private MeshRenderer meshRenderer;


    void Start()
    {
        
    }

    public void OnCollision(Collider collider)
    {
        if (Vector3.Magnitude(collider.attachedRigidbody.velocity) > velosityThreshold)
        {
            gameObject.SetActive(false);
        }
    }
}
