/*
 * Simulates a damped spring surface. AddDeformingForce gives each selected vertex velocity away
 * from the contact point. Every FixedUpdate pulls vertices back toward their rest positions, damps
 * their velocity and uploads the result to the mesh.
 */
using UnityEngine;

public class MeshDeformableWater : MeshDeformable
{
    private void FixedUpdate()
    {
        // Only the x component is read as the uniform scale. It sizes local offsets in world units
        // for the spring and converts them back for the displacement.
        uniformScale = transform.localScale.x;   

        for (int i = 0; i < verticesToDisplace.Count; i++)
        {
            UpdateVertex(verticesToDisplace[i]);
        }

        if (deformingMesh)
            deformingMesh.vertices = displacedVertices;
        
    }

    private void UpdateVertex(int i)
    {
        var iVertexVelocity = vertexVelocities[i];
        var iDisplacedVertex = displacedVertices[i] - originalVertices[i];
        iDisplacedVertex *= uniformScale;
        iVertexVelocity -= iDisplacedVertex * springForce * Time.deltaTime;
        // Damping 5 at a 0.02 s step keeps 90% of the velocity each step.
        iVertexVelocity *= 1f - damping * Time.deltaTime;
        vertexVelocities[i] = iVertexVelocity;
        displacedVertices[i] += iVertexVelocity * (Time.deltaTime / uniformScale);
    }

    public override void AddDeformingForce(Vector3 point, float force)
    {
        point = transform.InverseTransformPoint(point);
        for (int i = 0; i < verticesToDisplace.Count; i++)
        {
            AddForceToVertex(verticesToDisplace[i], point, force);
        }
    }

    private void AddForceToVertex(int i, Vector3 point, float force)
    {
        var pointToVertex = displacedVertices[i] - point;
        pointToVertex *= uniformScale;
        // The force falls off as 1/(1+d²). For example, force 10 at distance 2 gives 2 per second,
        // applied along the direction from the point to the vertex.
        var attenuatedForce = force / (1 + pointToVertex.sqrMagnitude);
        var velocity = attenuatedForce * Time.deltaTime;
        vertexVelocities[i] += pointToVertex.normalized * velocity;
    }
}
