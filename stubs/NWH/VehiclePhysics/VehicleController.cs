// Stand-in for NWH Vehicle Physics' VehicleController (NWH.VehiclePhysics), as this game used it: wheels, engine, the game's fuel and flip control.
using System.Collections.Generic;
using UnityEngine;

namespace NWH.VehiclePhysics
{
    /// <summary>
    /// Car on ray-cast wheels. The throttle comes from InputManager.VerticalInput: forward drives,
    /// backward brakes while the car rolls forward and reverses once it has stopped. The engine
    /// pushes only while it runs, through the grounded wheels of its axles.
    /// </summary>
    public class VehicleController : MonoBehaviour
    {
        public Rigidbody vehicleRigidbody;
        public List<Wheel> Wheels = new List<Wheel>();
        public List<Axle> axles = new List<Axle>();
        public Engine engine = new Engine();
        public Transmission transmission = new Transmission();
        public FuelByTime fuel = new FuelByTime();
        public FlipControl flipControl = new FlipControl();

        [System.NonSerialized] float throttle;

        void Awake()
        {
            if (vehicleRigidbody == null)
            {
                vehicleRigidbody = GetComponent<Rigidbody>();
            }
        }

        void Start()
        {
            fuel.Initialize(this);
            flipControl.Initialize(this);
            engine.Start();
        }

        /// <summary>
        /// The game's fuel and flip control run only in a level, where both managers exist.
        /// </summary>
        bool InLevel => GameManager.Instance != null && InputManager.Instance != null;

        void Update()
        {
            if (InLevel)
            {
                fuel.Update();
                flipControl.Update();
            }
        }

        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            float input = InLevel ? Mathf.Clamp(InputManager.Instance.VerticalInput, -1f, 1f) : 0f;
            float speed = Vector3.Dot(vehicleRigidbody.velocity, transform.forward);
            float brake = input < 0 && speed > 1f ? -input : 0f;
            float target = engine.IsRunning && brake == 0 ? input : 0f;
            throttle = engine.throttleSmoothing > 0 ? Mathf.MoveTowards(throttle, target, dt / engine.throttleSmoothing) : target;

            // Power over speed, faded out over the last 2 m/s below the top speed.
            float power = engine.maxPower * 1000f * engine.forcedInduction.PowerMultiplier(dt);
            float drive = throttle * transmission.gearMultiplier * power / Mathf.Max(Mathf.Abs(speed), 5f);
            float topSpeed = engine.maxRPM * Engine.RpmToSpeed;
            drive *= Mathf.Clamp01((topSpeed - speed * Mathf.Sign(throttle)) / 2f);

            foreach (Wheel wheel in Wheels)
            {
                wheel.wheelController.motorForce = 0;
            }

            foreach (Axle axle in axles)
            {
                float share = drive * axle.powerCoefficient / axles.Count / 2f;
                axle.leftWheel.wheelController.motorForce += share;
                axle.rightWheel.wheelController.motorForce += share;
            }

            float massShare = vehicleRigidbody.mass / Mathf.Max(1, Wheels.Count);
            foreach (Wheel wheel in Wheels)
            {
                wheel.wheelController.Simulate(vehicleRigidbody, brake, massShare, dt);
            }
        }
    }
}
