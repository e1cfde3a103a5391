/*
 * Coordinates two garage inventories for the current car. InventoryMain lists all of the car's
 * equipment, and InventoryBackpackGrid lists the items that saved data marks as Equipped. Each
 * spawn from the CarSwitcher rebuilds both grids. Equipping, unequipping and upgrading change the
 * EquipmentData that DataController holds, save it, and raise CarEquipmentUpgradeEvent so that
 * EquipmentInstantiator models refresh. QuestManager is then told what changed.
 */
using ScriptableObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DataContainerJson;

public class InventoryManager : MonoBehaviour
{
    public Inventory InventoryMain;
    public Inventory InventoryBackpackGrid;

    [SerializeField] InventoryHeader inventoryHeader;

    List<EquipmentInfo> itemsInfo;

    [SerializeField] GarageUI garageUI;

    /// <summary>
    /// Assigned in Awake without a duplicate check, so other scripts see whichever instance woke
    /// last.
    /// </summary>
    public static InventoryManager Instance;
    public Garage.CarSwitcher switcher;
    public Color[] equipmentLevelColors;
    public GameToolkit.Localization.LocalizedText[] equipmentLevelTexts;
    public Color[] progressBarColors;

    [HideInInspector]
    public InventorySlotBtn selectedSlot;

    /// <summary>
    /// Raised on every vehicle spawn and after each equip or unequip; EquipmentInstantiator
    /// subscribes to it.
    /// </summary>
    public Action CarEquipmentUpgradeEvent;

    private void Awake()
    {
        Instance = this; 
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        switcher.CarSpawnEvent += OnVehicleSpawn;
    }
    private void OnDisable()
    {
        switcher.CarSpawnEvent -= OnVehicleSpawn;
    }
    private void OnVehicleSpawn(CarProperties obj)
    {
        RefreshInventory();
        // Selects the last slot index of the car's equipment list; for example, 3 entries select
        // slot 2. An empty list gives -1, which Inventory.SelectItem(int) does not guard.
        InventoryMain.SelectItem(obj.InventoryEquipment.Count - 1);
        // The car on show, new or kept from an earlier showing, gets its models from its own data.
        CarEquipmentUpgraded();
    }
    public void RefreshInventory()
    {
        // Both grids are cleared first so that no items from the previous car remain. Without
        // this, Inventory.AddItem would reject items still present as duplicates.
        InventoryMain.RemoveAllItems();
        InventoryBackpackGrid.RemoveAllItems();
        FillInventoryGrid();
    }
    public void UpdateInventory()
    {
        OnVehicleSpawn(switcher.currentCarProps);
    }
    /// <summary>
    /// The main grid gets the car's items in list order. The backpack gets, for each saved
    /// EquipmentData flagged Equipped, the car item with the same TypeName, and that entry is
    /// skipped if no such item exists. Items beyond the slot count are dropped, because AddItem
    /// returns false for them.
    /// </summary>
    public void FillInventoryGrid()
    {
        CarProperties currentCarProps = DataController.Instance.GetCurrentCarProperties();
        itemsInfo = currentCarProps.InventoryEquipment;

        List<EquipmentData> invEquipment = DataController.Instance.GetCarData().InventoryEquipment;

        for (int i = 0; i < currentCarProps.InventoryEquipment.Count; i++)
        {
            InventoryMain.AddItem(currentCarProps.InventoryEquipment[i].InventoryEquipment);
        }


        for(int i = 0;i < invEquipment.Count; i++)
        {
            if (invEquipment[i].Equipped == true)
            {
                var inventoryEquipment = currentCarProps.InventoryEquipment.FirstOrDefault((cw) => { return cw.InventoryEquipment.TypeName == invEquipment[i].TypeName; });
                if (inventoryEquipment != null)
                {
                    InventoryBackpackGrid.AddItem(inventoryEquipment.InventoryEquipment);

                }
            }
        }

        // Re-checked after the grids are filled so the garage UI can reflect whether any slot can
        // be upgraded.
        garageUI.EquipmentCanBeUpgraded();
    }
    public void RemoveItemFromBackpack(EquipmentScriptableObj item)
    {
        InventoryBackpackGrid.RemoveItem(item);
        // The backpack slot is emptied and the flag cleared before InventoryMain.UpdateItem runs,
        // so the main slot refreshes with the unequipped state.
        GetCurrentEquipmentData(item).Equipped = false;

        InventoryMain.UpdateItem(item);
        DataController.Instance.SaveGameData();
        CarEquipmentUpgraded();
        QuestManager.Instance.OnEquipmentEquipped(GetCurrentEquipmentData(item).TypeName, false);
        InventoryMain.SelectItem(item);
    }
    public void AddItemToBackpack(EquipmentScriptableObj item)
    {
        // Items at level 0 are never equipped. The Equipped flag, save, event and quest call
        // happen only when the backpack accepts the item, which means it is not a duplicate and a
        // slot is free.
        if(GetCurrentEquipmentData(item).level != 0)
        {
            if (InventoryBackpackGrid.AddItem(item))
            {
                GetCurrentEquipmentData(item).Equipped = true;
                InventoryMain.UpdateItem(item);
                DataController.Instance.SaveGameData();
                CarEquipmentUpgraded();
                QuestManager.Instance.OnEquipmentEquipped(GetCurrentEquipmentData(item).TypeName, true);
            }
        }
    }

    void CarEquipmentUpgraded()
    {
        CarEquipmentUpgradeEvent?.Invoke();
    }

    public EquipmentData GetCurrentEquipmentData(EquipmentScriptableObj item)
    {
        // The lookup is by TypeName, so two assets sharing a TypeName share one saved record.
        return DataController.Instance.GetEquipmentData(item.TypeName);
    }

    /// <summary>
    /// Upgrades the selected item one level when enough Stuck has been collected and
    /// EconomicsManager.BuyEquipment succeeds. After either outcome, it tries to equip the item and
    /// then saves. An early return skips both the equip and the save.
    /// </summary>
    public void UpgradeSelectedItem()
    {
        if(selectedSlot == null)
        {
            return;
        }
        EquipmentData equipmentData = DataController.Instance.GetEquipmentData(selectedSlot.item.TypeName);
        if(equipmentData == null)
        {
            return;
        }
        int currLevel = equipmentData.level;
        // The last index of EquipmentLevelsList is the maximum level; with 4 levels, level 3
        // returns here before any Stuck or money is spent.
        if(currLevel == selectedSlot.item.EquipmentLevelsList.Count - 1 )
        {
            return;
        }
        // Example: at level 1 with Stuck 12 and a StuckToUpgrade of 10, a successful purchase
        // leaves Stuck 2 and level 2.
        if (equipmentData.Stuck >= selectedSlot.item.EquipmentLevelsList[currLevel].StuckToUpgrade)
        {
            if (EconomicsManager.Instance.BuyEquipment(selectedSlot.item.TypeName))
            {
                equipmentData.Stuck -= selectedSlot.item.EquipmentLevelsList[currLevel].StuckToUpgrade;
                equipmentData.level++;

                // Both grids are searched by TypeName among non-empty slots, because the item may
                // appear in either grid or in both.
                InventorySlotBtn inventorySlotOnMain = InventoryMain.SlotBtns.FirstOrDefault((sb) =>{return sb.slotState != SlotState.Empty && sb.item.TypeName == equipmentData.TypeName;});
                InventorySlotBtn inventorySlotOnBackpack = InventoryBackpackGrid.SlotBtns.FirstOrDefault((sb) => { return sb.slotState != SlotState.Empty && sb.item.TypeName == equipmentData.TypeName; });

                if(inventorySlotOnMain != null)
                {
                    inventorySlotOnMain.OnItemUpgrade(equipmentData);
                }
                if(inventorySlotOnBackpack != null)
                {
                    inventorySlotOnBackpack.OnItemUpgrade(equipmentData);
                }

                // The header receives the main-grid slot, which is null when no slot there
                // matched.
                inventoryHeader.UpdateHeader(inventorySlotOnMain);

                garageUI.OnCarEquipmentUpgrade();

                QuestManager.Instance.OnEquipmentUpgraded(equipmentData.TypeName, equipmentData);
            }
        }
        else
        {
            InventorySlotBtn inventorySlotOnMain = InventoryMain.SlotBtns.FirstOrDefault((sb) => { return sb.slotState != SlotState.Empty && sb.item.TypeName == equipmentData.TypeName; });
            if(inventorySlotOnMain != null)
            {
                inventorySlotOnMain.OnNotEnoughBlueprintParts();
            }
        }

        // Runs whether or not the upgrade happened, so an item above level 0 is also equipped if
        // the backpack has room.
        AddItemToBackpack(selectedSlot.item);
        DataController.Instance.SaveGameData();
    }

    internal void ItemWasSelected(InventorySlotBtn slot)
    {
        // Stored for UpgradeSelectedItem, which acts on this slot.
        selectedSlot = slot;
        inventoryHeader.UpdateHeader(slot);
    }

    internal void Deselect(InventorySlotBtn inventorySlotBtn)
    {
    }

    internal void ItemCanBeUpgraded()
    {
        garageUI.EquipmentCanBeUpgraded();
    }
    internal void AddRandomBlueprints(int value)
    {
    }
}
