/*
 * Drives the game through a Host that takes text commands ("play", "gas 1", "brake", "wait",
 * "restart", "revive") and returns the UI lines shown, then checks the game's singletons directly.
 * Garage starts a later launch on a fresh save and equips the chosen perks before "play", so they
 * apply to the run. The other helpers read the run's consumable points, the car's position and the
 * save's parts, and compute the stunt bonus the game should pay. The three tests cover how items
 * are laid out, shown and picked up with and without the perks, and how stunts are detected and
 * paid across game over, revive and respawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Pickups and stunts, played through the example's level.</summary>
public class PickupsTests
{
    /// <summary>A later launch, in the garage, with these perks equipped at level 1.</summary>
    static Host Garage(params EquipmentEnum[] perks)
    {
        var host = Play.InGarage();
        foreach (var perk in perks)
        {
            // Each perk is set to level 1 and equipped in the save data before any run starts.
            var data = DataController.Instance.GetEquipmentData(perk);
            data.level = 1;
            data.Equipped = true;
        }
        return host;
    }

    /// <summary>
    /// Read fresh on each access, so it always reflects the current run's points, including after a
    /// restart.
    /// </summary>
    static List<SetItemType> Points => Object.FindObjectOfType<ConsumableItemsSystem>().SetTypeList;

    /// <summary>
    /// Reads the spawner's current car each time, so it follows a car that has been respawned.
    /// </summary>
    static float CarZ => GameManager.Instance.Spawner.currentCar.transform.position.z;

    /// <summary>
    /// Sums Stuck over the active car's inventory equipment; each picked-up blueprint is expected
    /// to add one to it.
    /// </summary>
    static int Parts() => DataController.Instance.GetCarData().InventoryEquipment.Sum(e => e.Stuck);

    /// <summary>
    /// Counts every enum value from CoinBronze through CoinGold as a coin, so it depends on the
    /// coin kinds being declared next to each other.
    /// </summary>
    static bool IsCoin(ConsumableItemsEnum type) => type >= ConsumableItemsEnum.CoinBronze && type <= ConsumableItemsEnum.CoinGold;

    /// <summary>What GetStuntsBonus should pay for these flips and the run's jumps.</summary>
    static int Bonus(int flips) => flips * EconomicsManager.Instance.Stunts.FlipValue + (int)(GameManager.Instance.StuntsDetector.JumpProps.TotalDistance * EconomicsManager.Instance.Stunts.JumpValue);

    /// <summary>The coins the picked-up points were worth.</summary>
    static int PickedCoins() => Points.Where(p => p.SpawnedObjDetails.IsPickedUp && IsCoin(p.ItemTypeEnum)).Sum(p => p.Value);

    [Fact]
    public void CoinsFuelNitroAndBlueprintsAreLaidShownInViewAndPickedUpAndTheMagnetPullsCoins()
    {
        var host = Garage(EquipmentEnum.Magnet, EquipmentEnum.NitroTimer);
        int coins = DataController.Instance.CoinsProperty, parts = Parts();
        host.Execute("play");
        var car = GameManager.Instance.CurrentVehicleProperties;
        // Expands the denomination list into one entry per coin, in list order; Amounts of 3
        // bronze and 2 silver give bronze, bronze, bronze, silver, silver.
        var dealt = EconomicsManager.Instance.DenominationList.SelectMany(d => Enumerable.Repeat(d, (int)d.Amount));
        // Zip pairs non-fixed points with the dealt coins in order and stops at the shorter
        // sequence; a point must match its coin's kind and value, or be a blueprint.
        foreach (var (point, coin) in Points.Where(p => !p.Fixed).Zip(dealt))
        {
            Assert.True(point.ItemTypeEnum == coin.denomination && point.Value == coin.Value || point.ItemTypeEnum == ConsumableItemsEnum.Blueprint);
        }

        var picked = new List<ConsumableItemsEnum>();
        float fuelAtJerrycan = 0;
        // Records every picked type and takes the fuel fraction only when a jerrycan is picked.
        // Because it is later expected to be 1, the refill must already have happened when the
        // event fires.
        car.CurrentCar.GetComponent<ItemsDetector>().ItemDetectEvent += type =>
        {
            picked.Add(type);
            fuelAtJerrycan = type == ConsumableItemsEnum.Jerrycan ? car.ActiveVehicleController.fuel.Amount / car.ActiveVehicleController.fuel.MaxAmount : fuelAtJerrycan;
        };
        var lines = new List<string>();
        // Eight one-second gas commands; after each one, every spawned point must lie within 40 m
        // of the car in z, and at least one must still be ahead.
        for (int i = 0; i < 8; i++)
        {
            lines.AddRange(host.Execute("gas 1"));
            float z = CarZ;
            Assert.All(Points.Where(p => p.SpawnedObjDetails.IsSpawned), p => Assert.InRange(p.transform.position.z, z - 40, z + 40));
            Assert.Contains(Points, p => p.SpawnedObjDetails.IsSpawned && p.transform.position.z > z);
        }

        Assert.Contains(ConsumableItemsEnum.Jerrycan, picked);
        // Single throws unless exactly one child effect is named CollectedEffect.
        var effect = car.CurrentCar.GetComponentsInChildren<ParticleSystem>().Single(p => p.name == "CollectedEffect");
        Assert.True(effect.isPlaying);
        Assert.Equal(Pickups.Items.itemsColors[picked.Last()], effect.main.startColor.color);
        Assert.Equal(1, fuelAtJerrycan);
        Assert.Equal(1, picked.Count(t => t == ConsumableItemsEnum.Nitro));
        Assert.Contains(lines, l => l.StartsWith("LevelCanvas/InGamePanel/NitroGauge: "));
        int blueprints = Points.Count(p => p.SpawnedObjDetails.IsPickedUp && p.ItemTypeEnum == ConsumableItemsEnum.Blueprint);
        Assert.True(blueprints >= 1);
        // Each picked blueprint adds exactly one part, and the Blueprints label shows the same
        // count.
        Assert.Equal(parts + blueprints, Parts());
        Assert.Contains($"LevelCanvas/InGamePanel/Blueprints: {blueprints}", lines);
        Assert.Equal(coins + PickedCoins(), DataController.Instance.CoinsProperty);
        // Coins more than 5 m behind the car and higher than 4 m must all be picked, which the car
        // alone would not reach; the next test expects at least one of them to be missed without
        // the magnet.
        Assert.All(Points.Where(p => p.transform.position.z < CarZ - 5 && p.transform.position.y > 4), p => Assert.True(p.SpawnedObjDetails.IsPickedUp));
    }

    [Fact]
    public void WithoutThePerksNoNitroIsShownAndNoCoinIsPulled()
    {
        var host = Garage();
        int coins = DataController.Instance.CoinsProperty;
        host.Execute("play");
        // Fixed points typed None are the slots that hold nothing without the perks; they must
        // stay unspawned even after the car has passed them.
        var empty = Points.Where(p => p.Fixed && p.ItemTypeEnum == ConsumableItemsEnum.None).ToList();
        Assert.NotEmpty(empty);
        host.Execute("gas 8");
        Assert.Contains(empty, p => p.transform.position.z < CarZ);
        Assert.All(empty, p => Assert.False(p.SpawnedObjDetails.IsPickedUp || p.SpawnedObjDetails.IsSpawned));
        Assert.DoesNotContain(Object.FindObjectsOfType<ItemType>(), i => i.ItemTypeEnum == ConsumableItemsEnum.None);
        Assert.Equal(coins + PickedCoins(), DataController.Instance.CoinsProperty);
        Assert.Contains(Points, p => p.transform.position.z < CarZ && p.transform.position.y > 4 && !p.SpawnedObjDetails.IsPickedUp);
    }

    [Fact]
    public void JumpsWheeliesStoppiesAndFlipsAreDetectedFireTheFlipPerkAndPayTheStuntBonus()
    {
        var host = Garage(EquipmentEnum.EngineBoostFlip);
        host.Execute("play");
        // The three commands' outputs are joined in order, and the assertion message prints them
        // all if the flip line is missing.
        var lines = host.Execute("gas 9").Concat(host.Execute("brake 1.5")).Concat(host.Execute("wait 1")).ToList();
        Assert.True(lines.Contains("StuntCanvas/FrontFlip: Front flip x1"), string.Join("\n", lines));
        Assert.Equal(StuntEnum.FrontFlip, GameManager.Instance.StuntsDetector.SavedFlips.Single().StuntName);

        // Captured before the restart; the later balance check adds the picked coins read from the
        // restarted run's points.
        int coins = DataController.Instance.CoinsProperty;
        host.Execute("restart");
        int nitros = 0;
        GameManager.Instance.CurrentVehicleProperties.Equipment.EnableNitroEvent += duration => nitros++;
        var stunts = GameManager.Instance.StuntsDetector;
        // A slightly longer throttle and a shorter brake than the first run turn the landing into
        // a back flip, which must fire the EngineBoostFlip nitro exactly once.
        lines = host.Execute("gas 9.2").Concat(host.Execute("brake 1")).Concat(host.Execute("wait 1")).ToList();
        Assert.True(lines.Contains("StuntCanvas/BackFlip: Back flip x1"), string.Join("\n", lines));
        Assert.Equal(1, nitros);
        Assert.True(stunts.JumpProps.MaxDistance > 30);
        Assert.True(stunts.WheelieProps.MaxDistance > 0);
        Assert.True(stunts.StoppieProps.MaxDistance > 0);
        Assert.Contains(lines, l => l.StartsWith("StuntCanvas/Stoppie: Stoppie "));
        int bonus = Bonus(1);
        Assert.Equal(bonus, EconomicsManager.Instance.GetStuntsBonus());
        Assert.Contains($"StuntCanvas/StuntBonus: Stunt bonus {bonus}", lines);

        // Game over pays the bonus; after a revive, one more landed flip, and the next game over pays only what came since.
        Assert.Contains($"LevelCanvas/GameOverDialog/StuntBonus: {bonus}", host.Execute("wait 20"));
        // Game over adds the picked coins and the stunt bonus to the balance held before the
        // restart.
        Assert.Equal(coins + PickedCoins() + bonus, DataController.Instance.CoinsProperty);
        host.Execute("revive");
        var rb = GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController.vehicleRigidbody;
        // Lifts the revived car 20 m and spins it about x at up to 7 rad/s (about 401° per second)
        // to force one flip in the air, then levels it so it lands upright.
        rb.transform.position += Vector3.up * 20;
        rb.angularVelocity = new Vector3(-7, 0, 0);
        host.Run(1);
        rb.angularVelocity = Vector3.zero;
        rb.transform.rotation = Quaternion.identity;
        // Bonus(2) reads the total jump distance as it stands now; subtracting what the first game
        // over paid leaves only what the revived run earned.
        Assert.Contains($"LevelCanvas/GameOverDialog/StuntBonus: {Bonus(2) - bonus}", host.Execute("wait 20"));

        // A car spawned again is watched by one loop: a second's spin in the air is still one flip.
        int flips = 0;
        stunts.FlipDetectEvent += (flip, text) => flips++;
        // Respawns the car and repeats the spin; if more than one detection loop watched the car,
        // the flip would be counted more than once.
        GameManager.Instance.Spawner.SpawnVehicle();
        rb = GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController.vehicleRigidbody;
        rb.transform.position += Vector3.up * 20;
        rb.angularVelocity = new Vector3(-7, 0, 0);
        host.Run(1);
        Assert.Equal(1, flips);
    }
}
