/*
 * About once a second, checks whether the current car is within triggerDistance of this object and
 * fires the inspector event on every check where it is.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProximityTrigger : MonoBehaviour
{

    [SerializeField] private float triggerDistance = 30f;
    [SerializeField] private UnityEvent WhenVehicleIsNear;

    private bool wasTriggered;
    private float timeSinceLastCalled;
    private float delay = 1;

    private Transform currentCarTransform;

    void Start()
    {
        // This may be null if no car exists yet. IsNear retries the lookup on each check.
        currentCarTransform = GameManager.Instance?.CurrentVehicleProperties?.CurrentCar?.transform;
    }

    void Update()
    {
        timeSinceLastCalled += Time.deltaTime;

        // Time accumulates until it passes delay and then resets to zero, dropping the remainder.
        // Checks therefore run roughly once per second regardless of frame rate.
        if (timeSinceLastCalled > delay)
        {
            if (IsNear(transform.position))
            {
                wasTriggered = true;
                WhenVehicleIsNear.Invoke();
            }
            timeSinceLastCalled = 0f;
        }
    }

    private bool IsNear(Vector3 position)
    {
        if(currentCarTransform == null)
        {
            currentCarTransform = GameManager.Instance?.CurrentVehicleProperties?.CurrentCar?.transform;
        }

        // When no car is found, the check reports not near.
        return currentCarTransform != null && Vector3.Distance(position, currentCarTransform.position) < triggerDistance;
    }
}
