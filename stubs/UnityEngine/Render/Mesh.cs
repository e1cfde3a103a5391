// Stand-in for Unity's Mesh (UnityEngine): vertices, normals, triangles, bounds, and combining meshes.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Geometry held as plain arrays. The array properties hand out and take copies, as Unity's do,
    /// and setting vertices or triangles recomputes the bounds.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private int[] m_Triangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                m_Triangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        /// <summary>Local-space box around the vertices.</summary>
        public Bounds bounds { get; set; }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Triangles = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            bounds = Enclose(m_Vertices);
        }

        /// <summary>
        /// Replaces this mesh with the given meshes appended one after another: vertices and normals
        /// moved by each instance's matrix (when useMatrices), triangle indices offset to match.
        /// All parts form one submesh, whatever mergeSubMeshes says.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<int> triangles = new List<int>();
            foreach (CombineInstance part in combine)
            {
                if (part.mesh == null)
                {
                    continue;
                }
                Matrix4x4 matrix = useMatrices ? part.transform : Matrix4x4.identity;
                int offset = vertices.Count;
                foreach (Vector3 vertex in part.mesh.m_Vertices)
                {
                    vertices.Add(matrix.MultiplyPoint3x4(vertex));
                }
                foreach (Vector3 normal in part.mesh.m_Normals)
                {
                    normals.Add(matrix.MultiplyVector(normal).normalized);
                }
                foreach (int index in part.mesh.m_Triangles)
                {
                    triangles.Add(index + offset);
                }
            }
            m_Vertices = vertices.ToArray();
            // Normals are kept only when every part had them.
            m_Normals = normals.Count == vertices.Count ? normals.ToArray() : new Vector3[0];
            m_Triangles = triangles.ToArray();
            RecalculateBounds();
        }

        /// <summary>The copy that MeshFilter.mesh makes, named as Unity names it.</summary>
        internal Mesh Copy()
        {
            // Sharing the arrays is safe: they are only ever replaced, never written into.
            return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Triangles = m_Triangles, bounds = bounds };
        }

        /// <summary>The smallest axis-aligned box holding the points; empty at the origin for none.</summary>
        internal static Bounds Enclose(IList<Vector3> points)
        {
            if (points.Count == 0)
            {
                return new Bounds();
            }
            Bounds box = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 point in points)
            {
                box.Encapsulate(point);
            }
            return box;
        }
    }
}
