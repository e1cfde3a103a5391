// Stand-in for Unity's Bounds (UnityEngine): an axis-aligned box by center and extents.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size => extents * 2;

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>Grows the box to hold point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 a = min, b = max;
            Vector3 lo = new Vector3(MathF.Min(a.x, point.x), MathF.Min(a.y, point.y), MathF.Min(a.z, point.z));
            Vector3 hi = new Vector3(MathF.Max(b.x, point.x), MathF.Max(b.y, point.y), MathF.Max(b.z, point.z));
            extents = (hi - lo) * 0.5f;
            center = lo + extents;
        }
    }
}
