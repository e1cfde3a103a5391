// Makes in code the assets that the scenes reference (what the asset files held), with blank placeholder art.
using System.Collections.Generic;
using System.Linq;
using GameToolkit.Localization;
using ScriptableObjects;
using UnityEngine;

/// <summary>
/// Builds in code every asset the scenes reference, with blank placeholder art, and keeps each in a
/// static field for the scenes to read. Build runs in a fixed order: the style and its per-scene
/// car materials, then the component icons, then the equipment items, then the cars. The cars come
/// last because Car reads the finished Equipment array for each car's inventory. Car also builds
/// each car's garage and level prefabs through GarageCars and LevelCars. Text wraps a string in a
/// LocalizedText asset.
/// </summary>
public static class GameAssets
{
    /// <summary>The cars in garage order (the boot DataController's CarProps).</summary>
    public static CarProps Cars;

    /// <summary>The nine equipment items, in EquipmentEnum order.</summary>
    public static EquipmentScriptableObj[] Equipment;

    /// <summary>The component icons (UpgradePanel.upgradeComponentsPreferences).</summary>
    public static UpgradeComponentsPreferences Components;

    /// <summary>The game's look, also the resource "Style".</summary>
    public static Grim.Style Style;

    /// <summary>Upgrade rows of every car, in row order; each has these prices.</summary>
    public static readonly CarComponentsEnum[] Rows = { CarComponentsEnum.Engine, CarComponentsEnum.Suspension, CarComponentsEnum.Wheels, CarComponentsEnum.Fuel };
    /// <summary>
    /// Three upgrade levels per row; Car gives every row of every car this same price list, e.g.
    /// Engine costs 100, then 250, then 500.
    /// </summary>
    public static readonly int[] ComponentPrices = { 100, 250, 500 };

    /// <summary>Blueprint parts each equipment level needs, and its coin price, levels 0 to CarEquipment.MaxLevel.</summary>
    public static readonly int[] EquipmentParts = { 2, 3, 4, 5, 0 };
    /// <summary>
    /// Paired by index with EquipmentParts: level 0 needs 2 parts and 50 coins, and the last level
    /// needs 0 parts and 400 coins.
    /// </summary>
    public static readonly int[] EquipmentPrices = { 50, 100, 200, 400, 400 };

    public static void Build()
    {
        Style = ScriptableObject.CreateInstance<Grim.Style>();
        Style.colors.buttonColorPositive = Color.green;
        Style.colors.buttonColorNeutral = new Color(0.5f, 0.5f, 0.5f);
        Style.colors.buttonColorInactive = Color.red;
        // One material per scene, named "Car" plus the scene and using the shader of that same
        // name.
        foreach (SceneNamesEnum scene in System.Enum.GetValues(typeof(SceneNamesEnum)))
        {
            Style.carsMaterials[scene] = new Material(Shader.Find("Car" + scene)) { name = "Car" + scene };
        }
        // The scene a launch's first load reads (SceneController sets CurrentScene after it): the garage's.
        Style.carsMaterials[SceneNamesEnum.Main] = Style.carsMaterials[SceneNamesEnum.Garage];
        // Registered so that a lookup of the resource "Style" returns this same instance.
        EngineHost.RegisterResource("Style", Style);

        Components = ScriptableObject.CreateInstance<UpgradeComponentsPreferences>();
        // Gives an icon to every CarComponentsEnum value, not only the four in Rows.
        foreach (CarComponentsEnum c in System.Enum.GetValues(typeof(CarComponentsEnum)))
        {
            Components.upgradeComponents.Add(new UpgradeComponentsPreferences.UpgradeComponent { component = c, image = new Sprite { name = c + "Icon" } });
        }

        // The array follows the enum's declaration order, so an item's index matches its place in
        // EquipmentEnum.
        Equipment = System.Enum.GetValues(typeof(EquipmentEnum)).Cast<EquipmentEnum>().Select(type =>
        {
            var item = ScriptableObject.CreateInstance<EquipmentScriptableObj>();
            item.name = type.ToString();
            item.TypeName = type;
            item.ItemSprite = new Sprite { name = type + "Sprite" };
            item.ItemSpriteBlueprint = new Sprite { name = type + "Blueprint" };
            item.prefab = EngineHost.Prefab(type + "Model");
            // One level per EquipmentParts entry, so every item gets five levels.
            item.EquipmentLevelsList = EquipmentParts.Select(p => new EquipmentScriptableObj.EquipmentLevel { StuckToUpgrade = p }).ToList();
            return item;
        }).ToArray();

        // Must follow the Equipment step: Car reads Equipment, and while it is still null that
        // read throws.
        Cars = ScriptableObject.CreateInstance<CarProps>();
        // The order of these adds is the garage order: Tractor first and open, Jeep locked, Truck
        // hidden.
        Cars.carProperties.Add(Car(CarsEnum.Tractor, VehicleAccess.Unlocked, 0, 0));
        Cars.carProperties.Add(Car(CarsEnum.Jeep, VehicleAccess.Locked, 1000, 150));
        Cars.carProperties.Add(Car(CarsEnum.Truck, VehicleAccess.Hidden, 5000, 500));
    }

    static CarProperties Car(CarsEnum type, VehicleAccess access, int price, int rentPrice)
    {
        var car = ScriptableObject.CreateInstance<CarProperties>();
        car.name = type.ToString();
        car.type = type;
        car.access = access;
        car.Price = price;
        car.RentPrice = rentPrice;
        car.colors = new[]
        {
            new CarProperties.ColorScheme(Color.red, Color.white, new Color(0, 0, 0)),
            new CarProperties.ColorScheme(Color.blue, Color.yellow, new Color(0.5f, 0.5f, 0.5f)),
            new CarProperties.ColorScheme(Color.green, new Color(0, 0, 0), Color.white),
        };
        car.ComponentsPrices = Rows.Select(c => new VehicleUpgradePrices
        {
            CarComponent = c,
            Prices = ComponentPrices.Select(p => new CurrencyPrice { Price = p }).ToList(),
        }).ToList();
        // Every item gets an equal drop chance, so the chances add up to 1. Each car gets its own
        // copy of the price list.
        car.InventoryEquipment = Equipment.Select(e => new EquipmentInfo
        {
            InventoryEquipment = e,
            DropChance = 1f / Equipment.Length,
            Prices = new List<int>(EquipmentPrices),
        }).ToList();
        car.garagePrefab = GarageCars.Build(type);
        car.levelPrefab = LevelCars.Build(type);
        return car;
    }

    /// <summary>A localized text asset.</summary>
    public static LocalizedText Text(string value)
    {
        var text = ScriptableObject.CreateInstance<LocalizedText>();
        text.Value = value;
        return text;
    }
}
