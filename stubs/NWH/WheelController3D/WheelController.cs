// Stand-in for NWH Wheel Controller 3D's WheelController (NWH.WheelController3D): a ray-cast wheel with spring, damper and friction.
using System;
using UnityEngine;

namespace NWH.WheelController3D
{
    /// <summary>
    /// Wheel on a child of the vehicle, at the top of its suspension. A ray down over springLength
    /// plus radius finds the ground; the spring and damper push the body up there, and friction
    /// carries the drive and brake forces and holds the car from sliding sideways.
    /// </summary>
    public class WheelController : MonoBehaviour
    {
        /// <summary>
        /// Ground presets; each scales the grip of both frictions.
        /// </summary>
        public class FrictionPreset
        {
            public enum FrictionPresetEnum
            {
                Generic,
                Tarmac,
                Gravel,
                Dirt,
                Grass,
                Sand,
                Snow,
                Ice
            }
        }

        static readonly float[] presetGrip = { 1f, 1f, 0.8f, 0.75f, 0.7f, 0.6f, 0.45f, 0.2f };

        /// <summary>
        /// Share of the load that slows a wheel that is neither driven nor braked.
        /// </summary>
        const float RollingResistance = 0.1f;

        public float radius = 0.35f;
        public float springLength = 0.3f;
        /// <summary>
        /// Spring force at full compression, in newtons.
        /// </summary>
        public float springMaximumForce = 16000f;
        /// <summary>
        /// Damper force per m/s while the spring compresses.
        /// </summary>
        public float damperUnitBumpForce = 3000f;
        /// <summary>
        /// Damper force per m/s while the spring extends.
        /// </summary>
        public float damperUnitReboundForce = 3000f;
        public Friction forwardFriction = new Friction();
        public Friction sideFriction = new Friction();
        public FrictionPreset.FrictionPresetEnum activeFrictionPresetEnum;

        public bool isGrounded { get; private set; }
        public WheelHit wheelHit { get; private set; }

        /// <summary>
        /// Drive force the vehicle puts on this wheel for the next step.
        /// </summary>
        [NonSerialized] internal float motorForce;

        public void SetActiveFrictionPreset(FrictionPreset.FrictionPresetEnum preset)
        {
            activeFrictionPresetEnum = preset;
        }

        /// <summary>
        /// One fixed step: finds the ground and puts the suspension and friction forces on body.
        /// brake (0..1) is the share of grip used to stop the wheel; massShare is the part of the
        /// body's mass this wheel carries.
        /// </summary>
        internal void Simulate(Rigidbody body, float brake, float massShare, float dt)
        {
            Vector3 up = transform.up;
            Vector3 origin = transform.position;
            // Cast from a radius above the anchor, so an anchor sunk into the ground still finds it.
            isGrounded = FindGround(body, origin + up * radius, -up, out RaycastHit hit, out float distance);
            if (!isGrounded)
            {
                forwardFriction.force = 0;
                forwardFriction.slip = 0;
                return;
            }

            if (wheelHit == null)
            {
                wheelHit = new WheelHit();
            }

            wheelHit.collider = hit.collider;
            wheelHit.point = hit.point;

            // Spring by compression, damper by the anchor's speed along the suspension.
            float compression = Mathf.Clamp01((springLength + 2 * radius - distance) / springLength);
            float upSpeed = Vector3.Dot(body.GetPointVelocity(origin), up);
            float damper = -upSpeed * (upSpeed < 0 ? damperUnitBumpForce : damperUnitReboundForce);
            float load = Mathf.Max(0, compression * springMaximumForce + damper);
            body.AddForceAtPosition(up * load, origin);

            Vector3 forward = Vector3.Cross(transform.right, hit.normal).normalized;
            Vector3 side = Vector3.Cross(hit.normal, forward);
            Vector3 velocity = body.GetPointVelocity(hit.point);
            float grip = presetGrip[(int)activeFrictionPresetEnum] * load;

            // Force that would stop the contact along each direction within this step.
            float stopForward = -Vector3.Dot(velocity, forward) * massShare / dt;
            float stopSide = -Vector3.Dot(velocity, side) * massShare / dt;

            float forwardLimit = forwardFriction.forceCoefficient * grip;
            float wanted = motorForce;
            if (brake > 0)
            {
                wanted += Mathf.Clamp(stopForward, -brake * forwardLimit, brake * forwardLimit);
            }
            else if (motorForce == 0)
            {
                wanted = Mathf.Clamp(stopForward, -RollingResistance * load, RollingResistance * load);
            }

            float forwardForce = Mathf.Clamp(wanted, -forwardLimit, forwardLimit);
            forwardFriction.force = Mathf.Abs(forwardForce);
            forwardFriction.slip = forwardLimit > 0 ? (Mathf.Abs(wanted) - forwardFriction.force) / forwardLimit : 0;

            float sideLimit = sideFriction.forceCoefficient * grip;
            float sideForce = Mathf.Clamp(stopSide * 0.5f, -sideLimit, sideLimit);
            body.AddForceAtPosition(forward * forwardForce, hit.point);
            // Side force at the height of the centre of mass, so it doesn't rock the body.
            body.AddForceAtPosition(side * sideForce, hit.point + up * Vector3.Dot(body.worldCenterOfMass - hit.point, up));
        }

        /// <summary>
        /// Nearest solid collider under the wheel that is not part of the vehicle itself.
        /// </summary>
        bool FindGround(Rigidbody body, Vector3 origin, Vector3 down, out RaycastHit hit, out float distance)
        {
            float length = springLength + 2 * radius;
            float skipped = 0;
            distance = length;
            for (int i = 0; i < 4; i++)
            {
                if (!Physics.Raycast(origin + down * skipped, down, out hit, length - skipped, queryTriggerInteraction: QueryTriggerInteraction.Ignore))
                {
                    return false;
                }

                distance = skipped + hit.distance;
                if (hit.collider.attachedRigidbody != body)
                {
                    return true;
                }

                skipped = distance + 0.01f;
            }

            hit = default;
            return false;
        }
    }

    /// <summary>
    /// Friction of a wheel in one direction: forceCoefficient scales the grip; force and slip are
    /// the last step's results.
    /// </summary>
    [Serializable]
    public class Friction
    {
        public float forceCoefficient = 1f;
        [NonSerialized] public float force;
        [NonSerialized] public float slip;
    }

    /// <summary>
    /// Where a wheel last touched the ground.
    /// </summary>
    public class WheelHit
    {
        public Collider collider;
        public Vector3 point;
    }
}
