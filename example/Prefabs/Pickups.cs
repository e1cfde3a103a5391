// The pickups of the level: items laid on the track's segments, and the level's pickup and stunt parts.
using System.Collections.Generic;
using System.Linq;
using ScriptableObjects;
using UnityEngine;

public static class Pickups
{
    /// <summary>Spot spacing along a segment; a fixed Jerrycan mid-segment, a fixed Nitro and Blueprint on odd segments, a coin high up at High for the magnet.</summary>
    const float Step = 5, Jerrycan = 50, Nitro = 30, Blueprint = 40, High = 15;

    /// <summary>Segments of the active track laid with spots in the level scene.</summary>
    const int Segments = 4;

    /// <summary>Each segment prefab's spots (local position, item, fixed) and its connection point, by track and index.</summary>
    static readonly Dictionary<(int, int), (List<(Vector3, ConsumableItemsEnum, bool)> spots, Vector3 end)> layouts = new Dictionary<(int, int), (List<(Vector3, ConsumableItemsEnum, bool)>, Vector3)>();

    static ConsumableItemsContainerScriptableObj items;

    /// <summary>The pickup prefabs and their effect colours (made again after an engine reset).</summary>
    public static ConsumableItemsContainerScriptableObj Items
    {
        get
        {
            if (items != null && items.ItemsPerfab[0] != null)
            {
                return items;
            }
            items = ScriptableObject.CreateInstance<ConsumableItemsContainerScriptableObj>();
            var colors = new[] { Color.white, new Color(0.8f, 0.5f, 0.2f), new Color(0.75f, 0.75f, 0.75f), Color.yellow, Color.red, new Color(0, 1, 1), Color.blue };
            for (var type = ConsumableItemsEnum.CoinBronze; type <= ConsumableItemsEnum.Blueprint; type++)
            {
                items.ItemsPerfab.Add(Item(type));
                items.itemsColors[type] = colors[(int)type];
            }
            return items;
        }
    }

    /// <summary>A pickup prefab: its mesh and a trigger the car's ItemsDetector meets.</summary>
    static GameObject Item(ConsumableItemsEnum type)
    {
        var root = EngineHost.Prefab(type.ToString());
        var item = root.AddComponent<ItemType>();
        item.ItemTypeEnum = type;
        item.Mesh = root.AddComponent<MeshFilter>();
        item.Mesh.sharedMesh = new Mesh { name = type.ToString() };
        root.AddComponent<BoxCollider>().isTrigger = true;
        return root;
    }

    /// <summary>The collection effect on the car, beside its ItemsDetector.</summary>
    public static void AddToCar(GameObject car)
    {
        var ps = Tracks.Child(car, "CollectedEffect", new Vector3(0, 1, 0)).AddComponent<ParticleSystem>();
        car.AddComponent<ConsumableCollectedEffect>().Set("consumableItemsSO", Items).Set("ps", ps);
    }

    /// <summary>Works out the item spots of one segment prefab: every Step metres, 1 m above its ground, none over a pit.</summary>
    public static void AddSpawnPoints(GameObject segment, int track, int index)
    {
        var spots = new List<(Vector3, ConsumableItemsEnum, bool)>();
        var parts = segment.GetComponentsInChildren<BoxCollider>();
        for (float z = Step * 2; z < Tracks.Length; z += Step)
        {
            var ground = parts.Where(b => !b.isTrigger).Select(Top).FirstOrDefault(t => t.from.z <= z && z <= t.to.z);
            if (ground.from == ground.to || parts.Any(b => b.isTrigger && Mathf.Abs(b.transform.localPosition.z - z) < b.size.z / 2 + 2))
            {
                continue;
            }
            var (a, b) = ground;
            var at = new Vector3(0, a.y + (b.y - a.y) * (z - a.z) / (b.z - a.z) + (z == High ? 5 : 1), z);
            var type = z == Jerrycan ? ConsumableItemsEnum.Jerrycan : index % 2 == 0 ? ConsumableItemsEnum.CoinBronze
                : z == Nitro ? ConsumableItemsEnum.Nitro : z == Blueprint ? ConsumableItemsEnum.Blueprint : ConsumableItemsEnum.CoinBronze;
            spots.Add((at, type, type != ConsumableItemsEnum.CoinBronze));
        }
        layouts[(track, index)] = (spots, segment.GetComponent<Segment>().connectionPoint);
    }

    /// <summary>The two ends of a ground box's top, in its segment's space.</summary>
    static (Vector3 from, Vector3 to) Top(BoxCollider box)
    {
        var t = box.transform;
        var top = t.localPosition + t.localRotation * Vector3.up * (box.size.y / 2);
        var half = t.localRotation * Vector3.forward * (box.size.z / 2);
        return (top - half, top + half);
    }

    /// <summary>A stunt detector with the two flips and the distance stunts that the game reads.</summary>
    public static StuntDetector NewStuntDetector()
    {
        var stunts = new GameObject("StuntDetector").AddComponent<StuntDetector>();
        stunts.FlipList = new List<StuntDetector.Flip> { new StuntDetector.Flip { StuntName = StuntEnum.BackFlip }, new StuntDetector.Flip { StuntName = StuntEnum.FrontFlip } };
        stunts.JumpProps = new StuntDetector.DistanceDependsStunts();
        stunts.WheelieProps = new StuntDetector.DistanceDependsStunts();
        stunts.StoppieProps = new StuntDetector.DistanceDependsStunts();
        return stunts;
    }

    /// <summary>Builds the pickup and stunt parts in the level scene being built.</summary>
    public static void BuildLevelParts(GameManager manager)
    {
        var stunts = NewStuntDetector();
        manager.StuntsDetector = stunts;
        var popup = Ui.Node(null, "StuntCanvas").AddComponent<StuntPopup>();
        popup.bonus = Ui.Tmp(popup.transform, "StuntBonus");
        popup.bonusText = GameAssets.Text("Stunt bonus {0}");
        var texts = new[]
        {
            stunts.JumpDistanceText = GameAssets.Text("Jump {0} m"), stunts.WheelieDistanceText = GameAssets.Text("Wheelie {0} m"),
            stunts.StoppieDistanceText = GameAssets.Text("Stoppie {0} m"), stunts.BackFlipText = GameAssets.Text("Back flip x{0}"),
            stunts.FrontFlipText = GameAssets.Text("Front flip x{0}"),
        };
        foreach (var (name, text) in new[] { "Jump", "Wheelie", "Stoppie", "BackFlip", "FrontFlip" }.Zip(texts))
        {
            popup.labels[text] = Ui.Tmp(popup.transform, name);
        }

        var root = new GameObject("ConsumableItems");
        int track = DataController.Instance.ActiveTrack;
        var origin = Vector3.zero;
        for (int s = 0; s < Segments; s++)
        {
            var (spots, end) = layouts[(track, s % layouts.Keys.Count(k => k.Item1 == track))];
            foreach (var (at, type, isFixed) in spots)
            {
                var point = Tracks.Child(root, "SpawnPoint", origin + at).AddComponent<SetItemType>();
                point.ItemTypeEnum = type;
                point.Fixed = isFixed;
                point.Value = 1;
                point.gameObject.AddComponent<ConsumableEdit>().type = type;
            }
            origin += end;
        }
        var system = root.AddComponent<ConsumableItemsSystem>();
        system.ItemsContainer = Items;
        system.ItemsPool = new ConsumableItemsSystem.Pool { ItemPrefab = Item(ConsumableItemsEnum.None), size = 30 };
        var dispenser = root.AddComponent<CoinDispenser>();
        dispenser.BluePrintSpawnChance = 0.15f;
        dispenser.BlueprintSpawnFrom = 8;
    }
}
