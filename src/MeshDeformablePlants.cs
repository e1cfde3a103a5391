/*
 * Presses plant vertices downward near a contact point with a push that falls off with squared
 * distance. The bent shape is written straight to the mesh.
 */
using UnityEngine;

public class MeshDeformablePlants : MeshDeformable
{
    public float forceDiv = 2;
    
    private void UpdateVertex(int i)
    {
        var iVertexVelocity = vertexVelocities[i];
        var iDisplacedVertex = displacedVertices[i] - originalVertices[i];
        iDisplacedVertex *= uniformScale;
        iVertexVelocity *= 1f - damping * Time.deltaTime;
        vertexVelocities[i] = iVertexVelocity;
        displacedVertices[i] += iVertexVelocity * (Time.deltaTime / uniformScale);
    }

    public override void AddDeformingForce(Vector3 point, float force)
    {
        // Vertices are stored in local space, so the world contact point is converted first.
        point = transform.InverseTransformPoint(point);
        for (int i = 0; i < verticesToDisplace.Count; i++)
        {
            var pointToVertex = displacedVertices[verticesToDisplace[i]] - point;
            pointToVertex *= uniformScale;
            // With force 10, springForce 20 and forceDiv 2, distance 1 gives 498, which is clamped
            // to 100, while distance 10 gives 3. The result is then scaled by frame time.
            var attenuatedForce = Mathf.Clamp((5 * force) * (springForce / (forceDiv * pointToVertex.sqrMagnitude)) - forceDiv, 0, 100) * Time.deltaTime;
            displacedVertices[verticesToDisplace[i]] -= Vector3.up * attenuatedForce;
        }
        if (deformingMesh)
            deformingMesh.vertices = displacedVertices;
    }

    private void AddForceToVertex(int i, Vector3 point, float force)
    {
    }
}
