/*
 * Editor helpers exposed as inspector buttons that run in edit mode. They randomize a placed
 * object's mesh, uniform scale and chosen rotation axes, or drop it onto whatever lies below.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[ExecuteInEditMode]
public class MeshRandomizer : MonoBehaviour
{
    [SerializeField] private Mesh[] meshes;
    [SerializeField] [MinMaxSlider(0, 10f)] private Vector2 scaleLimits = Vector2.one;
    [SerializeField] private bool randMesh = true;
    [SerializeField] private bool randScale = true;
    [SerializeField] private bool randRotation = true;
    [SerializeField] private Vector3Bool rotation;

    [Button]
    public void RandomizeMesh()
    {
        ChangeMesh();
    }

    [Button]
    public void RandomizeRotation()
    {
        Vector3 eulers = transform.localEulerAngles;

        // The integer Range gives whole degrees from 0 to 359. Axes left false keep their current
        // angle.
        if (rotation.x) eulers.x = Random.Range(0, 360);
        if (rotation.y) eulers.y = Random.Range(0, 360);
        if (rotation.z) eulers.z = Random.Range(0, 360);

        transform.localEulerAngles = eulers;
    }

    [Button]
    public void RandomizeScale()
    {
        // The float Range includes both ends, so the scale stays within the slider's min and max.
        float scale = Random.Range(scaleLimits.x, scaleLimits.y);

        transform.localScale = new Vector3(scale, scale, scale);
    }

    [Button]
    public void DropToTheGround()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, Vector3.down, out hit, 1000))
        {
            // The object ends up 2 units below the hit point. Nothing changes if no hit is found
            // within 1000 units.
            transform.position = hit.point + 2 * Vector3.down;
        }
    }

    private void ChangeMesh()
    {
        int randomIndex = Random.Range(0, meshes.Length);

        // Without a MeshFilter the random index is drawn but nothing changes.
        if (GetComponent<MeshFilter>())
        {
            GetComponent<MeshFilter>().mesh = meshes[randomIndex];
        }
    }

    /// <summary>
    /// Serializable so the three axis toggles show and persist in the inspector.
    /// </summary>
    [System.Serializable]
    private struct Vector3Bool
    {
        public bool x;
        public bool y;
        public bool z;
    }
}
