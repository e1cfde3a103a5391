// Stand-in for Unity's Renderer and MeshRenderer (UnityEngine): enabled, material and world bounds; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        /// <summary>Set by StaticBatchingUtility.Combine.</summary>
        [field: NonSerialized]
        public bool isPartOfStaticBatch { get; internal set; }

        /// <summary>
        /// The world-space box around the MeshFilter's mesh bounds moved through the transform;
        /// an empty box at the position when there is no mesh.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = filter.sharedMesh.bounds;
                Matrix4x4 matrix = transform.localToWorldMatrix;
                Vector3[] corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    Vector3 sign = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
                    corners[i] = matrix.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, sign));
                }
                return Mesh.Enclose(corners);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
