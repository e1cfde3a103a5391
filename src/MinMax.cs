/*
 * Serializable pair of float bounds; nothing keeps Min at or below Max.
 */
using UnityEngine;

[System.Serializable]
public class MinMax
{
    public float Min;
    public float Max;
}
