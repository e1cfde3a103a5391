/*
 * Streams one track segment in and out by its z distance to the player. UpdateState moves a state
 * machine through Initial, Instanced, Visible, Invisible and Unloaded, then ApplyStateChanges
 * makes the scene match. The prefab path comes from the parent TrackSegmentsLoader, and the
 * instance becomes child 0, hidden or shown. Unloading destroys it and frees unused assets.
 * ShowSegment separately re-enables the object's whole tree, one object per frame.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Segment : MonoBehaviour
{
    /// <summary>
    /// Instanced holds a hidden child, Visible shows it, Invisible hides it, loading one if needed,
    /// and Unloaded holds none.
    /// </summary>
    public enum SegmentStateEnum
    {
        Initial,
        Instanced,
        Visible,
        Invisible,
        Unloaded
    }
    public int SegmentId;
    /// <summary>
    /// Local offset, turned into world space by TransformPoint when drawn.
    /// </summary>
    public Vector3 connectionPoint;    
    public SegmentStateEnum state;
    GameObject segmentPrefab;

    void Start()
    {
    }

    /// <summary>
    /// Parents go to this segment at its position with the world rotation reset; null is ignored.
    /// </summary>
    void SetParentRotationAndPosition(GameObject go)
    {
        if (go)
        {
            go.transform.parent = transform;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// With thresholds load 100, show 50, hide -20, unload -60: at 80 Initial becomes Instanced and
    /// loads hidden; at 30 it turns Visible; at -40 Invisible; at -70 Unloaded, destroying the
    /// child.
    /// </summary>
    public void UpdateState(float ZDistanceToPlayer, TrackSegmentsLoaderProps trackSegmentsLoaderProps)
    {
        switch (state)
        {
            // A distance between load and show passes both checks, so the later CheckInvisible
            // wins and the segment reloads hidden.
            case SegmentStateEnum.Unloaded:
                CheckInstanced(ZDistanceToPlayer, trackSegmentsLoaderProps);
                CheckInvisible(ZDistanceToPlayer, trackSegmentsLoaderProps);
                break;
            case SegmentStateEnum.Invisible:
                CheckVisible(ZDistanceToPlayer, trackSegmentsLoaderProps);

                // Dropping below the unload threshold, e.g. -70 against -60, unloads the segment.
                if (ZDistanceToPlayer < trackSegmentsLoaderProps.distanceThresholdUnload)
                    state = SegmentStateEnum.Unloaded;
                break;
            case SegmentStateEnum.Visible:
                CheckInvisible(ZDistanceToPlayer, trackSegmentsLoaderProps);
                break;
            case SegmentStateEnum.Instanced:
                CheckVisible(ZDistanceToPlayer, trackSegmentsLoaderProps);

                // Already below the hide threshold, e.g. first updated behind the player, it hides
                // and can go on to Unloaded.
                if (ZDistanceToPlayer < trackSegmentsLoaderProps.distanceThresholdHide)
                    state = SegmentStateEnum.Invisible;
                break;
            case SegmentStateEnum.Initial:
                CheckInstanced(ZDistanceToPlayer, trackSegmentsLoaderProps);
                // Initial becomes Instanced anywhere under the load threshold, even when already
                // within show range, e.g. 30; the next update can then make it Visible.
                if (ZDistanceToPlayer < trackSegmentsLoaderProps.distanceThresholdLoad)
                    state = SegmentStateEnum.Instanced;
                break;
        }
        // Visible assumes a child exists at index 0, so the segment must have been Instanced or
        // Invisible first; Invisible loads it again after Unloaded destroyed it.
        ApplyStateChanges();
    }

    private void CheckInstanced(float ZDistanceToPlayer, TrackSegmentsLoaderProps trackSegmentsLoaderProps)
    {
        // Ranges are open at both ends, so a distance exactly on a threshold matches neither side.
        if (IsInRange(ZDistanceToPlayer, trackSegmentsLoaderProps.distanceThresholdLoad, trackSegmentsLoaderProps.distanceThresholdShow))
            state = SegmentStateEnum.Instanced;
    }

    private void CheckVisible(float ZDistanceToPlayer, TrackSegmentsLoaderProps trackSegmentsLoaderProps)
    {
        if (IsInRange(ZDistanceToPlayer, trackSegmentsLoaderProps.distanceThresholdShow, trackSegmentsLoaderProps.distanceThresholdHide))
            state = SegmentStateEnum.Visible;
    }

    private void CheckInvisible(float ZDistanceToPlayer, TrackSegmentsLoaderProps trackSegmentsLoaderProps)
    {
        if (IsInRange(ZDistanceToPlayer, trackSegmentsLoaderProps.distanceThresholdHide, trackSegmentsLoaderProps.distanceThresholdUnload) || 
            IsInRange(ZDistanceToPlayer, trackSegmentsLoaderProps.distanceThresholdLoad, trackSegmentsLoaderProps.distanceThresholdShow))
            state = SegmentStateEnum.Invisible;
    }

    private void ApplyStateChanges()
    {
        switch (state)
        {
            case SegmentStateEnum.Unloaded:
                UnloadPrefab();
                break;
            case SegmentStateEnum.Invisible:
                // Coming from Unloaded there is no child, so one is loaded and instantiated before
                // child 0 is hidden.
                if (transform.childCount == 0)
                    InstantiateSegment(segmentPrefab = LoadPrefab());
                transform.GetChild(0).gameObject.SetActive(false);
                break;
            case SegmentStateEnum.Visible:
                transform.GetChild(0).gameObject.SetActive(true);
                break;
            case SegmentStateEnum.Instanced:
                // A child from an earlier load is reused; only an empty segment loads and
                // instantiates, and it starts hidden.
                if(transform.childCount == 0)
                {
                    segmentPrefab = LoadPrefab();
                    InstantiateSegment(segmentPrefab).SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Arguments are value, upper, lower: true only strictly between them, e.g. IsInRange(30, 50,
    /// -20) is true.
    /// </summary>
    private bool IsInRange(float value, float max, float min)
    {
        return (value < max) && (value > min);
    }

    public GameObject InstantiateSegment(GameObject prefab)
    {
        // Parented to this transform at its position with identity rotation, so on an empty
        // segment it becomes child 0.
        return Instantiate(prefab, transform.position, Quaternion.identity, transform);
    }

    private GameObject LoadPrefab()
    {
        // Asks the TrackSegmentsLoader above this object for the Resources path of SegmentId.
        return Resources.Load(GetComponentInParent<TrackSegmentsLoader>().GetPrefabPathForSegment(SegmentId)) as GameObject;
    }

    private void UnloadPrefab()
    {
        // Destroys the instantiated child and drops the prefab, so that unloading the assets nothing
        // references frees them.
        if (transform.childCount > 0)
            Destroy(transform.GetChild(0).gameObject);
        segmentPrefab = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Set once, so the staged activation runs only on the first ShowSegment call.
    /// </summary>
    bool activationStart = false;
    public void ShowSegment()
    {
        if (!activationStart)
        {
            activationStart = true;

            //get all child trees active states and references
            List<bool> activeStates = new List<bool>();
            List<GameObject> children = new List<GameObject>();
            // Pairs each object with its own activeSelf by index, root first.
            ResursiveActiveStateCollection(ref activeStates, ref children, gameObject);
            //disable all others objects in tree
            SetActiveRecursively(gameObject, false);
            //enable main objects, gui don't refresh on low end device until main is enabled
            activeStates[0] = true;
            // The root must be active before StartCoroutine, as a coroutine cannot start on an
            // inactive object.
            gameObject.SetActive(true);

            //we don't need to wait yield because all gameobjects instantly being disabled
            //no visual changes, so starting next coroutine
            StartCoroutine(Activate(activeStates, children));
        }
    }

    IEnumerator Activate(List<bool> activeList, List<GameObject> goList)
    {
        //after each gui refresh, enable no more than one gui obj in tree
        //spread activation of huge gui trees among several frames
        for (int i = 0; i < goList.Count; i++)
        { 
            // Restores each saved activeSelf, one object per frame, so a tree of 40 objects takes
            // 40 frames.
            goList[i].SetActive(activeList[i]);
            yield return null;
        }
    }

    /// <summary>
    /// A node is added before its children, so the restore loop enables parents before their
    /// descendants.
    /// </summary>
    void ResursiveActiveStateCollection(ref List<bool> activeList, ref List<GameObject> goList, GameObject go)
    {
        activeList.Add(go.activeSelf);
        goList.Add(go);
        Transform tr = go.transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            ResursiveActiveStateCollection(ref activeList, ref goList, tr.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Sets activeSelf on every node, not only the root, so each stays off until its own restore
    /// step.
    /// </summary>
    void SetActiveRecursively(GameObject go, bool active)
    {
        go.SetActive(active);
        Transform tr = go.transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            SetActiveRecursively(tr.GetChild(i).gameObject, active);
        }
    }

    private void OnDrawGizmos()
    {
        // A white wire sphere marks the segment origin, and a red sphere marks the connection
        // point in world space.
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, 1.0f);


        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.TransformPoint(connectionPoint), 0.5f);
    }

}
