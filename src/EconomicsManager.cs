/*
 * Handles currency as a singleton. The coin balance is read and written through CoinsCount, which
 * stores it on DataController and raises CoinsAmountChangedEvent on every write. The purchase
 * methods look up a price on the current car's properties and subtract it when the balance covers
 * it; otherwise they invoke DelegateNotEnoughCoins and return false. Blueprints arrive through
 * AddBlueprint, which picks a type with BlueprintRandomizer, saves it, tallies it and notifies
 * listeners. DenominationList describes how Reward splits into coin sizes; CalculateCoinsAmount
 * fills in its counts, and CoinDispenser reads them.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using System;

//All economics and monetization are here

public class EconomicsManager : MonoBehaviour
{
    /// <summary>
    /// Total value that CalculateCoinsAmount splits into coins; CalculateRestCoins measures its
    /// leftover against it.
    /// </summary>
    public int Reward = 100000;
    [SerializeField, ArrayElementTitle("denomination")]public List<Denomination> DenominationList = new List<Denomination>();
    public static EconomicsManager Instance;

    public delegate void BlueprintPickedUpDelegate(EquipmentEnum blueprint, int value);
    public delegate void NotEnoughCoinsDelegate();
    public event Action<int> CoinsAmountChangedEvent;
    public event BlueprintPickedUpDelegate BluePrintPickedUpEvent;
    /// <summary>
    /// This is a plain delegate field, not an event, so other classes can assign or invoke it
    /// directly; CoinDisplay adds its shake handler here.
    /// </summary>
    public NotEnoughCoinsDelegate DelegateNotEnoughCoins;

    public StuntRewards Stunts;
    public BlueprintTypeRandomizer BlueprintRandomizer;

    /// <summary>
    /// Maps each blueprint type to its collected count; it stays null until
    /// AddBlueprintToDictionary first runs.
    /// </summary>
    public Dictionary<EquipmentEnum, int> CollectedBlueprints;

    void Awake()
    {
        // The first instance claims the singleton, and any later duplicate destroys its whole
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    //good for UI
    public List<Denomination> CalculateCoinsAmount(out float sum, out float coinsSum)
    {
        // Coin count per denomination is round(Reward / Value × Percent): Reward 100000, Value 10
        // and Percent 0.5 give 5000 coins worth 50000. A Value of 0 makes the float division
        // infinite. Amount is written back into the shared list entries. sum is the value actually
        // covered after rounding, and coinsSum is the total coin count.
        float totalValue = 0;
        float totalCoins = 0;
        for (int i = 0; i < DenominationList.Count; i++)
        {
            float CoinsValue = 0;
            CoinsValue = Reward / DenominationList[i].Value;
            DenominationList[i].Amount = Mathf.Round(CoinsValue * DenominationList[i].Percent);
            totalValue += DenominationList[i].Amount * DenominationList[i].Value;
            totalCoins += DenominationList[i].Amount;
        }
        sum = totalValue;
        coinsSum = totalCoins;
        return DenominationList;
    }

    //pay for upgrades before the race
    public float GetEquipmentPrice(EquipmentEnum equipmentType, int level)
    {
        var props = DataController.Instance.GetCurrentCarProperties();

        List<int> PriceList = new List<int>();
        float price = 0;

        List<EquipmentInfo> eqInfo = props.InventoryEquipment;
        for (int i = 0; i < eqInfo.Count; i++)
        {
            if (eqInfo[i].InventoryEquipment.TypeName == equipmentType)
            {
                var plData = DataController.Instance.GetEquipmentData(equipmentType);

                PriceList = eqInfo[i].Prices;
                // level is clamped, so levels past the end pay the last price; the method returns
                // 0 when the car's inventory has no entry of this type.
                price = PriceList[Mathf.Clamp(level, 0, PriceList.Count - 1)];
                break;
            }
        }
        return price;
    }

    public bool BuyUpgrade(int grade, CarComponentsEnum component)
    {
        var props = DataController.Instance.GetCurrentCarProperties();
        List<VehicleUpgradePrices> compListInfo = props.ComponentsPrices;
        for (int i = 0; i < compListInfo.Count; i++)
        {
            if (compListInfo[i].CarComponent == component)
            {
                // grade indexes Prices without a clamp, so it must be a valid index or the list
                // indexer throws.
                int price = compListInfo[i].Prices[grade].Price;
                // When the balance is short, the loop keeps scanning. If it ends, whether no entry
                // matched or none was affordable, DelegateNotEnoughCoins fires.
                if (CoinsCount >= price)
                {
                    // Writing through CoinsCount stores the new balance on DataController and
                    // raises CoinsAmountChangedEvent.
                    CoinsCount -= price;
                    return true;
                }
            }
        }
        DelegateNotEnoughCoins?.Invoke();
        return false;
    }

    //pay for vehicle's slots in inventory before the race
    public bool BuyEquipment(EquipmentEnum equipmentType)
    {
        var props = DataController.Instance.GetCurrentCarProperties();

        List<EquipmentInfo> eqInfo = props.InventoryEquipment;
        for (int i = 0; i < eqInfo.Count; i++)
        {
            if (eqInfo[i].InventoryEquipment.TypeName == equipmentType)
            {
                var plData = DataController.Instance.GetEquipmentData(equipmentType);

                // The price index is the equipment's current level from DataController, with no
                // clamp.
                int price = eqInfo[i].Prices[plData.level];
                if (CoinsCount >= price)
                {
                    CoinsCount -= price;
                    return true;
                }
            }
        }
        DelegateNotEnoughCoins?.Invoke();
        return false;
    }

    public int GetStuntsBonus()
    {
        var flipList = GameManager.Instance.StuntsDetector.SavedFlips;
        var jumpProps = GameManager.Instance.StuntsDetector.JumpProps;
        int reward = 0;

        for (int i = 0; i < flipList.Count; i++)
        {
            reward += flipList[i].Count * Stunts.FlipValue;
        }

        // Example: flips with counts 1 and 2 and FlipValue 100 give 300; a TotalDistance of 31
        // with JumpValue 0.5 gives 15.5, truncated to 15, for a total of 315.
        reward += (int)(jumpProps.TotalDistance * Stunts.JumpValue);

        return reward;
    }

    public bool BuyCurrentVehicle ()
    {
        var props = DataController.Instance.GetCurrentCarProperties();

        int price = props.Price;

        if (CoinsCount >= price)
        {
            CoinsCount -= price;
            // The vehicle is unlocked and the game saved only after the coins are deducted.
            DataController.Instance.GetCarData().Access = VehicleAccess.Unlocked;
            DataController.Instance.SaveGameData();
            return true;
        }
        DelegateNotEnoughCoins?.Invoke();
        return false;
    }

    public bool RentCurrentVehicle()
    {
        var props = DataController.Instance.GetCurrentCarProperties();

        int price = props.RentPrice;

        if (CoinsCount >= price)
        {
            CoinsCount -= price;
            // Same flow as buying, but access is set to Rented and RentPrice is charged.
            DataController.Instance.GetCarData().Access = VehicleAccess.Rented;
            DataController.Instance.SaveGameData();
            return true;
        }
        DelegateNotEnoughCoins?.Invoke();
        return false;
    }

    private float[] CalculateRestCoins()
    {
        float totalValue = 0;
        float totalCoins = 0;
        for (int i = 0; i < DenominationList.Count; i++)
        {
            totalValue += DenominationList[i].Amount * DenominationList[i].Value;
            totalCoins += DenominationList[i].Amount;
        }
        // Leftover of Reward that the current Amounts do not cover; it is negative when rounding
        // overshoots.
        float rest = Reward - totalValue;

        float[] coinquantity = new float[DenominationList.Count];

        // Reassigns DenominationList sorted by ascending Value, so coinquantity indices follow
        // that order, and every later reader of the list sees the new order.
        DenominationList = DenominationList.OrderBy(d => d.Value).ToList();

        // When even the smallest coin is below the leftover, the method returns all zeros.
        if (DenominationList[0].Value < rest)
        {
            for (int i = 0; i < coinquantity.Length; i++)
            {
                coinquantity[i] = 0;
            }
            return coinquantity;
        }
        else
        {
            // Starts at the highest value and takes a coin whenever the leftover covers it. The
            // index then steps down and is passed through Mod with Count - 1.
            int index = DenominationList.Count - 1;
            if (rest > 0)
            {
                while (rest > 0)
                {
                    if (rest >= DenominationList[index].Value)
                    {
                        coinquantity[index]++;
                        rest -= DenominationList[index].Value;
                    }
                    index--;
                    index = index.Mod(DenominationList.Count - 1);
                }
            }
            else if (rest < 0)
            {
                // A negative leftover gets a single check against the highest-value coin, with no
                // loop.
                if (rest * -1 >= DenominationList[index].Value)
                {
                    coinquantity[index]++;
                    rest += DenominationList[index].Value;
                }
                index--;
                index = index.Mod(DenominationList.Count - 1);
            }
        }
        return coinquantity;
    }

    public int CoinsCount
    {
        get
        {
            // Without a DataController, reads return 0 and writes are dropped, but the setter
            // still raises the event with that 0.
            if (DataController.Instance != null)
            {
                return DataController.Instance.CoinsProperty;
            }
            return 0;
        }

        set
        {
            if (DataController.Instance != null)
            {
                DataController.Instance.CoinsProperty = value;
            }
            CoinsAmountChangedEvent?.Invoke(CoinsCount);
        }
    }

    //Blueprint properties

    public int BlueprintsAvailable
    {
        get
        {
            int counter = 0;
            // Sums the counts of all blueprint types; CollectedBlueprints exists only after the
            // first AddBlueprint.
            foreach (var item in CollectedBlueprints)
            {
                counter += item.Value;
            }
            return counter;
        }
    }

    /// <summary>
    /// The dictionary and counters, the run's GameManager.BlueprintsPickedUp too, are updated before
    /// BluePrintPickedUpEvent fires, so handlers see the new totals.
    /// </summary>
    public void AddBlueprint(int value)
    {
        // Order is: pick a type, save it, tally it, add to the stored total, count it for the run,
        // notify listeners, then refresh the inventory.
        var item = BlueprintRandomizer.GetItemRandomized();
        DataController.Instance?.SaveBlueprint(item);
        AddBlueprintToDictionary(item, value);
        if (DataController.Instance != null)
        {
            DataController.Instance.BlueprintsProperty += value;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.BlueprintsPickedUp++;
        }
        BluePrintPickedUpEvent?.Invoke(item, value);
        if (InventoryManager.Instance != null)
        {
            InventoryManager.Instance.RefreshInventory();
        }
    }

    private void AddBlueprintToDictionary(EquipmentEnum blueprint, int value)
    {
        if (CollectedBlueprints == null)
        {
            CollectedBlueprints = new Dictionary<EquipmentEnum, int>();
        }
   
        // Scans the keys for an entry of this type and adds value to it; an unseen type is added
        // as a new key with value as its count.
        foreach (EquipmentEnum item in CollectedBlueprints.Keys)
        {
            if (item == blueprint)
            {
                CollectedBlueprints[blueprint] += value;
                return;
            }
        }

        CollectedBlueprints.Add(blueprint, value);
    }

    public void PayRewards(TaskReward[] taskRewards)
    {
        Debug.Log("PayReward");
        for (int i = 0; i < taskRewards.Length; i++)
        {
            //make choise of currency paying
            switch (taskRewards[i].currency)
            {
                case DummyCurrencyType.Soft:
                    Debug.Log("PayReward Soft");
                    CoinsCount += taskRewards[i].value;
                    break;
                case DummyCurrencyType.Blueprint:
                    Debug.Log("PayReward Blueprint");
                    AddBlueprint(taskRewards[i].value);
                    break;
                case DummyCurrencyType.Hard:
                    Debug.Log("PayReward Hard");
                    break;
                default:
                    break;
            }
        }
        // Saves once, after every reward in the array has been applied.
        DataController.Instance.SaveGameData();
    }
}
