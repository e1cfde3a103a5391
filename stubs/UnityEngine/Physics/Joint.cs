// Stand-in for Unity's Joint, FixedJoint, SpringJoint and CharacterJoint (UnityEngine): the body rides rigidly with its connected body.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Joint : Component
    {
        [NonSerialized] internal static readonly List<Joint> All = new List<Joint>();

        public Rigidbody connectedBody;

        [NonSerialized] private Rigidbody body, capturedFor;
        [NonSerialized] private Vector3 relPos;
        [NonSerialized] private Quaternion relRot;

        internal override void OnEngineEnable()
        {
            if (!All.Contains(this)) All.Add(this);
        }

        internal override void OnEngineDisable()
        {
            All.Remove(this);
        }

        /// <summary>Marks the body as following; the pose relative to the connected body is kept from the first step.</summary>
        internal void Capture(Rigidbody rb)
        {
            body = rb;
            body.followed = connectedBody;
            if (capturedFor == connectedBody) return;
            capturedFor = connectedBody;
            Quaternion inv = Quaternion.Inverse(connectedBody.transform.rotation);
            relPos = inv * (rb.transform.position - connectedBody.transform.position);
            relRot = inv * rb.transform.rotation;
        }

        internal void Apply()
        {
            if (body != null && body.followed != null && body.followed == capturedFor) body.Follow(relPos, relRot);
        }
    }

    public class FixedJoint : Joint
    {
    }

    public class SpringJoint : Joint
    {
    }

    public class CharacterJoint : Joint
    {
        public bool enableProjection;
    }
}
