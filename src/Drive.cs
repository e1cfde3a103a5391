/*
 * Holds drive settings on an object with a Rigidbody; Awake caches that Rigidbody, and the other
 * fields are only declared here.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Drive : MonoBehaviour
{
    private Rigidbody rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public float differentialRatio = 10.0f;
    private int PowerWheels = 2;

    /// <summary>
    /// Eleven two-value rows, each summing to 1, stepping from 1/0 to 0.5/0.5 in 0.05 steps.
    /// </summary>
    private float[,] axisPowerDistribution = { { 1f, 0 }, { 0.95f, 0.05f }, { 0.9f, 0.1f }, { 0.85f, 0.15f }, { 0.8f, 0.2f }, { 0.75f, 0.25f }, { 0.7f, 0.3f }, { 0.65f, 0.35f }, { 0.6f, 0.4f }, { 0.55f, 0.45f }, { 0.5f, 0.5f } };
    private float[] wheelsPowerDistribution;
    [SerializeField] int frontWheelsCount;
}
