using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the selected equipment: its picture, name, level, blueprint parts and upgrade price.
/// </summary>
public class InventoryHeader : MonoBehaviour
{
    [Tooltip("Shown while a slot holding an item is selected.")]
    [SerializeField] GameObject content;
    [SerializeField] Image itemImage;
    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] TextMeshProUGUI levelText;
    [SerializeField] TextMeshProUGUI partsText;
    [SerializeField] TextMeshProUGUI priceText;

    /// <summary>
    /// Shows the slot's item; hides the header for no slot or an empty one.
    /// </summary>
    public void UpdateHeader(InventorySlotBtn slot)
    {
        if (slot == null || slot.item == null)
        {
            content.SetActive(false);
            return;
        }
        EquipmentScriptableObj item = slot.item;
        var data = DataController.Instance.GetEquipmentData(item.TypeName);
        content.SetActive(true);
        itemImage.sprite = data.level == 0 ? item.ItemSpriteBlueprint : item.ItemSprite;
        nameText.text = item.TypeName.ToString();
        levelText.text = data.level.ToString();
        partsText.text = data.Stuck + "/" + item.EquipmentLevelsList[data.level].StuckToUpgrade;
        priceText.text = EconomicsManager.Instance.GetEquipmentPrice(item.TypeName, data.level).ToString();
    }
}
