/*
 * Draws an editor gizmo at a module connection point: a blue forward line, a red line across the
 * right axis, a green up line, each half a unit long, and a yellow sphere at the center.
 */
using UnityEngine;

public class ModuleConnector : MonoBehaviour
{
    public int ModuleNumber;
    public bool debug;

    private void OnDrawGizmos()
    {
        float l = 0.5f;
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * l);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position - transform.right * l);
        Gizmos.DrawLine(transform.position, transform.position + transform.right * l);
        Gizmos.color = Color.green;
        // Uses world up, not transform.up, so this line stays vertical when the connector is
        // tilted.
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up * l);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
