/*
 * In Awake, also in edit mode, collects every TrackSegmentsLoader among its children, then hands
 * one track index to each loader's LoadTrack.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TrackRoot : MonoBehaviour
{
    [SerializeField] private TrackSegmentsLoader[] loaders;

    private void Awake()
    {
        loaders = GetComponentsInChildren<TrackSegmentsLoader>();
    }

    public void LoadTrack(int trackIndex)
    {
        for (int i = 0; i < loaders.Length; i++)
        {
            loaders[i].LoadTrack(trackIndex);
        }
    }
}
