/*
 * Serializable settings for one coin type: its item, reward share, value and count.
 */
using UnityEngine;

[System.Serializable]
public class Denomination
{
    public ConsumableItemsEnum denomination;
    [Range(0.0f, 1.0f)]
    public float Percent;
    public float Value;
    public float Amount;
}
