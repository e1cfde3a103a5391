/*
 * Shows consumable pickups only near the camera. Each child of this object is a spawn point with a
 * SetItemType. A coroutine periodically scans the spawn points around the last visible one,
 * activating a pooled item when a point comes into view and deactivating it when the point leaves.
 * Awake collects the spawn points, Start builds the pool, and the scan starts after
 * SceneController's scene-load event or, without SceneController, from Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class ConsumableItemsSystem : MonoBehaviour
{
    public CameraManager Cam;
    public float VisibilityCheckDuration = 0.1f;
    public int CheckRange = 10;

    /// <summary>
    /// Spawn points in child order; their indexes match SetTypeList, and the scan window relies on
    /// this order.
    /// </summary>
    List<Transform> children;

    public List<SetItemType> SetTypeList { get; private set; }
    List<ItemType> PoolList;
    public ScriptableObjects.ConsumableItemsContainerScriptableObj ItemsContainer;
    public Pool ItemsPool;

    [System.Serializable]
    public class Pool
    {
        public GameObject ItemPrefab;
        public int size;
    }
    private void OnEnable()
    {
        if (SceneController.Instance != null)
            SceneController.Instance.AfterSceneLoad += OnAfterSceneLoad;
    }
    void OnAfterSceneLoad(SceneNamesEnum obj)
    {
        StartCoroutine(CheckCameraView(VisibilityCheckDuration));
    }
    void OnDisable()
    {
        if (SceneController.Instance != null)
            SceneController.Instance.AfterSceneLoad -= OnAfterSceneLoad;
    }
    void Awake()
    {
        MakeSpawnPOintsList();
    }

    void Start()
    {
        MakePool();
        Cam = Camera.main.GetComponent<CameraManager>();
        if (SceneController.Instance == null)
            StartCoroutine(CheckCameraView(VisibilityCheckDuration));
    }

    /// <summary>
    /// Instances are created inactive under one new "Pool" object; being inactive is what marks an
    /// instance as free in SpawnFromPool.
    /// </summary>
    void MakePool()
    {
        PoolList = new List<ItemType>();
        GameObject poolParent = new GameObject();
        poolParent.name = "Pool";
        for (int i = 0; i < ItemsPool.size; i++)
        {
            GameObject obj = Instantiate(ItemsPool.ItemPrefab);
            obj.SetActive(false);
            PoolList.Add(obj.GetComponent<ItemType>());
            obj.transform.SetParent(poolParent.transform);
        }
    }
    void MakeSpawnPOintsList()
    {
        children = new List<Transform>();
        SetTypeList = new List<SetItemType>();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            children.Add(transform.GetChild(i));
            SetTypeList.Add(children[i].gameObject.GetComponent<SetItemType>());
            SetTypeList[i].ConsumableSOContainer = ItemsContainer;
        }
    }

    public void DestroyAllItems()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Destroys the first child of each spawn point at once rather than at frame end.
            DestroyImmediate(transform.GetChild(i).GetChild(0).gameObject);
        }
    }
    public void SpawnAllItems()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            transform.GetChild(i).GetComponent<SetItemType>().SetType(ItemsContainer);
        }
    }

    /// <summary>
    /// Prefers a free instance already of the requested type; otherwise it takes any free instance
    /// and reshapes it by copying mesh, type, name and value from the container prefab whose
    /// ItemType matches.
    /// </summary>
    public ItemType SpawnFromPool(SetItemType typeSetter)
    {
        if (typeSetter.DropItem) DropToTheGround(typeSetter);

        ItemType obj = null;
        obj = PoolList.FirstOrDefault(cw => cw.ItemTypeEnum == typeSetter.ItemTypeEnum && cw.gameObject.activeInHierarchy == false);
        if (obj != null)
        {
            obj.SetItemTypeLink = typeSetter;
            obj.transform.position = typeSetter.transform.position;
            obj.transform.rotation = typeSetter.transform.rotation;
            obj.gameObject.SetActive(true);
            return obj;
        }

        obj = PoolList.FirstOrDefault(cw => cw.gameObject.activeInHierarchy == false);
        obj.transform.position = typeSetter.transform.position;
        obj.transform.rotation = typeSetter.transform.rotation;
        obj.gameObject.SetActive(true);
        for (int i = 0; i < ItemsContainer.ItemsPerfab.Count; i++)
        {
            ItemType refObj = ItemsContainer.ItemsPerfab[i].GetComponent<ItemType>();
            if (refObj.ItemTypeEnum == typeSetter.ItemTypeEnum)
            {
                obj.Mesh.sharedMesh = refObj.Mesh.sharedMesh;
                obj.ItemTypeEnum = typeSetter.ItemTypeEnum;
                obj.name = typeSetter.ItemTypeEnum.ToString();
                obj.Value = typeSetter.Value;
                obj.SetItemTypeLink = typeSetter;
                return obj;
            }
        }
        // If no container prefab matches the type, the instance is returned active but keeps its
        // previous look and type.
        return obj;
    }
    void DropToTheGround(SetItemType target)
    {
        Transform targetTransform = target.transform;
        if (Physics.Raycast(targetTransform.position, Vector3.down, out RaycastHit hit, 1000f))
        {
            // Moves the spawn point itself onto the first surface within 1000 units below, lifted
            // one unit above the hit.
            targetTransform.position = hit.point + Vector3.up;
        }
    }

    public bool IsVisibleFromCamera(Vector3 objPos)
    {
        Vector3 viewPos = Camera.main.WorldToViewportPoint(objPos);
        // Viewport test with a 0.1 margin on each side, so a point at x = 1.05, just off screen,
        // still counts as visible; z >= -0.1 rejects points behind the camera.
        return viewPos.z >= -0.1f && viewPos.x >= -0.1f && viewPos.x <= 1.1f && viewPos.y >= -0.1f && viewPos.y <= 1.1f;
    }
    int GetFirstVisibleItemIndex()
    {
        for (int i = 0; i < children.Count; i++)
            if (IsVisibleFromCamera(children[i].position))
            {
                return i;
            }
        // Falls back to index 0 when nothing is visible, so the scan starts from the first spawn
        // point.
        return 0;
    }

    IEnumerator CheckCameraView(float duration)
    {
        WaitForSeconds wait = new WaitForSeconds(duration);

        int lastActiveItemIndex = GetFirstVisibleItemIndex();

        while (true)
        {
            yield return wait;

            // Window of CheckRange points on each side of the last visible one, clipped to the
            // list: with index 5, range 10 and 30 points, indexes 0 to 14 are checked.
            int maxIdx = Mathf.Clamp(lastActiveItemIndex + CheckRange, lastActiveItemIndex, children.Count);
            int minIdx = Mathf.Clamp(lastActiveItemIndex - CheckRange, 0, lastActiveItemIndex);

            for (int i = minIdx; i < maxIdx; i++)
            {
                SetItemType item = SetTypeList[i];
                if (IsVisibleFromCamera(children[i].position))
                {
                    GameManager.Instance.ItemVisibleByCamera(item, children[i]);

                    // The last visible index in the window becomes the next centre, so the window
                    // follows the camera along the spawn points.
                    lastActiveItemIndex = i;
                    if (!item.SpawnedObjDetails.IsPickedUp && !item.SpawnedObjDetails.IsSpawned && item.ItemTypeEnum != ConsumableItemsEnum.None)
                    {
                        item.SpawnedObjDetails.SpawnedObjLink = SpawnFromPool(item).gameObject;
                        item.SpawnedObjDetails.IsSpawned = true;
                    }
                }
                else
                {
                    if (!item.SpawnedObjDetails.IsPickedUp && item.SpawnedObjDetails.IsSpawned)
                    {
                        item.SpawnedObjDetails.IsSpawned = false;
                        // Hiding returns the instance to the pool, since inactive instances are
                        // the free ones.
                        item.SpawnedObjDetails.SpawnedObjLink.SetActive(false);
                        item.SpawnedObjDetails.SpawnedObjLink = null;
                    }
                }
            }
        }
    }
}
