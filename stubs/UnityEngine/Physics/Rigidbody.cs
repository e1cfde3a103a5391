// Stand-in for Unity's Rigidbody, ForceMode and RigidbodyConstraints (UnityEngine): mass, velocities, forces and torques, sleep; moved by Physics.Simulate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody holds the velocities and gathers forces and torques until Physics.Simulate runs.
    /// In each step, Simulate measures the box around the body's colliders, applies gravity, drag
    /// and the gathered changes, and then moves the body. Inertia comes from a solid box of that
    /// size, whereas Unity derives the tensor from the collider shapes.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    /// <summary>
    /// Only None and FreezeAll exist here, and only FreezeAll has any effect; Unity also has
    /// per-axis position and rotation freeze flags.
    /// </summary>
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [NonSerialized] internal static readonly List<Rigidbody> All = new List<Rigidbody>();

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Quaternion inertiaTensorRotation = Quaternion.identity;

        [NonSerialized] private Vector3 linear, angular, accel, dv, angAccel, dw;
        [NonSerialized] private bool sleeping;
        /// <summary>Centre and size of the body's colliders in its unscaled local frame.</summary>
        [NonSerialized] private Vector3 boxCenter, boxSize;
        [NonSerialized] internal Rigidbody followed;
        [NonSerialized] internal int order;
        [NonSerialized] private Quaternion frame;
        [NonSerialized] private Vector3 setCenter;
        [NonSerialized] private bool centerSet;

        public Vector3 velocity
        {
            get { return linear; }
            set { linear = value; WakeUp(); }
        }

        public Vector3 angularVelocity
        {
            get { return angular; }
            set { angular = value; WakeUp(); }
        }

        /// <summary>Local to the body, unscaled: the value set, else the centre of its colliders.</summary>
        public Vector3 centerOfMass
        {
            get { return centerSet ? setCenter : boxCenter; }
            set
            {
                setCenter = value;
                centerSet = true;
            }
        }

        public Vector3 worldCenterOfMass => transform.position + transform.rotation * centerOfMass;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float inv = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / mass : 1f;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accel += force * inv;
            else dv += force * inv;
            WakeUp();
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Prepare();
            Vector3 a = mode == ForceMode.Force || mode == ForceMode.Impulse ? InvInertia(torque, true) : torque;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angAccel += a;
            else dw += a;
            WakeUp();
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return linear + Vector3.Cross(angular, worldPoint - worldCenterOfMass);
        }

        public void Sleep()
        {
            sleeping = true;
            linear = angular = accel = dv = angAccel = dw = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        /// <summary>
        /// A body sleeps only after Sleep() and wakes on a velocity set, an added force or torque,
        /// or a contact. Unlike in Unity, it never falls asleep by itself when it slows below a
        /// threshold.
        /// </summary>
        public bool IsSleeping()
        {
            return sleeping;
        }

        internal override void OnEngineEnable()
        {
            if (!All.Contains(this)) All.Add(this);
        }

        internal override void OnEngineDisable()
        {
            All.Remove(this);
        }

        internal bool Frozen => isKinematic || followed != null || constraints == RigidbodyConstraints.FreezeAll;

        internal float InvMass => Frozen ? 0f : 1f / mass;

        /// <summary>Caches the inertia frame for InvInertia; returns the world centre of mass.</summary>
        internal Vector3 Prepare()
        {
            frame = transform.rotation * inertiaTensorRotation;
            return worldCenterOfMass;
        }

        /// <summary>Applies the inverse world inertia tensor (frame from Prepare), from the colliders' box (or unit box) and mass.</summary>
        internal Vector3 InvInertia(Vector3 v, bool always = false)
        {
            if (Frozen && !always) return Vector3.zero;
            Quaternion r = frame;
            Vector3 l = Quaternion.Inverse(r) * v;
            Vector3 s = boxSize.sqrMagnitude > 1e-8f ? boxSize : Vector3.one;
            float x = s.x * s.x, y = s.y * s.y, z = s.z * s.z;
            float k = 12f / mass;
            return r * new Vector3(l.x * k / Mathf.Max(y + z, 1e-4f), l.y * k / Mathf.Max(x + z, 1e-4f), l.z * k / Mathf.Max(x + y, 1e-4f));
        }

        /// <summary>Recomputes the local box of the colliders that belong to this body.</summary>
        internal void Measure()
        {
            Vector3 min = Vector3.one * float.MaxValue, max = -min;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 pos = transform.position;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
                c.UpdateShape();
                foreach (Vector3 p in c.Corners())
                {
                    Vector3 l = inv * (p - pos);
                    min = new Vector3(Mathf.Min(min.x, l.x), Mathf.Min(min.y, l.y), Mathf.Min(min.z, l.z));
                    max = new Vector3(Mathf.Max(max.x, l.x), Mathf.Max(max.y, l.y), Mathf.Max(max.z, l.z));
                }
            }
            if (min.x > max.x) return;
            boxCenter = (min + max) * 0.5f;
            boxSize = max - min;
        }

        /// <summary>Adds gravity and the forces gathered since the last step, then drag and the limits.</summary>
        internal void Accelerate(float dt)
        {
            if (useGravity) linear += Physics.gravity * dt;
            linear += accel * dt + dv;
            angular += angAccel * dt + dw;
            accel = dv = angAccel = dw = Vector3.zero;
            linear *= Mathf.Clamp01(1f - drag * dt);
            angular *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angular.magnitude > 7f) angular = angular.normalized * 7f;
            Constrain();
        }

        internal void Constrain()
        {
            if (constraints == RigidbodyConstraints.FreezeAll) linear = angular = Vector3.zero;
        }

        /// <summary>Moves the centre of mass by the velocity and turns the body about it.</summary>
        internal void Integrate(float dt)
        {
            Vector3 com = worldCenterOfMass + linear * dt;
            Quaternion rot = transform.rotation;
            float w = angular.magnitude;
            if (w > 1e-6f) rot = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angular / w) * rot;
            float n = Mathf.Sqrt(rot.x * rot.x + rot.y * rot.y + rot.z * rot.z + rot.w * rot.w);
            rot = new Quaternion(rot.x / n, rot.y / n, rot.z / n, rot.w / n);
            transform.rotation = rot;
            transform.position = com - rot * centerOfMass;
        }

        /// <summary>Places this body at a fixed pose relative to the joint's connected body.</summary>
        internal void Follow(Vector3 relPos, Quaternion relRot)
        {
            Transform t = followed.transform;
            transform.rotation = t.rotation * relRot;
            transform.position = t.position + t.rotation * relPos;
            linear = followed.GetPointVelocity(transform.position);
            angular = followed.angular;
        }

        internal void ApplyImpulse(Vector3 impulse, Vector3 arm)
        {
            linear += impulse * InvMass;
            angular += InvInertia(Vector3.Cross(arm, impulse));
        }
    }
}
