/*
 * Drives one equipment card in the inventory UI, showing an item as empty, as a locked blueprint,
 * or as owned with its level, equip state and progress toward the next upgrade. Assigning
 * slotState redraws the card through UpdateSlotState, which then calls UpdateSlot and UpdateTexts,
 * all reading progress from InventoryManager. Clicks work in two steps: the first selects this
 * card and deselects other cards in both the main inventory and the backpack grid, and a second
 * click adds the item to the backpack or removes it, depending on the slot variant. Header slots
 * ignore clicks.
 */
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using DataContainerJson;

public class InventorySlotBtn : MonoBehaviour
{
    bool selected;
    public SlotVariant slotVariant;
    public EquipmentScriptableObj item;

    [SerializeField] Image emptyBackground;
    [SerializeField] Image shadow;
    [SerializeField] Image cardBackground;
    [SerializeField] Image itemBackground;
    [SerializeField] Image itemImage;
    [SerializeField] TextMeshProUGUI levelTxt;
    [SerializeField] TextMeshProUGUI stuckNumText;

    [SerializeField] GameObject isApplyedObject;

    [SerializeField] GameObject progressBar;
    [SerializeField] RectTransform progressBarFill;
    [SerializeField] Image progressBarUpArrow;

    [SerializeField] GameObject equip;
    [SerializeField] GameObject unequip;

    [HideInInspector]
    public bool canUpgrade;

    ScriptableObjects.CarProperties props;
    System.Collections.Generic.List<EquipmentInfo> itemsInfo;

    SlotState _slotState;
    /// <summary>
    /// The setter redraws on every assignment, even when the state does not change.
    /// </summary>
    public SlotState slotState
    {
        get { return _slotState; }
        set
        {
            _slotState = value;
            UpdateSlotState();
        }
    }
    internal void AddItem(EquipmentScriptableObj itemToAdd)
    {
        item = itemToAdd;

        // Level 0 shows the card as Locked with the blueprint sprite; any higher level shows it as
        // Normal.
        if (InventoryManager.Instance.GetCurrentEquipmentData(item).level == 0)
        {
            itemImage.color = Color.white;
            slotState = SlotState.Locked;
        }
        else slotState = SlotState.Normal;
    }
    internal void UpdateSlotState()
    {
        int level = 0;
        // Level stays 0 when there is no item or InventoryManager has no progress for it.
        if (item != null && InventoryManager.Instance.GetCurrentEquipmentData(item) != null) level = InventoryManager.Instance.GetCurrentEquipmentData(item).level;
        switch (_slotState)
        {
            case SlotState.Empty:
                // Clearing the item here makes UpdateSlot, and with it UpdateTexts, return without
                // doing anything.
                item = null;
                itemImage.sprite = null;
                itemImage.enabled = false;
                emptyBackground.enabled = true;
                cardBackground.enabled = false;
                levelTxt.enabled = false;
                itemBackground.enabled = false;
                progressBar.SetActive(false);
                shadow.enabled = false;
                isApplyedObject.SetActive(false);
                break;
            case SlotState.Normal:
                itemImage.sprite = item.ItemSprite;
                itemImage.enabled = true;
                emptyBackground.enabled = true;
                cardBackground.enabled = true;
                levelTxt.enabled = true;
                levelTxt.text = "" + level;
                itemBackground.enabled = true;
                shadow.enabled = selected;
                // The progress bar only appears on Inventory-variant cards.
                progressBar.SetActive(slotVariant == SlotVariant.Inventory ? true : false);
                isApplyedObject.SetActive(false);
                break;
            case SlotState.Locked:
                itemImage.sprite = item.ItemSpriteBlueprint;
                itemImage.enabled = true;
                emptyBackground.enabled = true;
                cardBackground.enabled = true;
                levelTxt.enabled = false;
                itemBackground.enabled = false;

                shadow.enabled = selected;
                progressBar.SetActive(slotVariant == SlotVariant.Inventory ? true : false);
                isApplyedObject.SetActive(false);
                break;
            default:
                break;
        }
        UpdateSlot();
    }
    internal void UpdateSlot()
    {
        if (item == null)
        {
            return;
        }
        // Equipped is marked only on Inventory-variant cards; cards of other variants never show
        // the applied marker.
        bool isEqiped = InventoryManager.Instance.GetCurrentEquipmentData(item).Equipped && slotVariant == SlotVariant.Inventory;
        isApplyedObject.SetActive(isEqiped);

        // Equip and unequip buttons are refreshed only for a selected Normal card.
        if (slotState == SlotState.Normal)
            if (selected)
            {
                unequip.SetActive(slotVariant == SlotVariant.Equiped);
                equip.SetActive(!isEqiped && slotVariant == SlotVariant.Inventory);
            }

        // The level picks the card colour, clamped to the last colour: level 7 with five colours
        // uses index 4.
        int colorIdx = Mathf.Clamp(InventoryManager.Instance.GetCurrentEquipmentData(item).level, 0,
            InventoryManager.Instance.equipmentLevelColors.Length - 1);
        cardBackground.color = InventoryManager.Instance.equipmentLevelColors[colorIdx];

        UpdateTexts();
    }

    private void Awake()
    {
        // Requires DataController at Awake; the cached list is replaced again on each upgrade.
        props = DataController.Instance.GetCurrentCarProperties();
        itemsInfo = props.InventoryEquipment;
    }

    private void Start()
    {
        
    }

    internal void Emptify()
    {
        // The state is set before Deselect, so the card is already cleared when InventoryManager
        // is told.
        slotState = SlotState.Empty;
        Deselect();
    }

    void OnDisable()
    {
    }
    internal void OnItemUpgrade(EquipmentData perkData)
    {
        if (item == null)
        {
            return;
        }
        // Reloaded from the current car rather than relying on the properties cached in Awake.
        props = DataController.Instance.GetCurrentCarProperties();
        itemsInfo = props.InventoryEquipment;
        if (perkData.TypeName == item.TypeName)
        {
            var data = System.Linq.Enumerable.FirstOrDefault(itemsInfo, c => c.InventoryEquipment.TypeName == perkData.TypeName);
            if (data == null)
            {
                Debug.Log(perkData.TypeName + " is null");
                return;
            }
            UpdateTexts();
            // A matching upgrade always redraws the card as Normal, which turns a Locked card into
            // an owned one.
            slotState = SlotState.Normal;
        }
    }
    void UpdateTexts()
    {
        if (item != null)
        {
            EquipmentData currentEquipmentProgress = InventoryManager.Instance.GetCurrentEquipmentData(item);
            int level = currentEquipmentProgress.level;

            levelTxt.text = level.ToString();

            // At the final level the bar is hidden and canUpgrade keeps its previous value.
            if (level == item.EquipmentLevelsList.Count - 1)
            {
                progressBar.SetActive(false);
                return;
            }

            var levelData = item.EquipmentLevelsList[level];
            float stuckToCompare = levelData.StuckToUpgrade;
            canUpgrade = currentEquipmentProgress.Stuck >= stuckToCompare;

            stuckNumText.text = currentEquipmentProgress.Stuck + "/" + stuckToCompare;
            // The bar shrinks from full width by the missing share of 224 units: Stuck 3 of 4
            // gives a ratio of 0.75 and a sizeDelta x of -56; the ratio is clamped so extra parts
            // never overfill the bar.
            progressBarFill.sizeDelta = new Vector2(-224 * (1 - Mathf.Clamp(currentEquipmentProgress.Stuck / stuckToCompare, 0, 1)), 48);

            // Colour index 1 marks an item that can be upgraded, index 0 one still short of parts.
            progressBarFill.GetComponent<Image>().color = canUpgrade ?
                InventoryManager.Instance.progressBarColors[1] :
                InventoryManager.Instance.progressBarColors[0];

            progressBarUpArrow.enabled = canUpgrade;
        }
    }
    public void AddItemToBackpack()
    {
        if (item != null)
        {
            Inventory inventoryMain = InventoryManager.Instance.InventoryMain;

            // The first click only selects; the item goes to the backpack on a click while the
            // card is already selected.
            if (!selected)
            {
                Select();
                DeselectOthers(inventoryMain, item);
                DeselectOthers(InventoryManager.Instance.InventoryBackpackGrid, item);
            }
            else
            {
                InventoryManager.Instance.AddItemToBackpack(item);
            }
        }
    }
    internal void Deselect()
    {
        cardBackground.transform.localScale = Vector3.one;
        unequip.SetActive(false);
        equip.SetActive(false);
        shadow.enabled = false;
        selected = false;
        InventoryManager.Instance.Deselect(this);
    }
    internal void Select()
    {
        // Selection enlarges the card by 15 percent; Deselect restores scale one.
        float scaleToApply = 1.15f;
        cardBackground.transform.localScale = new Vector3(scaleToApply, scaleToApply, scaleToApply);
        if (slotState == SlotState.Normal)
        {
            unequip.SetActive(slotVariant == SlotVariant.Equiped);
            // Equip is offered only when the applied marker is off, meaning the item is not
            // already equipped.
            equip.SetActive((slotVariant == SlotVariant.Inventory) && !isApplyedObject.activeSelf);
        }
        shadow.enabled = true;
        selected = true;
        InventoryManager.Instance.ItemWasSelected(this);
    }
    public void DeselectOthers(Inventory inventory, EquipmentScriptableObj Item)
    {
        // Slots are deselected by item, so slots holding the same item as this one are skipped.
        for (int i = 0; i < inventory.SlotBtns.Length; i++)
            if (inventory.SlotBtns[i].item != Item) inventory.DeselectItem(inventory.SlotBtns[i].item);
    }

    public void OnClick()
    {
        switch (slotVariant)
        {
            case SlotVariant.Header:
                break;
            case SlotVariant.Inventory:
                AddItemToBackpack();
                break;
            case SlotVariant.Equiped:
                RemoveItemFromBackpack();
                break;
            default:
                break;
        }
    }
    public void RemoveItemFromBackpack()
    {
        if (item != null)
        {
            Inventory inventoryBackpackGrid = InventoryManager.Instance.InventoryBackpackGrid;
            if (!selected)
            {
                Select();
                DeselectOthers(inventoryBackpackGrid, item);
                DeselectOthers(InventoryManager.Instance.InventoryMain, item);

            }
            else
            {
                // Deselect runs before removal, so the selection state of this card and of
                // InventoryManager is cleared first.
                Deselect();
                InventoryManager.Instance.RemoveItemFromBackpack(item);
            }
        }
    }
    public void OnNotEnoughBlueprintParts()
    {
        // Plays the shake trigger on the progress bar's Animator.
        progressBar.GetComponent<Animator>().SetTrigger("shake");
    }
}
