/*
 * Keeps a fixed array of InventorySlotBtn slots and puts each EquipmentScriptableObj in at most
 * one of them. Adding, removing, selecting and deselecting find the matching slot by reference and
 * pass the action to that slot. UpdateItem is the exception and matches by TypeName.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public int NumItemSlots = 3;
    [SerializeField]
    public InventorySlotBtn[] SlotBtns;
    /// <summary>
    /// Odin editor button that fills SlotBtns from the child InventorySlotBtn components, in
    /// hierarchy order.
    /// </summary>
    [Button]
    void FillSlotContainers()
    {
        SlotBtns = gameObject.GetComponentsInChildren<InventorySlotBtn>();
    }

    /// <summary>
    /// Returns false for a duplicate or when every slot is taken. Otherwise the item goes into the
    /// first slot whose item is null. Example: with slots holding A, empty, B, adding C fills slot
    /// 1. A null item always returns false, because CheckForDublicate matches it against any empty
    /// slot.
    /// </summary>
    public bool AddItem(EquipmentScriptableObj itemToAdd)
    {
        if (CheckForDublicate(itemToAdd))
        {
            return false;
        }

        for(int i = 0;i < SlotBtns.Length; i++)
        {
            if (SlotBtns[i].item == null)
            {
                SlotBtns[i].AddItem(itemToAdd);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Empties only the first slot that holds the item; if no slot holds it, nothing happens.
    /// </summary>
    public void RemoveItem(EquipmentScriptableObj itemToRemove)
    {
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            if (SlotBtns[i].item == itemToRemove)
            {
                SlotBtns[i].Emptify();
                return;
            }
        }
    }
    public void RemoveAllItems()
    {
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            SlotBtns[i].Emptify();
        }
    }

    /// <summary>
    /// The index is not range-checked. When the indexed slot is empty, its null item is passed on,
    /// and the first empty slot is selected.
    /// </summary>
    public void SelectItem(int index)
    {
        SelectItem(SlotBtns[index].item);
    }

    public void SelectItem(EquipmentScriptableObj itemToSelect)
    {
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            if (SlotBtns[i].item == itemToSelect)
            {
                SlotBtns[i].Select();
                return;
            }
        }
    }
    public void DeselectItem(EquipmentScriptableObj itemToDeselect)
    {
        // Unlike SelectItem, a null item is ignored here rather than being matched to an empty
        // slot.
        if (itemToDeselect == null)
        {
            return;
        }
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            if (SlotBtns[i].item == itemToDeselect)
            {
                SlotBtns[i].Deselect();
                return;
            }
        }
    }

    public bool CheckForDublicate(EquipmentScriptableObj itemToAdd)
    {
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            if(SlotBtns[i].item == itemToAdd)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true as soon as any one slot reports canUpgrade. Returns false when there are no
    /// slots.
    /// </summary>
    public bool CheckIfAnyCanBeUpgraded()
    {
        for (int i = 0; i < SlotBtns.Length; i++)
        {
            if(SlotBtns[i].canUpgrade)
            {
                return true;  
            }
        }

        return false;
    }

    public void UpdateItem(EquipmentScriptableObj item)
    {
        // Matches by TypeName, skipping empty slots; with no matching slot nothing is updated.
        SlotBtns.FirstOrDefault((slot) => { return slot.item != null && slot.item.TypeName == item.TypeName; })?.UpdateSlotState();
    }
}
