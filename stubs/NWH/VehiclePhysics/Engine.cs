// Stand-in for NWH Vehicle Physics' Engine and ForcedInduction (NWH.VehiclePhysics): power, top speed, throttle response, boost.
using UnityEngine;

namespace NWH.VehiclePhysics
{
    /// <summary>
    /// The vehicle's engine: maxPower in kW, maxRPM sets the top speed, throttleSmoothing is the
    /// time in seconds the throttle takes from 0 to full.
    /// </summary>
    [System.Serializable]
    public class Engine
    {
        /// <summary>
        /// Road speed in m/s per rpm: 6000 rpm tops out at 30 m/s.
        /// </summary>
        public const float RpmToSpeed = 0.005f;

        public float maxPower = 150f;
        public float maxRPM = 6000f;
        public float throttleSmoothing = 0.2f;
        public ForcedInduction forcedInduction = new ForcedInduction();

        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }

    /// <summary>
    /// Boost (the game's nitro): while useForcedInduction is on, boost builds over spoolUpTime
    /// seconds and multiplies power by up to maxPowerGainMultiplier; it falls off the same way.
    /// </summary>
    [System.Serializable]
    public class ForcedInduction
    {
        public bool useForcedInduction;
        public float spoolUpTime = 0.5f;
        public float maxPowerGainMultiplier = 2f;

        [System.NonSerialized] float boost;

        /// <summary>
        /// Advances the boost by dt and returns the power multiplier.
        /// </summary>
        internal float PowerMultiplier(float dt)
        {
            float target = useForcedInduction ? 1f : 0f;
            boost = spoolUpTime > 0 ? Mathf.MoveTowards(boost, target, dt / spoolUpTime) : target;
            return Mathf.Lerp(1f, maxPowerGainMultiplier, boost);
        }
    }
}
