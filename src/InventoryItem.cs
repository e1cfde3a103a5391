/*
 * Serializable record of an inventory entry's equipment type, amount and level.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    //Public
    public EquipmentEnum ItemType;
    public int ItemsAmount;
    public int ItemLevel;
}
