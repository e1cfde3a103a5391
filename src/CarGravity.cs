/*
 * When UseGravity is on, turns off the rigidbody's built-in gravity and each physics step adds
 * Gravity times mass along Y.
 */
using UnityEngine;

public class CarGravity : MonoBehaviour
{
    public bool UseGravity = false;
    public float Gravity = -9.8f;

    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (UseGravity)
        {
            rb.useGravity = false;
        }
    }

    void FixedUpdate()
    {
        if (UseGravity)
        {
            rb.AddForce(new Vector3(0, Gravity * rb.mass, 0));
        }
    }
}
