// Stand-in for NWH Vehicle Physics' CenterOfMass (NWH.VehiclePhysics): sets the body's centre of mass.
using UnityEngine;

namespace NWH.VehiclePhysics
{
    /// <summary>
    /// Keeps the Rigidbody's centerOfMass at centerOfMassOffset (local to the body).
    /// </summary>
    public class CenterOfMass : MonoBehaviour
    {
        [SerializeField] Vector3 offset;

        public Vector3 centerOfMassOffset
        {
            get => offset;
            set
            {
                offset = value;
                Apply();
            }
        }

        void Awake()
        {
            Apply();
        }

        void Apply()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.centerOfMass = offset;
            }
        }
    }
}
