// Stand-in for NWH Vehicle Physics' Transmission (NWH.VehiclePhysics): one overall gearing factor.
namespace NWH.VehiclePhysics
{
    /// <summary>
    /// gearMultiplier scales the drive force the engine's power gives.
    /// </summary>
    [System.Serializable]
    public class Transmission
    {
        public float gearMultiplier = 1f;
    }
}
