/*
 * Serializable record of one spawn point: whether its item is spawned or picked up, and the live
 * object.
 */
using UnityEngine;

[System.Serializable]
public class SpawnedItemDetails
{
    public bool IsSpawned = false;
    public bool IsPickedUp = false;
    public GameObject SpawnedObjLink;
}
