/// <summary>
/// Where an inventory slot sits.
/// </summary>
public enum SlotVariant
{
    Inventory,
    Equiped,
    Header
}
