/*
 * Plays the attached particle system when a reported collider's rigidbody moves faster than the
 * threshold, scaling particle start speed by that impact speed.
 */
using UnityEngine;

public class CollisionParticles : MonoBehaviour, ICollisionAction
{
    [SerializeField] [Range(0, 10)] private float velosityThreshold;

    new private ParticleSystem particleSystem;


    void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    public void OnCollision(Collider collider)
    {
        float velosity = Vector3.Magnitude(collider.attachedRigidbody.velocity);

        if (velosity > velosityThreshold)
        {
            var mainModule = particleSystem.main;
            var minmaxCurve = mainModule.startSpeed;

            // An impact speed of 14 gives a multiplier of 10. MinMaxCurve is a struct, so the
            // edited copy must be assigned back to startSpeed to take effect.
            minmaxCurve.curveMultiplier = Mathf.Clamp(velosity, 0 , 10);

            mainModule.startSpeed = minmaxCurve;

            particleSystem.Play();
        }
    }
}
