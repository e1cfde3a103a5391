// Stand-in for Unity's MeshFilter (UnityEngine): the mesh a renderer draws, shared or as an own copy.
using System;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        /// <summary>The copy this filter made for itself, so reading mesh copies only once.</summary>
        [NonSerialized] private Mesh m_Instance;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>
        /// On first read, a copy of the shared mesh (or a new empty one) that becomes the shared
        /// mesh, so changing it leaves the asset alone, as in Unity.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Instance = new Mesh();
                    m_Mesh = m_Instance;
                }
                else if (m_Mesh != m_Instance)
                {
                    m_Instance = m_Mesh.Copy();
                    m_Mesh = m_Instance;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
