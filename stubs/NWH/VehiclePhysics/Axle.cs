// Stand-in for NWH Vehicle Physics' Axle (NWH.VehiclePhysics): a pair of wheels and their share of the engine's force.
namespace NWH.VehiclePhysics
{
    /// <summary>
    /// Two wheels side by side; powerCoefficient scales the drive force they get (0 for a free axle).
    /// </summary>
    [System.Serializable]
    public class Axle
    {
        public Wheel leftWheel = new Wheel();
        public Wheel rightWheel = new Wheel();
        public float powerCoefficient = 1f;
    }
}
