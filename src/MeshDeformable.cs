/*
 * Base for meshes that deform on contact. On Awake it takes the filter's mesh instance and copies
 * its vertices as rest and working positions. It also allocates per-vertex velocities and selects
 * the vertices lying inside the box collider's x–z footprint. Subclasses apply forces through
 * AddDeformingForce and move only those selected vertices.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public abstract class MeshDeformable : MonoBehaviour
{
    [HideInInspector][SerializeField] protected Mesh deformingMesh;
    [HideInInspector][SerializeField] protected Vector3[] originalVertices;
    [HideInInspector][SerializeField] protected Vector3[] displacedVertices;
    [SerializeField][HideInInspector] protected Vector3[] vertexVelocities;
    [SerializeField] protected List<int> verticesToDisplace;
    
    [SerializeField] protected MeshFilter meshFilter;
    [SerializeField] protected BoxCollider collider;

    [SerializeField] protected float springForce = 20f;
    [SerializeField] protected float damping = 5f;

    protected float uniformScale = 1f;
    public float density;

    public abstract void AddDeformingForce(Vector3 point, float force);

    private void Awake()
    {
        // meshFilter.mesh gives this object its own mesh instance, so later vertex writes leave
        // the shared asset unchanged.
        deformingMesh = meshFilter.mesh;
        originalVertices = deformingMesh.vertices;
        displacedVertices = deformingMesh.vertices;
        vertexVelocities = new Vector3[originalVertices.Length];
        VerticesToDisplace();
    }

    protected void VerticesToDisplace()
    {
        verticesToDisplace = new List<int>();
        // Each vector holds the collider's upper bound, then its lower bound, on one axis. For
        // example, center x 0 with size 4 gives (2, -2).
        Vector2 xVec = new Vector2(collider.center.x + (collider.size.x / 2), collider.center.x - (collider.size.x / 2));
        Vector2 zVec = new Vector2(collider.center.z + (collider.size.z / 2), collider.center.z - (collider.size.z / 2));

        for (int i = 0; i < displacedVertices.Length; i++)
        {
            // The bounds are strict and y is ignored, so a vertex exactly on the box edge is
            // excluded. Collider center and size are compared directly with mesh-space vertex
            // positions.
            if (displacedVertices[i].x > xVec[1] && displacedVertices[i].x < xVec[0] &&
                displacedVertices[i].z > zVec[1] && displacedVertices[i].z < zVec[0])
            {
                verticesToDisplace.Add(i);
            }
        }
    }

    private void UpdateVertex(int i)
    {
    }
}
