/*
 * Calculate sets two points from the renderer's bounds, and gizmos draw an orange sphere at each.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Ruler : MonoBehaviour
{
    public int Scale = 50;
    public Vector3 A;
    public Vector3 B;

    public void Calculate()
    {

        Renderer rend = transform.GetComponent<Renderer>();
        A = rend.bounds.min;
        B = rend.bounds.max;
        // Both points sit 20 above the top of the bounds and B's X is mirrored through 0; bounds
        // max (10,5,3) gives B (-10,25,3).
        B.y += 20;
        A.y = B.y;

        B.x = B.x * -1;
        Debug.Log(A + " " + B);


    }
    void OnDrawGizmos()
    {

        // Orange, given in bytes as Color32 takes them; Color takes 0..1.
        Gizmos.color = new Color32(255, 180, 20, 255);
        Gizmos.DrawSphere(A, 1.0f);

        Gizmos.color = new Color32(255, 180, 20, 255);
        Gizmos.DrawSphere(B, 1.0f);


    }

}
