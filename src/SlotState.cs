/// <summary>
/// What an inventory slot shows.
/// </summary>
public enum SlotState
{
    Empty,
    Normal,
    Locked
}
