/// <summary>
/// Pickups on the track; None (0) is an empty slot.
/// </summary>
public enum ConsumableItemsEnum
{
    None = 0,
    CoinBronze,
    CoinSilver,
    CoinGold,
    Jerrycan,
    Nitro,
    Blueprint
}
