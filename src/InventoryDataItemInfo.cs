/*
 * Serializable inventory entry that adds a Price and its equipment asset to InventoryItem.
 */
using UnityEngine;

[System.Serializable]
public class InventoryDataItemInfo : InventoryItem
{
    public int Price;

    public EquipmentScriptableObj Item;
}
