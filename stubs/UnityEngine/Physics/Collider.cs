// Stand-in for Unity's Collider, BoxCollider and SphereCollider (UnityEngine): world shape, bounds, ray and overlap tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A touching point; the normal points the way the first collider must move to get out.</summary>
    internal struct Contact
    {
        public Vector3 Point, Normal;
        public float Depth;
    }

    public abstract class Collider : Component
    {
        [NonSerialized] internal static readonly List<Collider> All = new List<Collider>();
        [NonSerialized] private static int lastId;

        public bool isTrigger;
        private bool on = true;

        [NonSerialized] internal int Id;
        [NonSerialized] internal Rigidbody Body;
        /// <summary>World shape from the last UpdateShape: centre, unit axes, half extents (sphere: radius in Half[0]).</summary>
        [NonSerialized] internal Vector3 Center;
        [NonSerialized] internal Vector3[] Axis;
        [NonSerialized] internal float[] Half;
        [NonSerialized] internal Vector3 Min, Max;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (value && attachedRigidbody != null) attachedRigidbody.WakeUp();
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            UpdateShape();
            return new Vector3(Mathf.Clamp(position.x, Min.x, Max.x), Mathf.Clamp(position.y, Min.y, Max.y), Mathf.Clamp(position.z, Min.z, Max.z));
        }

        internal override void OnEngineEnable()
        {
            if (Id == 0) Id = ++lastId;
            if (!All.Contains(this)) All.Add(this);
        }

        internal override void OnEngineDisable()
        {
            All.Remove(this);
        }

        internal bool IsSphere => this is SphereCollider;

        /// <summary>Recomputes the world shape from the transform.</summary>
        internal abstract void UpdateShape();

        /// <summary>Sets the world shape from a local centre and the local half sizes along x, y and z.</summary>
        protected void SetShape(Vector3 localCenter, Vector3 half)
        {
            if (Axis == null)
            {
                Axis = new Vector3[3];
                Half = new float[3];
            }
            Matrix4x4 m = transform.localToWorldMatrix;
            Center = m.MultiplyPoint3x4(localCenter);
            SetAxis(0, m.MultiplyVector(new Vector3(half.x, 0f, 0f)), Vector3.right);
            SetAxis(1, m.MultiplyVector(new Vector3(0f, half.y, 0f)), Vector3.up);
            SetAxis(2, m.MultiplyVector(new Vector3(0f, 0f, half.z)), Vector3.forward);
        }

        private void SetAxis(int i, Vector3 e, Vector3 unit)
        {
            Half[i] = e.magnitude;
            Axis[i] = Half[i] > 1e-6f ? e / Half[i] : transform.rotation * unit;
        }

        /// <summary>Stores the world bounding box of the shape.</summary>
        protected void SetBox()
        {
            Vector3 e = Extents();
            Min = Center - e;
            Max = Center + e;
        }

        private Vector3 Extents()
        {
            if (IsSphere) return Vector3.one * Half[0];
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = Axis[i] * Half[i];
                e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
            }
            return e;
        }

        /// <summary>Half the length of the shape's shadow on a unit axis.</summary>
        internal float Radius(Vector3 l)
        {
            if (IsSphere) return Half[0];
            return Half[0] * Mathf.Abs(Vector3.Dot(Axis[0], l)) + Half[1] * Mathf.Abs(Vector3.Dot(Axis[1], l)) + Half[2] * Mathf.Abs(Vector3.Dot(Axis[2], l));
        }

        internal IEnumerable<Vector3> Corners()
        {
            for (int i = 0; i < 8; i++)
            {
                if (IsSphere)
                {
                    Vector3 s = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
                    yield return Center + s * Half[0];
                }
                else
                {
                    yield return Center + Axis[0] * ((i & 1) == 0 ? -Half[0] : Half[0]) + Axis[1] * ((i & 2) == 0 ? -Half[1] : Half[1]) + Axis[2] * ((i & 4) == 0 ? -Half[2] : Half[2]);
                }
            }
        }

        private bool Contains(Vector3 p, float tolerance)
        {
            Vector3 d = p - Center;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(Vector3.Dot(d, Axis[i])) > Half[i] + tolerance) return false;
            }
            return true;
        }

        private Vector3 Support(Vector3 dir)
        {
            Vector3 p = Center;
            for (int i = 0; i < 3; i++)
            {
                float d = Vector3.Dot(Axis[i], dir);
                if (Mathf.Abs(d) > 1e-3f) p += Axis[i] * (d > 0 ? Half[i] : -Half[i]);
            }
            return p;
        }

        /// <summary>Distance along a unit ray to the shape's surface; false when missed, beyond max or starting inside.</summary>
        internal bool Raycast(Vector3 origin, Vector3 dir, float max, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 d = origin - Center;
            if (IsSphere)
            {
                float b = Vector3.Dot(d, dir), c = d.sqrMagnitude - Half[0] * Half[0];
                if (c <= 0f || b * b - c < 0f) return false;
                distance = -b - Mathf.Sqrt(b * b - c);
                normal = (origin + dir * distance - Center).normalized;
                return distance >= 0f && distance <= max;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(d, Axis[i]), v = Vector3.Dot(dir, Axis[i]);
                if (Mathf.Abs(v) < 1e-8f)
                {
                    if (Mathf.Abs(o) > Half[i]) return false;
                    continue;
                }
                float t1 = (-Half[i] - o) / v, t2 = (Half[i] - o) / v;
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = v > 0 ? -Axis[i] : Axis[i];
                }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return tmin >= 0f && tmin <= max;
        }

        /// <summary>
        /// Whether the two shapes (already updated) overlap; when list is given, they count as touching
        /// up to 1 cm apart, and the contacts of a against b are added when they overlap.
        /// Boxes use the separating axis test; contacts are the corners of each inside the other.
        /// </summary>
        internal static bool Touch(Collider a, Collider b, List<Contact> list)
        {
            float margin = list == null ? 0f : 0.01f;
            if (a.IsSphere && b.IsSphere)
            {
                Vector3 e = a.Center - b.Center;
                float dist = e.magnitude, depth = a.Half[0] + b.Half[0] - dist;
                if (depth < -margin) return false;
                Vector3 n = dist > 1e-6f ? e / dist : Vector3.up;
                if (depth >= 0f) list?.Add(new Contact { Point = b.Center + n * b.Half[0], Normal = n, Depth = depth });
                return true;
            }
            if (a.IsSphere || b.IsSphere) return SphereBox(a.IsSphere ? a : b, a.IsSphere ? b : a, a.IsSphere ? 1f : -1f, list, margin);
            Vector3 d = a.Center - b.Center, normal = Vector3.zero;
            float best = float.MaxValue, score = float.MaxValue;
            for (int k = 0; k < 15; k++)
            {
                Vector3 l = k < 3 ? a.Axis[k] : k < 6 ? b.Axis[k - 3] : Vector3.Cross(a.Axis[(k - 6) / 3], b.Axis[(k - 6) % 3]);
                float len = l.magnitude;
                if (len < 1e-4f) continue;
                l /= len;
                float dist = Vector3.Dot(d, l);
                float overlap = a.Radius(l) + b.Radius(l) - Mathf.Abs(dist);
                if (overlap < -margin) return false;
                float s = k < 6 ? overlap : overlap * 1.05f + 0.01f;
                if (s < score)
                {
                    score = s;
                    best = overlap;
                    normal = dist < 0f ? -l : l;
                }
            }
            if (list == null || best < 0f) return true;
            int count = list.Count;
            float top = Vector3.Dot(normal, b.Center) + b.Radius(normal), bottom = Vector3.Dot(normal, a.Center) - a.Radius(normal);
            foreach (Vector3 p in a.Corners())
            {
                if (b.Contains(p, 0.02f)) list.Add(new Contact { Point = p, Normal = normal, Depth = Mathf.Clamp(top - Vector3.Dot(normal, p), 0f, best) });
            }
            foreach (Vector3 q in b.Corners())
            {
                if (a.Contains(q, 0.02f)) list.Add(new Contact { Point = q, Normal = normal, Depth = Mathf.Clamp(Vector3.Dot(normal, q) - bottom, 0f, best) });
            }
            if (list.Count == count) list.Add(new Contact { Point = (a.Support(-normal) + b.Support(normal)) * 0.5f, Normal = normal, Depth = best });
            return true;
        }

        /// <summary>Sphere against box; sign 1 gives the contact for the sphere, -1 for the box.</summary>
        private static bool SphereBox(Collider sphere, Collider box, float sign, List<Contact> list, float margin)
        {
            Vector3 d = sphere.Center - box.Center, q = box.Center, faceNormal = Vector3.up;
            bool inside = true;
            float face = float.MaxValue, r = sphere.Half[0];
            for (int i = 0; i < 3; i++)
            {
                float x = Vector3.Dot(d, box.Axis[i]), c = Mathf.Clamp(x, -box.Half[i], box.Half[i]);
                if (c != x) inside = false;
                q += box.Axis[i] * c;
                if (box.Half[i] - Mathf.Abs(x) < face)
                {
                    face = box.Half[i] - Mathf.Abs(x);
                    faceNormal = x < 0f ? -box.Axis[i] : box.Axis[i];
                }
            }
            Vector3 n;
            float depth;
            if (inside)
            {
                n = faceNormal;
                depth = r + face;
                q = sphere.Center + n * face;
            }
            else
            {
                Vector3 e = sphere.Center - q;
                float dist = e.magnitude;
                if (dist > r + margin) return false;
                n = dist > 1e-6f ? e / dist : faceNormal;
                depth = r - dist;
            }
            if (depth >= 0f) list?.Add(new Contact { Point = q, Normal = n * sign, Depth = depth });
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void UpdateShape()
        {
            SetShape(center, size * 0.5f);
            SetBox();
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void UpdateShape()
        {
            SetShape(center, Vector3.one * radius);
            Half[0] = Mathf.Max(Half[0], Mathf.Max(Half[1], Half[2]));
            SetBox();
        }
    }
}
