/*
 * When UseWindResist is set, replaces the rigidbody's built-in drag with quadratic drag computed
 * separately for each local axis.
 */
using UnityEngine;

public class WindageResistance : MonoBehaviour
{
    [Tooltip("X - resistance at the sides of vehicle\n" +
             "Y - resistance at the roof of vehicle\n" +
             "Z - resistance at the front of vehicle")]
    public Vector3 DragMultiplier = new Vector3(0, 0, 0.5f);
    public bool UseWindResist = true;

    Rigidbody rb;

    void Start()
    {
        if (UseWindResist)
        {
            rb = GetComponent<Rigidbody>();
            rb.drag = 0;
        }
    }

    void FixedUpdate()
    {

        if (UseWindResist)
        {
            Vector3 relativeVelocity = transform.InverseTransformDirection(rb.velocity);
            UpdateDrag(relativeVelocity);
        }
    }

    void UpdateDrag(Vector3 relativeVelocity)
    {

        // Each local component is -v*|v|, which opposes motion and grows with speed squared; local
        // z speed 10 with DragMultiplier.z 0.5 gives -50, which is then scaled by mass and
        // deltaTime before AddForce.
        Vector3 tmp = new Vector3(-relativeVelocity.x * Mathf.Abs(relativeVelocity.x), -relativeVelocity.y * Mathf.Abs(relativeVelocity.y), -relativeVelocity.z * Mathf.Abs(relativeVelocity.z));
        Vector3 localDrag = Vector3.Scale(DragMultiplier, tmp);

        rb.AddForce(transform.TransformDirection(localDrag) * rb.mass * Time.deltaTime);
    }
}
