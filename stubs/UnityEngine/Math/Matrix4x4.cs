// Stand-in for Unity's Matrix4x4 (UnityEngine): affine transforms (column vectors, as Unity), kept in a System.Numerics matrix (row vectors, so transposed).
using System;
using N = System.Numerics;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        N.Matrix4x4 m;

        Matrix4x4(N.Matrix4x4 m)
        {
            this.m = m;
        }

        public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);

        /// <summary>Scales, then rotates, then translates.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4(
            N.Matrix4x4.CreateScale(s.x, s.y, s.z)
            * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
            * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));

        public Vector3 MultiplyPoint3x4(Vector3 p) => Of(N.Vector3.Transform(new N.Vector3(p.x, p.y, p.z), m));
        public Vector3 MultiplyVector(Vector3 v) => Of(N.Vector3.TransformNormal(new N.Vector3(v.x, v.y, v.z), m));

        /// <summary>Applies b first, then a.</summary>
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.m * a.m);

        static Vector3 Of(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }
}
