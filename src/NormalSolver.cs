using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recalculates mesh normals smoothed only across faces that meet within a given angle, so
/// sharper edges stay hard.
/// </summary>
public static class NormalSolver
{
    /// <summary>
    /// Gives each triangle corner the area-weighted mean normal of the faces at its position that
    /// lie within angle degrees of its own face. A vertex whose corners get different normals is
    /// split into one vertex per normal.
    /// </summary>
    public static void RecalculateNormals(Mesh mesh, float angle)
    {
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        float minCos = Mathf.Cos(angle * Mathf.Deg2Rad);

        // A face normal's length is twice the face's area, which weights the sums.
        var faceNormals = new Vector3[triangles.Length / 3];
        var facesAtPosition = new Dictionary<Vector3, List<int>>();
        for (int f = 0; f < faceNormals.Length; f++)
        {
            Vector3 a = vertices[triangles[f * 3]];
            faceNormals[f] = Vector3.Cross(vertices[triangles[f * 3 + 1]] - a, vertices[triangles[f * 3 + 2]] - a);
            for (int k = 0; k < 3; k++)
            {
                Vector3 position = vertices[triangles[f * 3 + k]];
                if (!facesAtPosition.TryGetValue(position, out List<int> faces))
                {
                    faces = new List<int>();
                    facesAtPosition[position] = faces;
                }
                if (!faces.Contains(f))
                {
                    faces.Add(f);
                }
            }
        }

        var newVertices = new List<Vector3>(vertices);
        var normals = new List<Vector3>(new Vector3[vertices.Length]);
        var used = new bool[vertices.Length];
        var cornerIndex = new Dictionary<(int, Vector3), int>();
        var newTriangles = new int[triangles.Length];
        for (int i = 0; i < triangles.Length; i++)
        {
            int v = triangles[i];
            Vector3 own = faceNormals[i / 3].normalized;
            Vector3 sum = Vector3.zero;
            foreach (int f in facesAtPosition[vertices[v]])
            {
                if (Vector3.Dot(own, faceNormals[f].normalized) >= minCos)
                {
                    sum += faceNormals[f];
                }
            }
            Vector3 normal = sum.normalized;

            if (!cornerIndex.TryGetValue((v, normal), out int index))
            {
                if (used[v])
                {
                    index = newVertices.Count;
                    newVertices.Add(vertices[v]);
                    normals.Add(normal);
                }
                else
                {
                    index = v;
                    used[v] = true;
                    normals[v] = normal;
                }
                cornerIndex[(v, normal)] = index;
            }
            newTriangles[i] = index;
        }

        mesh.vertices = newVertices.ToArray();
        mesh.triangles = newTriangles;
        mesh.normals = normals.ToArray();
    }
}
