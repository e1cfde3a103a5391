/*
 * Handles the vehicle touching pickups: triggers on ScanLayer that carry an ItemType are hidden,
 * their spawn record is marked picked up, and the item's effect is applied. Jerrycans refill fuel
 * and restart a stopped engine, nitro enables boost on CarEquipment, and blueprints and coins go
 * to EconomicsManager and QuestManager. ItemDetectEvent reports each kind except blueprints to
 * listeners such as ConsumableCollectedEffect.
 */
using System;
using UnityEngine;
using NWH.VehiclePhysics;

public class ItemsDetector : MonoBehaviour
{
    private VehicleController vc;
    public LayerMask ScanLayer;
    public Action<ConsumableItemsEnum> ItemDetectEvent;
    Coroutine nitroCoroutine;
    CarEquipment equipment;

    void Start()
    {
        vc = GetComponent<VehicleController>();
        equipment = GetComponent<CarEquipment>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Mask test, e.g. layer 8 checks bit 1<<8 = 256; a zero result means this collider's layer
        // is not scanned.
        if (((1 << other.gameObject.layer) & ScanLayer.value) == 0)
            return;

        ItemType item = other.GetComponent<ItemType>();
        if (item == null)
            return;

        switch (item.ItemTypeEnum)
        {
            //handle jerrycan
            case ConsumableItemsEnum.Jerrycan:
                // Reset(true) refills to MaxAmount and marks the fuel active, so burning resumes.
                vc.fuel.Reset(true);
                other.gameObject.SetActive(false);
                SetObjDetails(item);
                if (ItemDetectEvent != null)
                    ItemDetectEvent(item.ItemTypeEnum);
                
                // The refill alone does not start the engine, so a stopped engine is started here.
                if (!vc.engine.IsRunning)
                {
                    vc.engine.Start();
                }
                break;
            case ConsumableItemsEnum.Nitro:
                other.gameObject.SetActive(false);
                SetObjDetails(item);
                // item.Value is passed on as the nitro amount; ItemType defaults Value to 10.
                equipment.EnableNitro(item.Value);
                if (ItemDetectEvent != null)
                    ItemDetectEvent(item.ItemTypeEnum);
                break;
            case ConsumableItemsEnum.Blueprint:
                other.gameObject.SetActive(false);
                SetObjDetails(item);
                // Blueprints raise no ItemDetectEvent, so no pickup effect plays for them.
                SetBlueprints();
                QuestManager.Instance?.OnBlueprintPickedUp(1);
                break;
            //Handle coins
            default:
                // Every other kind is treated as coins worth item.Value.
                other.gameObject.SetActive(false);
                SetObjDetails(item);
                SetCoins(item.Value);
                ItemDetectEvent?.Invoke(item.ItemTypeEnum);
                break;
        }

        other.gameObject.SetActive(false);
    }

    void SetCoins(int value)
    {
        // Without an EconomicsManager the coins are not added, but the quest still counts them.
        if (EconomicsManager.Instance != null)
            EconomicsManager.Instance.CoinsCount += value;

        QuestManager.Instance?.OnCoinPickedUp(value);
    }

    void SetBlueprints()
    {
        EconomicsManager.Instance?.AddBlueprint(1);
    }

    void SetObjDetails(ItemType type)
    {
        // Marks the spawn record picked up and no longer spawned, and drops its object link.
        type.SetItemTypeLink.SpawnedObjDetails.IsPickedUp = true;
        type.SetItemTypeLink.SpawnedObjDetails.IsSpawned = false;
        type.SetItemTypeLink.SpawnedObjDetails.SpawnedObjLink = null;
    }
}
