/*
 * Tags a pickup with its kind, its value and the SetItemType that placed it.
 */
using UnityEngine;

public class ItemType : MonoBehaviour {

    public ConsumableItemsEnum ItemTypeEnum;
    public SetItemType SetItemTypeLink;
    public MeshFilter Mesh;
    [HideInInspector]
    public int Value = 10;
}
