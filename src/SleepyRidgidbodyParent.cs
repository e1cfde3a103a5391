/*
 * Manages a group of breakable SleepyRigidbody children. Every checkDelay seconds in play mode,
 * children farther than cullDistance from the current car are put to sleep and deactivated, and
 * near ones are reactivated. When a rigidbody on a collisionMask layer enters the trigger fast
 * enough, the hit is reported to QuestManager, optionally after a delay. At that point all
 * children are woken, each child ICollisionAction runs, and the non-trigger colliders are
 * disabled. The destroyed flag limits this to one time.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

[ExecuteInEditMode]
public class SleepyRidgidbodyParent : MonoBehaviour
{
    public InteractableObjectsEnum Type;
    /// <summary>
    /// Minimum speed the entering rigidbody needs; a value of 0 accepts any speed.
    /// </summary>
    [SerializeField, Range(0f, 10f)] private float velosityThreshold;

    [SerializeField] private float cullDistance = 30f;
    private float frustumFactor = 6f;

    [SerializeField, Range(0f, 10f)] private float delay;
    /// <summary>
    /// Period in seconds between distance checks.
    /// </summary>
    private float checkDelay = 1f;
    private bool waiting;
    private bool destroyed;

    private float timeSinceLastCalled = 0f;

    [SerializeField] LayerMask collisionMask;
    ICollisionAction[] collisionActions;
    [SerializeField] MeshRenderer[] meshRenderers;
    [SerializeField] Collider[] colliders;
    [SerializeField] SleepyRigidbody[] speepyChilds;

    [ExecuteInEditMode]
    private void Start()
    {
        collisionActions = GetComponentsInChildren<ICollisionAction>();
    }
    private void Update()
    {
        timeSinceLastCalled += Time.deltaTime;
        // Under ExecuteInEditMode, Update also runs in the editor, but the culling runs only while
        // playing; the timer keeps counting either way.
        if (timeSinceLastCalled > checkDelay && Application.isPlaying)
        {
            for (int i = 0; i < speepyChilds.Length; i++)
            {
                bool isNear = IsNear(speepyChilds[i].transform.position);
                // A far child is put to sleep before it is deactivated, so it stays dormant when
                // it comes back.
                if (!isNear) speepyChilds[i].Sleep();
                speepyChilds[i].gameObject.SetActive(isNear);
            }

            timeSinceLastCalled = 0f;
        }
    }
    private void OnTriggerEnter(Collider collider)
    {
        // The mask test passes when OR-ing the layer bit leaves collisionMask unchanged, that is,
        // when the bit is already set. Example: layer 8 with mask 256 gives 256, so it passes.
        if(!destroyed && !waiting && Vector3.Magnitude(collider.attachedRigidbody.velocity) >= velosityThreshold && (collisionMask == (collisionMask | (1 << collider.gameObject.layer))))
        {
            // A delay of 0.01 s or less acts at once. Otherwise waiting blocks further hits until
            // the delayed action has run.
            if(delay > 0.01f)
            {
                StartCoroutine(DelayAction(()=>OnCollisionAction(collider), delay));
            }
            else
            {
                OnCollisionAction(collider);
            }
        }
    }
    private void OnCollisionAction(Collider collider)
    {
        // Set first so that every later trigger is ignored, even while children are still waking.
        destroyed = true;
        if (QuestManager.Instance != null) QuestManager.Instance.OnHitInteractable(Type);
        for (int i = 0; i < speepyChilds.Length; i++)
        {
            if(speepyChilds[i])
                speepyChilds[i].Wakeup(collider);
        }
        for (int i = 0; i < collisionActions.Length; i++)
        {
            collisionActions[i].OnCollision(collider);
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            // Trigger colliders stay enabled and only solid ones are turned off, so the object
            // stops blocking movement.
            if (!colliders[i].isTrigger) colliders[i].enabled = false;
        }
    }
    IEnumerator DelayAction(Action action, float delay)
    {
        waiting = true;
        yield return new WaitForSeconds(delay);
        action.Invoke();
        waiting = false;
    }
    bool IsInFrustum(Vector2 screenPos)
    {
        // True only when the point lies strictly inside the main camera's pixel rectangle.
        return screenPos.x > 0 && screenPos.x < Camera.main.pixelWidth && screenPos.y > 0 && screenPos.y < Camera.main.pixelHeight;
    }
    bool IsNear(Vector3 position)
    {
        // Counts as near when there is no GameManager or no current vehicle, so children are never
        // culled without a car to measure from.
        return GameManager.Instance == null || GameManager.Instance.CurrentVehicleProperties == null || Mathf.Abs(Vector3.Distance(position, GameManager.Instance.CurrentVehicleProperties.CurrentCar.transform.position)) < cullDistance;
    }
}
