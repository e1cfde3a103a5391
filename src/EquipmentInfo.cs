/*
 * Pairs an equipment asset with its drop chance and a list of prices.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentInfo
{
    public EquipmentScriptableObj InventoryEquipment;
    public float DropChance;
    public List<int> Prices = new List<int>();
}
