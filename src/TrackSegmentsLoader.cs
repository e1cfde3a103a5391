/*
 * Streams a track from Resources as a window of up to three Segment instances, previous, current
 * and next, around the car's z position. LoadTrack places the starting segment synchronously.
 * Update then works at most once per delay seconds: it loads whichever neighbour the car
 * approaches and activates it as the car gets nearer. When the car crosses a segment boundary it
 * shifts the window and destroys whatever falls out. The loader type chooses the prefab name tag
 * and the segment count used to wrap indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameToolkit.Localization;
using Sirenix.OdinInspector;
using UnityEngine;


public class TrackSegmentsLoader : MonoBehaviour
{
    private enum SegmentLoaderType
    {
        Track,
        Landscape,
        Items,
        Prefabs
    }
    public int startFromSegment;
    /// <summary>
    /// Index into tracksPropsSO.tracksProps; LoadTrack overwrites it before any segment path is
    /// built.
    /// </summary>
    int trackToLoadIndex = 1;
    [SerializeField] private int distanceThresholdLoad = 100; // Distance at which to trigger loading
    [SerializeField] private int distanceThresholdShow = 50; // Distance at which to show the loaded segment
    [SerializeField] private int distanceThresholdUnload = 150; // Distance at which to unload the previous segment

    [SerializeField] private SegmentLoaderType segmentLoaderType = SegmentLoaderType.Track;
    [ShowIf("segmentLoaderType", SegmentLoaderType.Prefabs)]
    [SerializeField] private GameObject[] prefabs;
    public TracksSegmentsScriptableObject tracksPropsSO;
    private Segment current;
    private Segment previous;
    private Segment next;
    /// <summary>
    /// A single flag serves both directions, so only one async load runs at a time; it is cleared
    /// before that load's callback runs.
    /// </summary>
    private bool isLoading = false;

    /// <summary>
    /// Starting equal to delay lets the very first Update run the check.
    /// </summary>
    float timeSinceLastCalled = 1.0f;
    float delay = 1.0f;

    /// <summary>
    /// Update reads current, so this must run before a car is present.
    /// </summary>
    public void LoadTrack(int trackIndex)
    {
        trackToLoadIndex = trackIndex;
        var obj = LoadSegment(startFromSegment);
        obj = InstantiateSegment(obj, this.transform.position);
        current = obj.GetComponent<Segment>();
        obj.SetActive(true);
    }
    void Update()
    {
        timeSinceLastCalled += Time.deltaTime;
        if (timeSinceLastCalled > delay)
        {
            if (GameManager.Instance.CurrentVehicleProperties == null
                || GameManager.Instance.CurrentVehicleProperties.CurrentCar == null)
            {
                timeSinceLastCalled = 0;
                return;
            }
            var carPos = GameManager.Instance.CurrentVehicleProperties.CurrentCar.transform.position;

            if (next == null)
            {
                // With current at z 0, connectionPoint.z 200 and the default thresholds, loading
                // starts once the car passes z 100, and the next segment is shown after z 150.
                if (carPos.z - current.transform.position.z > current.connectionPoint.z - distanceThresholdLoad && !isLoading)
                {
                    isLoading = true;
                    
                    StartCoroutine(LoadSegmentAsync(GetNextSegmentIndex(), (nextObject) =>
                    {
                        // connectionPoint is local to the segment, so TransformPoint gives the
                        // world position where next begins.
                        nextObject = InstantiateSegment(nextObject, current.transform.TransformPoint(current.connectionPoint));
                        next = nextObject.GetComponent<Segment>();
                    }));
                }
            }
            else
            {
                if (carPos.z - current.transform.position.z > current.connectionPoint.z - distanceThresholdShow)
                {
                    next.gameObject.SetActive(true);
                }
                // Once the car passes the next segment's origin it becomes current, the old
                // current is kept as previous and the old previous is destroyed.
                if (carPos.z - next.transform.position.z > 0)
                {
                    if (previous != null)
                        Destroy(previous.gameObject);
                    previous = current;
                    current = next;
                    next = null;
                }
            }


            if (previous == null)
            {
                // The backward load triggers while the car is within distanceThresholdShow of
                // current's origin, including anywhere behind it.
                if (carPos.z - current.transform.position.z < distanceThresholdShow && !isLoading)
                {
                    isLoading = true;
                    
                    StartCoroutine(LoadSegmentAsync(GetPrevSegmentIndex(), (previousObject) =>
                    {
                        previousObject = InstantiateSegment(previousObject, current.transform.position);
                        previous = previousObject.GetComponent<Segment>();
                        // Moving previous back by its own connectionPoint makes its end meet
                        // current's start.
                        previous.transform.localPosition = current.transform.localPosition - previous.connectionPoint;
                    }));
                }
            }
            else
            {
                if (carPos.z - current.transform.position.z < distanceThresholdShow)
                {
                    previous.gameObject.SetActive(true);
                }
                
                // When the car goes behind the previous segment's end, the window shifts backward:
                // the old next is destroyed and current becomes next, not reloaded.
                if (carPos.z - previous.transform.TransformPoint(previous.connectionPoint).z < 0)
                {
                    if (next != null)
                        Destroy(next.gameObject);
                    next = current;
                    current = previous;
                    previous = null;
                }
                
                // Unload the previous segment if it's too far behind the car
                if (carPos.z - current.transform.position.z > distanceThresholdUnload)
                {
                    if (previous != null)
                        Destroy(previous.gameObject);
                    previous = null;
                    StartCoroutine(UnloadAsync());
                }
            }
            timeSinceLastCalled = 0;
        }
    }


    /// <summary>
    /// Only the Track type uses the configured count; Items, Landscape and Prefabs use 1, so their
    /// next and previous index is always 0.
    /// </summary>
    private int GetSegmentsForTrack()
    {
        switch (segmentLoaderType)
        {
            case SegmentLoaderType.Track:
                return tracksPropsSO.tracksProps[trackToLoadIndex].segmentsCount;
            case SegmentLoaderType.Items:
                return 1;
            case SegmentLoaderType.Landscape:
            default:
                return 1;
        }
    }
    
    /// <summary>
    /// Indices wrap: with 5 segments, next after 4 is 0, and GetPrevSegmentIndex takes 0 to 4.
    /// </summary>
    private int GetNextSegmentIndex()
    {
        return (current.SegmentId + 1) % GetSegmentsForTrack();
    }
    private int GetPrevSegmentIndex()
    {
        return (current.SegmentId - 1 + GetSegmentsForTrack()) % GetSegmentsForTrack();
    }

    private GameObject LoadAndInstantiate(int segmentIndex, Vector3 position)
    {
        return InstantiateSegment(LoadSegment(segmentIndex), position);
    }

    GameObject LoadSegment(int segmentIndex)
    {
        // Load segment prefab from Resources
        return Resources.Load<GameObject>(GetPrefabPathForSegment(segmentIndex));
    }
     /// <summary>
     /// Started right after previous is destroyed, so the assets it used can be released.
     /// </summary>
     IEnumerator UnloadAsync()
     {
         yield return Resources.UnloadUnusedAssets();
     }

    private IEnumerator LoadSegmentAsync(int segmentIndex, Action<GameObject> action)
    {
        // Load segment prefab from Resources
        string prefabPath = GetPrefabPathForSegment(segmentIndex);
        ResourceRequest rr = Resources.LoadAsync<GameObject>(prefabPath);
        yield return rr;
        isLoading = false;
        action(rr.asset as GameObject);
    }
    /// <summary>
    /// Segments are parented under this loader with identity rotation at the given world position.
    /// </summary>
    GameObject InstantiateSegment(GameObject prefab, Vector3 position)
    {
        // Instantiate the segment as a child of this GameObject
        return Instantiate(prefab, position, Quaternion.identity, transform);
    }

    /// <summary>
    /// The path is trackFolder/prefix plus type tag plus index: type Items with index 3 gives
    /// folder/prefixItems_3, and Prefabs falls through to the default Landscape_ tag.
    /// </summary>
    public string GetPrefabPathForSegment(int segmentIndex)
    {
        string segment;
        switch (segmentLoaderType)
        {
            case SegmentLoaderType.Track:
                segment = "";
                break;
            case SegmentLoaderType.Items:
                segment = "Items_";
                break;
            case SegmentLoaderType.Landscape:
            default:
                segment = "Landscape_";
                break;
        }

        return  $"{tracksPropsSO.tracksProps[trackToLoadIndex].trackFolder}/{tracksPropsSO.tracksProps[trackToLoadIndex].segmentsPrefabPrefix}{segment}{segmentIndex}";
    }
}
