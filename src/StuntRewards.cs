/*
 * Serializable multipliers that GetStuntsBonus applies to jump distance and flip counts.
 */
using UnityEngine;

[System.Serializable]
public class StuntRewards
{
    public float JumpValue = 0.5f;
    public int FlipValue = 100;
}
