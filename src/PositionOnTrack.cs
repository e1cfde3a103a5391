/*
 * Holds inspector-set track references and values; no logic runs here.
 */
using Cinemachine;
using UnityEngine;

public class PositionOnTrack : MonoBehaviour
{
    [SerializeField] public MeshRenderer trackMeshRenderer;

    [SerializeField] public Ruler ruler;

    /// <summary>
    /// The inspector slider is limited to 0–1.
    /// </summary>
    [Range(0f, 1f)] public float positionOnTrack;

    [SerializeField] public float distance;

    [SerializeField] public LayerMask layerMask;
}
