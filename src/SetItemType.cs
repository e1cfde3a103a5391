/*
 * Marks a spawn point for a consumable and builds its model. SetType clears the children, then
 * instantiates the container prefab whose ItemType kind matches ItemTypeEnum, placed at the local
 * origin; DeleteObj only clears. SpawnedObjDetails holds spawn and pickup state, which
 * ItemsDetector updates on pickup. Each time a vehicle spawns, the point is reactivated if hidden.
 */
using UnityEngine;
using ScriptableObjects;

[System.Serializable]
public class SetItemType : MonoBehaviour
{
    public ConsumableItemsEnum ItemTypeEnum;
    public bool DropItem;
    public int Value = 0;
    public bool Fixed = false;
    public ConsumableItemsContainerScriptableObj ConsumableSOContainer { get; set; }
    public SpawnedItemDetails SpawnedObjDetails = new SpawnedItemDetails();
    
    private void Start()
    {
        // Needs GameManager and its Spawner to exist by Start.
        GameManager.Instance.Spawner.VehicleInstantiatedEvent += OnCarSpawn;
    }

    public float GetCurrentItemDistance()
    {
        // Positive when this point's z exceeds the spawner's, e.g. 150 against 30 gives 120.
        return transform.position.z - GameManager.Instance.Spawner.transform.position.z;
    }

    void OnCarSpawn(ActiveVehicleProperties props)
    {
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);
    }

    public void DeleteObj()
    {
        // From the last child down, as each removal shifts the later indices.
        for (int i = transform.childCount - 1; i >= 0; i--)
            DestroyImmediate(transform.GetChild(i).gameObject);
    }


    public void SetType(ConsumableItemsContainerScriptableObj itemContainer)
    {
        // From the last child down, as each removal shifts the later indices.
        for (int i = transform.childCount - 1; i >= 0; i--)
            DestroyImmediate(transform.GetChild(i).gameObject);

        GameObject prefab = null;
        // With None the point stays empty after clearing.
        if (ItemTypeEnum == ConsumableItemsEnum.None)
            return;

        // The first prefab whose ItemType kind matches is taken; each prefab is read through its
        // ItemType component.
        for (int i = 0; i < itemContainer.ItemsPerfab.Count; i++)
        {
            if (ItemTypeEnum == itemContainer.ItemsPerfab[i].GetComponent<ItemType>().ItemTypeEnum)
            {
                prefab = itemContainer.ItemsPerfab[i];
                break;
            }
        }

        // Parented after instantiating, then localPosition is zeroed so the model sits on the
        // point.
        GameObject g = Instantiate(prefab);
        g.transform.parent = transform;
        g.transform.localPosition = Vector3.zero;
    }

    public void RefreshObjectNamesAndCount()
    {
    }
    [HideInInspector]
    public Color GizmoColor = new Color32(255, 180, 20, 10);
    void OnDrawGizmos()
    {
        Gizmos.color = GizmoColor;
        Gizmos.DrawSphere(transform.position, 0.8f);
    }
}
