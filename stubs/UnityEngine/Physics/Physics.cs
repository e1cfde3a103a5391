// Stand-in for Unity's Physics, QueryTriggerInteraction, RaycastHit and Collision (UnityEngine): gravity, ray casts, and the fixed step that moves bodies and sends contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Simulate moves bodies with its own impulse solver in place of Unity's built-in
    /// physics engine. It records each joint's pose, integrates the awake free bodies, and then
    /// moves jointed bodies onto their connected bodies in four passes. Next it resolves each
    /// colliding pair over eight iterations and pushes the bodies apart. It queues the contact
    /// messages and sends them only after every body has moved. Raycast tests each enabled collider
    /// in turn and keeps the nearest hit.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>
    /// These are plain fields, and only point, normal, distance and collider exist; Unity's
    /// RaycastHit exposes these as properties and also carries rigidbody, transform and more.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// This carries only the other collider, with no contact points, impulse or relative velocity,
    /// unlike Unity's Collision.
    /// </summary>
    public class Collision
    {
        public Collider collider;

        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~4;
        /// <summary>
        /// One friction coefficient serves every pair and no restitution is applied, whereas Unity
        /// takes both from the colliders' physic materials.
        /// </summary>
        private const float Friction = 0.6f, Slop = 0.005f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static HashSet<long> touching = new HashSet<long>(), overlapping = new HashSet<long>();

        /// <summary>Nearest enabled collider on an active object hit by the ray, filtered by layer and trigger rule.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float len = direction.magnitude;
            if (len < 1e-8f) return false;
            Vector3 dir = direction / len;
            bool best = false;
            foreach (Collider c in Collider.All)
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                c.UpdateShape();
                float reach = best ? hitInfo.distance : maxDistance;
                if (c.Raycast(origin, dir, reach, out float t, out Vector3 n))
                {
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
                    best = true;
                }
            }
            return best;
        }

        /// <summary>
        /// One fixed step: integrates the awake bodies, moves jointed bodies with their connected body,
        /// resolves contacts, then sends OnCollisionEnter and OnTriggerEnter/Stay.
        /// </summary>
        public static void Simulate(float step)
        {
            var bodies = new List<Rigidbody>();
            foreach (Rigidbody rb in Rigidbody.All) rb.followed = null;
            var joints = new List<Joint>(Joint.All);
            foreach (Joint j in joints)
            {
                Rigidbody rb = j.GetComponent<Rigidbody>();
                if (rb != null && j.connectedBody != null && j.connectedBody != rb) j.Capture(rb);
            }
            foreach (Rigidbody rb in Rigidbody.All)
            {
                rb.order = -1;
                if (rb.IsSleeping()) continue;
                rb.order = bodies.Count;
                bodies.Add(rb);
                if (rb.isKinematic) continue;
                rb.Measure();
                if (rb.followed != null) continue;
                rb.Accelerate(step);
                rb.Integrate(step);
            }
            for (int pass = 0; pass < 4; pass++)
            {
                foreach (Joint j in joints) j.Apply();
            }
            var colliders = new List<Collider>();
            var owned = new Dictionary<Rigidbody, List<Collider>>(ReferenceEqualityComparer.Instance);
            foreach (Collider c in Collider.All)
            {
                if (!c.enabled) continue;
                c.UpdateShape();
                c.Body = c.attachedRigidbody;
                colliders.Add(c);
                if (c.Body == null) continue;
                if (!owned.TryGetValue(c.Body, out List<Collider> list)) owned[c.Body] = list = new List<Collider>();
                list.Add(c);
            }
            var messages = new List<(GameObject, string, object)>();
            var nowTouching = new HashSet<long>();
            var nowOverlapping = new HashSet<long>();
            var contacts = new List<Contact>();
            foreach (Rigidbody rb in bodies)
            {
                if (!owned.TryGetValue(rb, out List<Collider> mine)) continue;
                foreach (Collider a in mine)
                {
                    foreach (Collider b in colliders)
                    {
                        Rigidbody other = b.Body;
                        if (other == rb || !Near(a, b)) continue;
                        bool later = other == null || other.order < 0 || other.order > rb.order;
                        long key = a.Id < b.Id ? ((long)a.Id << 32) | (uint)b.Id : ((long)b.Id << 32) | (uint)a.Id;
                        if (a.isTrigger || b.isTrigger)
                        {
                            if (!later || !Collider.Touch(a, b, null)) continue;
                            nowOverlapping.Add(key);
                            string name = overlapping.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
                            Tell(messages, a, name, b);
                            Tell(messages, b, name, a);
                            continue;
                        }
                        if (rb.isKinematic || !(later || other.isKinematic) || Root(rb) == Root(other)) continue;
                        contacts.Clear();
                        if (!Collider.Touch(a, b, contacts)) continue;
                        if (other != null && !other.isKinematic) other.WakeUp();
                        Resolve(rb, other, contacts);
                        foreach (Collider c in mine) c.UpdateShape();
                        if (other != null && owned.TryGetValue(other, out List<Collider> theirs)) theirs.ForEach(c => c.UpdateShape());
                        nowTouching.Add(key);
                        if (!touching.Contains(key))
                        {
                            Tell(messages, a, "OnCollisionEnter", new Collision { collider = b });
                            Tell(messages, b, "OnCollisionEnter", new Collision { collider = a });
                        }
                    }
                }
            }
            // Pairs that stopped touching or overlapping are simply dropped, so no
            // OnCollisionStay, OnCollisionExit or OnTriggerExit is ever sent, unlike Unity, which
            // sends all three.
            touching = nowTouching;
            overlapping = nowOverlapping;
            foreach (var (target, name, arg) in messages)
            {
                if (target != null) target.SendEngineMessage(name, arg);
            }
        }

        private static bool Near(Collider a, Collider b)
        {
            const float m = 0.02f;
            return a.Min.x <= b.Max.x + m && b.Min.x <= a.Max.x + m && a.Min.y <= b.Max.y + m && b.Min.y <= a.Max.y + m && a.Min.z <= b.Max.z + m && b.Min.z <= a.Max.z + m;
        }

        private static Rigidbody Root(Rigidbody rb)
        {
            for (int i = 0; rb != null && rb.followed != null && i < 16; i++) rb = rb.followed;
            return rb;
        }

        /// <summary>Queues a message to the collider's object and to its body's object when that is another one.</summary>
        private static void Tell(List<(GameObject, string, object)> messages, Collider to, string name, object arg)
        {
            messages.Add((to.gameObject, name, arg));
            Rigidbody rb = to.Body;
            if (rb != null && rb.gameObject != to.gameObject) messages.Add((rb.gameObject, name, arg));
        }

        /// <summary>Removes the approach speed at each contact (with friction) and pushes the bodies apart.</summary>
        private static void Resolve(Rigidbody a, Rigidbody b, List<Contact> contacts)
        {
            float ia = a.InvMass, ib = b != null ? b.InvMass : 0f;
            Vector3 ca = a.Prepare(), cb = b != null ? b.Prepare() : Vector3.zero;
            var normal = new float[contacts.Count];
            var tangent = new Vector3[contacts.Count];
            for (int it = 0; it < 8; it++)
            {
                for (int i = 0; i < contacts.Count; i++)
                {
                    Contact c = contacts[i];
                    Vector3 ra = c.Point - ca, rb = c.Point - cb;
                    float kn = Stiffness(a, b, ra, rb, c.Normal);
                    if (kn <= 0f) continue;
                    float total = Mathf.Max(normal[i] - Vector3.Dot(Relative(a, b, ra, rb), c.Normal) / kn, 0f);
                    Push(a, b, c.Normal * (total - normal[i]), ra, rb);
                    normal[i] = total;
                    Vector3 v = Relative(a, b, ra, rb);
                    Vector3 vt = v - c.Normal * Vector3.Dot(v, c.Normal);
                    float slide = vt.magnitude;
                    if (slide < 1e-5f) continue;
                    Vector3 f = tangent[i] - vt / Stiffness(a, b, ra, rb, vt / slide);
                    if (f.magnitude > Friction * total) f = f.normalized * (Friction * total);
                    Push(a, b, f - tangent[i], ra, rb);
                    tangent[i] = f;
                }
            }
            a.Constrain();
            b?.Constrain();
            Vector3 push = Vector3.zero;
            foreach (Contact c in contacts)
            {
                float need = c.Depth - Slop - Vector3.Dot(push, c.Normal);
                if (need > 0f) push += c.Normal * need;
            }
            if (ia + ib <= 0f) return;
            a.transform.position += push * (ia / (ia + ib));
            if (b != null) b.transform.position -= push * (ib / (ia + ib));
        }

        private static Vector3 Relative(Rigidbody a, Rigidbody b, Vector3 ra, Vector3 rb)
        {
            Vector3 v = a.velocity + Vector3.Cross(a.angularVelocity, ra);
            return b != null ? v - b.velocity - Vector3.Cross(b.angularVelocity, rb) : v;
        }

        private static float Stiffness(Rigidbody a, Rigidbody b, Vector3 ra, Vector3 rb, Vector3 n)
        {
            float k = a.InvMass + Vector3.Dot(n, Vector3.Cross(a.InvInertia(Vector3.Cross(ra, n)), ra));
            if (b != null) k += b.InvMass + Vector3.Dot(n, Vector3.Cross(b.InvInertia(Vector3.Cross(rb, n)), rb));
            return k;
        }

        private static void Push(Rigidbody a, Rigidbody b, Vector3 impulse, Vector3 ra, Vector3 rb)
        {
            a.ApplyImpulse(impulse, ra);
            b?.ApplyImpulse(-impulse, rb);
        }
    }
}
