/*
 * Picks a random equipment type for a blueprint drop, weighting each type in the current car's
 * inventory equipment by its drop chance through a table of cumulative borders, which must be
 * built before picking.
 */
using UnityEngine;

public class BlueprintTypeRandomizer : MonoBehaviour
{
    float[] DropChanceBorders = new float[System.Enum.GetNames(typeof(EquipmentEnum)).Length + 1];

    ScriptableObjects.CarProperties props;
    System.Collections.Generic.List<EquipmentInfo> itemsInfo;

    void Start()
    {
        if (DataController.Instance != null)
        {
            CalculateDropChanceBorders();
        }
    }
    public void CalculateDropChanceBorders()
    {
        props = DataController.Instance.GetCurrentCarProperties();
        itemsInfo = props.InventoryEquipment;

        // Borders are cumulative: chances 0.2, 0.5 and 0.3 give 0, 0.2, 0.7 and 1.0, and a roll of
        // 0.5 falls in the second item's range.
        DropChanceBorders = new float[itemsInfo.Count + 1];

        for (int i = 0; i < DropChanceBorders.Length; i++)
        {
            if (i == 0) DropChanceBorders[i] = 0;
            else
                DropChanceBorders[i] = itemsInfo[i - 1].DropChance + DropChanceBorders[i - 1];
        }
    }

    public EquipmentEnum GetItemRandomized()
    {
        float randomValue = Random.Range(0f, 1f);

        for (int i = 0; i < DropChanceBorders.Length; i++)
        {
            if (i == DropChanceBorders.Length - 1) break;
            if (randomValue > DropChanceBorders[i] && randomValue <= DropChanceBorders[i + 1])
                return itemsInfo[i].InventoryEquipment.TypeName;
        }
        // Reached when the roll matches no range, for example exactly 0 or above the summed
        // chances.
        return EquipmentEnum.LowFuelBoost;
    }
}
