/*
 * Lets the player pitch the car in the air with vertical input. Initialize must run first to store
 * the rigidbody; Update must then be called each frame by owning code. A delay counts down only
 * while no wheel is grounded and input is held, and once it runs out, torque about the car's right
 * axis is added, scaled by input and FlipForce.
 */
using NWH.VehiclePhysics;
using UnityEngine;

[System.Serializable()]
public class FlipControl
{
    public float TimeLeftBeforeFlip = 0.1f;
    private float timer;
    public float FlipForce = 250.0f;
    public bool EnableFlip=true;
    VehicleController carController;
    public bool FlipDisabler { get; set; }

    Rigidbody rb;
    VehicleController vc;
    InputManager input;

    public void Initialize(VehicleController vc)
    {
        this.vc = vc;
        rb = vc.vehicleRigidbody;
        timer = TimeLeftBeforeFlip;
        // An identity inertia tensor rotation lines the principal axes up with the body's local
        // axes.
        rb.inertiaTensorRotation = Quaternion.identity;
    }

    public void Update()
    {
        if (input == null)
        {
            input = InputManager.Instance;
        }

        if (EnableFlip)
        {
            // Any grounded wheel restarts the delay for the next jump, with or without input.
            if (GameManager.Instance.WheelsGroundedCount > 0)
            {
                timer = TimeLeftBeforeFlip;
            }

            if (input.VerticalInput != 0)
            {
                // FlipDisabler stops the countdown as well as the torque.
                if (FlipDisabler)
                {
                    return;
                }

                if (GameManager.Instance.WheelsGroundedCount == 0)
                {
                    timer -= Time.deltaTime;


                    if (timer <= 0)
                    {
                        float FlipTorque = input.VerticalInput * FlipForce;
                        // Acceleration mode ignores mass; with input 1, FlipForce 250 and a 0.02 s
                        // frame this adds 5 about -right.
                        rb.AddTorque(rb.transform.right * -FlipTorque * Time.deltaTime, ForceMode.Acceleration);
                    }

                }

            }
        }
    }


}
