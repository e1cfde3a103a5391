/*
 * Drives a debris particle effect from the parent wheel's friction. Start spawns the prefab as a
 * child; each frame, on any friction preset other than Generic, emission rate and start speed
 * follow forward slip and force, and otherwise emission stops.
 */
using UnityEngine;
using NWH.WheelController3D;
using NWH.VehiclePhysics;

public class WheelDebris : MonoBehaviour
{

    public GameObject debrisParticlesPrefab;

    private WheelController wheelController;
    private ParticleSystem debris;

    // Use this for initialization
    void Start()
    {
        // The WheelController must be on the direct parent.
        wheelController = transform.parent.GetComponent<WheelController>();

        if (debrisParticlesPrefab != null)
        {
            GameObject particles = Instantiate(debrisParticlesPrefab, transform.position, debrisParticlesPrefab.transform.rotation, transform);
            debris = particles.GetComponent<ParticleSystem>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With no prefab set there is no debris to drive.
        if (debris == null)
        {
            return;
        }
        if (wheelController.activeFrictionPresetEnum != WheelController.FrictionPreset.FrictionPresetEnum.Generic)
        {
            // Slip 0.5 and force 2000 give 0.5*2000/200 + 2000/1000 = 7 particles per second,
            // capped at 15; start speed is 2000/1000 = 2, capped at 6.
            float emissionRate = (wheelController.forwardFriction.slip * wheelController.forwardFriction.force / 200) + (wheelController.forwardFriction.force / 1000);
            emissionRate = Mathf.Clamp(emissionRate, 0, 15);

            var em = debris.emission;
            em.rateOverTimeMultiplier = emissionRate;

            var m = debris.main;
            m.startSpeed = Mathf.Clamp(wheelController.forwardFriction.force / 1000, 0, 6);
        }
        else
        {
            var em = debris.emission;
            em.rateOverTimeMultiplier = 0;

        }
    }
}
