/*
 * Keeps this object at a fixed position offset from a target, with no rotation.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform target;
    private Vector3 offset;
    private Rigidbody rb;

    void Awake()
    {
        rb = target.GetComponent<Rigidbody>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The offset is measured once, at Start, from where both objects are placed in the scene.
        offset = transform.position - target.position;
    }

    void FixedUpdate()
    {
        // Runs in FixedUpdate, in step with physics rather than with each rendered frame.
        transform.position = target.position + offset;
    }
}
