using UnityEngine;

/// <summary>
/// Debug helper that logs and draws this transform's facing.
/// </summary>
public class DirectionGizmo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Logs 1 when facing world forward, 0 when perpendicular, -1 when facing backward.
        Debug.Log(Vector3.Dot(transform.forward, Vector3.forward));            
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color32(255, 180, 20, 170);
        // The line runs from one to two units ahead, so it doesn't cover the object's pivot.
        Gizmos.DrawLine(transform.position + transform.forward, transform.position + transform.forward * 2);
    }
}
