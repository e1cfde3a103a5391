// Stand-in for NWH Vehicle Physics' Wheel (NWH.VehiclePhysics): the vehicle's link to one WheelController.
using NWH.WheelController3D;

namespace NWH.VehiclePhysics
{
    /// <summary>
    /// One wheel of the vehicle; the code reaches its controller by both spellings.
    /// </summary>
    [System.Serializable]
    public class Wheel
    {
        public WheelController wheelController;

        public WheelController WheelController => wheelController;

        /// <summary>
        /// True when the wheel's last ray down found the ground.
        /// </summary>
        public bool IsGrounded => wheelController != null && wheelController.isGrounded;
    }
}
