/*
 * Assigns an item type and a value to each coin slot of a level, using the slot list of the
 * ConsumableItemsSystem on the same object. Awake fetches that system; Start runs only when a
 * SceneController exists, and it records the equipped items from DataController before it hands
 * out EconomicsManager's denominations to the slots in list order. Slots marked Fixed keep their
 * own item and do not count toward a denomination's Amount, and a fixed Nitro slot is cleared
 * unless NitroTimer is equipped. Other slots may roll into a blueprint instead of a coin.
 * CalcualteRewards is a separate helper that spreads a reward over distance steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataContainerJson;

public class CoinDispenser : MonoBehaviour
{
    /// <summary>
    /// Probability from 0 to 1 that a non-fixed slot rolls into a blueprint; it is compared against
    /// Random.Range(0, 1).
    /// </summary>
    public float BluePrintSpawnChance = 0.01f;
    /// <summary>
    /// A blueprint roll is kept only in slots whose index is greater than this.
    /// </summary>
    public int BlueprintSpawnFrom = 50;
    private ConsumableItemsSystem itemsSystem;
    /// <summary>
    /// Holds the same list object as the item system's SetTypeList, so values written through it
    /// change the entries that system holds.
    /// </summary>
    private List<SetItemType> CoinTypeList;
    public Color GizmoColor = new Color32(255, 180, 20, 10);
    public List<EquipmentEnum> ActiveEquipment = new List<EquipmentEnum>();
    public List<ConsumableItemsEnum> FixedItemList = new List<ConsumableItemsEnum>();
    public List<float> CoinValueList { get; set; }

    public void SetActiveEquipment()
    {
        if (DataController.Instance == null)
        {
            return;
        }
        // Collects the type of every equipped entry; SetCoinDenominations reads this list to
        // decide whether fixed Nitro slots stay.
        List<EquipmentData> list = DataController.Instance.GetCarData().InventoryEquipment;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Equipped)
            {
                ActiveEquipment.Add(list[i].TypeName);
            }
        }
    }

    public List<float> CalcualteRewards(float reward, float parts, float MaxDistance, float prevMaxDistance, float delta)
    {
        // Example: reward 100, parts 10, MaxDistance 30, prevMaxDistance 10 and delta 10 visit
        // distances 30 and 20, giving 10 × 30/40 × 2 = 15 and 10 × 20/40 × 2 = 10. delta must be
        // positive for the loop to end, and the list is empty when MaxDistance ≤ prevMaxDistance.
        CoinValueList = new List<float>();

        for (float distance = MaxDistance; distance > prevMaxDistance; distance -= delta)
        {         
            CoinValueList.Add(reward / parts * (distance / (MaxDistance + prevMaxDistance)) * 2);
        }
        return CoinValueList;
    }

    private void OnEnable()
    {
        if (SceneController.Instance != null)
        {
            SceneController.Instance.AfterSceneLoad += OnAfterSceneLoad;
        }
    }

    private void OnDisable()
    {
        if (SceneController.Instance != null)
        {
            SceneController.Instance.AfterSceneLoad -= OnAfterSceneLoad;
        }
    }

    private void OnAfterSceneLoad(SceneNamesEnum name)
    {
    }

    private void Awake()
    {
        itemsSystem = GetComponent<ConsumableItemsSystem>();
    }

    void Start()
    {
        if (SceneController.Instance != null)
        {
            SetActiveEquipment();
            SetCoinDenominations();
        }
    }

    /// <summary>
    /// Returns the Value of the first denomination for this item, truncated to int, or 0 when no
    /// denomination matches.
    /// </summary>
    int GetDenominationValue(ConsumableItemsEnum item)
    {
        for (int i = 0; i < EconomicsManager.Instance.DenominationList.Count; i++)
        {
            if (EconomicsManager.Instance.DenominationList[i].denomination == item)
            {
                return (int)EconomicsManager.Instance.DenominationList[i].Value;
            }
        }
        return 0;
    }

    bool TryToSetBlueprint(SetItemType coinType, float spawnChance)
    {
        if (UnityEngine.Random.Range(0f, 1f) < spawnChance)
        {
            // A blueprint slot carries value 0; the caller decides whether the blueprint is kept.
            int bluePrintReward = 0;
            coinType.Value = bluePrintReward;
            coinType.ItemTypeEnum = ConsumableItemsEnum.Blueprint;
            return true;
        }
        return false;
    }

    void SetCoinDenominations()
    {
        CoinTypeList = itemsSystem.SetTypeList;
        List<Denomination> denominations = EconomicsManager.Instance.DenominationList;
        // Slot index where the current denomination starts; it grows by one for each fixed slot
        // skipped and by Amount after each denomination.
        int offset = 0;
        int amountAllCoins = CoinTypeList.Count;
        for (int i = 0; i < denominations.Count; i++)
        {
            for (int j = 0; j < denominations[i].Amount; j++)
            {
                // Stops filling this denomination once the slot index passes the end of the slot
                // list.
                if (j + offset > amountAllCoins - 1)
                {
                    break;
                }
                // Example with Amount 3 and slot 1 fixed: slot 0 gets the coin, slot 1 is skipped
                // (offset becomes 1 and j steps back), slots 2 and 3 get the coin, and offset ends
                // at 1 + 3 = 4.
                if (CoinTypeList[j + offset].Fixed)
                {
                    if (CoinTypeList[j + offset].ItemTypeEnum == ConsumableItemsEnum.Nitro)
                    {
                        bool enabled = false;
                        for (int k = 0; k < ActiveEquipment.Count; k++)
                        {
                            if (ActiveEquipment[k] == EquipmentEnum.NitroTimer)
                            {
                                enabled = true;
                            }
                        }
                        if (!enabled)
                        {
                            CoinTypeList[j + offset].ItemTypeEnum = ConsumableItemsEnum.None;
                        }
                    }
                    // Only item types ordered after None get a value, so a Nitro slot that was
                    // just cleared keeps whatever value it had before.
                    if (CoinTypeList[j + offset].ItemTypeEnum > ConsumableItemsEnum.None)
                    {
                        CoinTypeList[j + offset].Value = GetDenominationValue(CoinTypeList[j + offset].ItemTypeEnum);
                    }                   
                    offset++;
                    j--;
                }
                else
                {
                    // The blueprint roll runs first and may already have rewritten the slot. The
                    // denomination overwrites it when the roll fails or when the index is at or
                    // below BlueprintSpawnFrom.
                    if (!(TryToSetBlueprint(CoinTypeList[j + offset], BluePrintSpawnChance) && (j + offset > BlueprintSpawnFrom)))
                    {
                        CoinTypeList[j + offset].Value = (int)denominations[i].Value;
                        CoinTypeList[j + offset].ItemTypeEnum = denominations[i].denomination;
                    }
                }
            }
            offset += (int)denominations[i].Amount;
        }
    }
}
