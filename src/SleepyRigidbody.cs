/*
 * Keeps one piece of a breakable object dormant until SleepyRidgidbodyParent wakes it. Sleep
 * either disables the colliders and gravity (cull) or freezes the body with its colliders on.
 * Wakeup runs only once: it enables the colliders, removes the constraints and turns gravity on.
 * If warningDestroy is set, it also changes the drag after finalDestroyDelay seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[ExecuteInEditMode]
public class SleepyRigidbody : MonoBehaviour
{
    /// <summary>
    /// Selects Sleep's mode: non-colliding and free (true) or a frozen, solid obstacle (false).
    /// </summary>
    [SerializeField] bool cull = true;
    [SerializeField, ReadOnly] Rigidbody rb;
    bool destroyed;
    RigidbodyConstraints constraints;
    bool useGravity;
    [SerializeField, ReadOnly] Collider[] colliders;
    [SerializeField] bool warningDestroy;
    [SerializeField, ShowIf("warningDestroy", true)] float finalDestroyDelay = 2f;

    [Button]
    public void FindRigidbody()
    {
        rb = GetComponent<Rigidbody>();
        colliders = GetComponents<Collider>();
        // Falls back to child colliders when this object has none of its own.
        if (colliders == null || colliders.Length == 0)
        {
            colliders = GetComponentsInChildren<Collider>();
        }

        // Puts the body into its dormant state right after the references are cached.
        Sleep();
    }

    [ExecuteInEditMode]
    private void Awake()
    {
        // Unset until FindRigidbody has run, e.g. just after the component is added in the editor.
        if (rb != null)
        {
            rb.Sleep();
        }
        // Colliders cached through serialization are kept; the lookup runs only when the array is
        // empty.
        if (colliders == null || colliders.Length == 0)
        {
            colliders = GetComponents<Collider>();
        }

        if (colliders == null || colliders.Length == 0)
        {
            colliders = GetComponentsInChildren<Collider>();
        }
    }

    public void Wakeup(Collider otherCollider)
    {
        // The destroyed flag makes waking one-shot, so a repeated call leaves the body and
        // colliders untouched.
        if (!destroyed)
        {
            foreach (Collider c in colliders)
            {
                c.enabled = true;
            }

            destroyed = true;
            rb.constraints = RigidbodyConstraints.None;
            rb.useGravity = true;

            if (warningDestroy)
            {
                StartCoroutine(FinalDestroy());
            }
        }
    }

    public void Sleep()
    {
        if (rb != null)
        {
            // With cull on, the body keeps no constraints but has gravity and colliders off, so it
            // neither falls nor collides.
            if (cull)
            {
                useGravity = rb.useGravity;
                rb.constraints = RigidbodyConstraints.None;
                rb.useGravity = false;
                foreach (Collider c in colliders)
                {
                    c.enabled = false;
                }

                rb.Sleep();
            }
            else
            {
                // Without cull, the body is fully frozen while its colliders stay on, so it acts
                // as a fixed obstacle.
                rb.constraints = RigidbodyConstraints.FreezeAll;
                rb.useGravity = false;

                foreach (Collider c in colliders)
                {
                    c.enabled = true;
                }
                rb.Sleep();
            }
        }
    }
    /// <summary>
    /// After finalDestroyDelay seconds (2 by default), raises linear drag to 1 and sets angular
    /// drag to 0.05; nothing else changes.
    /// </summary>
    IEnumerator FinalDestroy()
    {
        yield return new WaitForSeconds(finalDestroyDelay);
        rb.drag = 1f;
        rb.angularDrag = 0.05f;
    }
}
