/*
 * Invokes the configured UnityEvent each time a collider on a layer whose bit is set in
 * triggerMask enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnTrigger : MonoBehaviour
{
    [SerializeField] LayerMask triggerMask;
    [SerializeField] UnityEvent events;
    private void OnTriggerEnter(Collider other)
    {
        if((triggerMask & (1 << other.gameObject.layer)) != 0)
        {
            events.Invoke();
        }
    }
}
