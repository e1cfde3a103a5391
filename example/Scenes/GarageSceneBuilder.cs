// Builds in code what the Garage scene file held, and registers the commands that tap its buttons.
using System.Linq;
using Garage;
using UI.Garage;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the Garage scene and registers its commands. Most commands tap a button found by name.
/// Some then run the game forward and print what the car shows.
/// </summary>
public static class GarageSceneBuilder
{
    public const string Name = "Garage";

    /// <summary>
    /// The member names build the view buttons' names: Garage gives GarageViewButton.
    /// </summary>
    public enum View { Garage, Street }

    /// <summary>
    /// The garage pose is shared by the scene camera, the rig's starting pose and the GarageView
    /// camera, so all three start aligned.
    /// </summary>
    static readonly Vector3 GaragePos = new Vector3(0, 1.6f, -6), GarageRot = new Vector3(8, 0, 0);
    static readonly Vector3 StreetPos = new Vector3(3, 2.5f, -9), StreetRot = new Vector3(12, -18, 0);

    public static void Register(Host host)
    {
        EngineHost.RegisterScene(Name, Build);
        DevSceneBuilder.Register(host);
        // host.Run(1) advances the game a second between the tap and Models. Models then reads the
        // car on show at that point.
        host.Command("next", "next", a => { host.Tap("NextButton"); host.Run(1); host.Print("on the car: " + Models()); });
        host.Command("prev", "prev", a => { host.Tap("PrevButton"); host.Run(1); host.Print("on the car: " + Models()); });
        host.Command("buy", "buy", a => host.Tap("BuyButton"));
        host.Command("rent", "rent", a => host.Tap("RentButton"));
        // Taps the row's own Upgrade button object rather than looking up a name, since every row
        // has a child named Upgrade.
        host.Command("upgrade", "upgrade <Component>", a => Host.Tap(Row(a).button));
        host.Command("downgrade", "downgrade <Component>", a =>
        {
            // Downgrade is a child of the row. When that button is inactive, DowngradeToggle is
            // tapped first, then the same button.
            var row = Row(a).transform;
            var down = Enumerable.Range(0, row.childCount).Select(row.GetChild).First(c => c.name == "Downgrade").GetComponent<Button>();
            if (!down.gameObject.activeSelf)
            {
                host.Tap("DowngradeToggle");
            }
            Host.Tap(down);
        });
        host.Command("accept", "accept", a => host.Tap("AcceptButton"));
        host.Command("reject", "reject", a => host.Tap("RejectButton"));
        host.Command("tap-car", "tap-car", a => { host.Print("car paint: " + Paint(TapCar(host))); });
        // equip selects and then uses the card in MainGrid, and unequip does the same in Backpack.
        // improve only selects, then taps ImproveButton.
        host.Command("equip", "equip <Item>", a => { TapCard("MainGrid", a, true); host.Print("on the car: " + Models()); });
        host.Command("unequip", "unequip <Item>", a => { TapCard("Backpack", a, true); host.Print("on the car: " + Models()); });
        host.Command("improve", "improve <Item>", a => { TapCard("MainGrid", a, false); host.Tap("ImproveButton"); host.Print("on the car: " + Models()); });
        // Host.Member reads the argument as a View member.
        host.Command("view", "view <Garage|Street>", a => host.Tap(Host.Member<View>(a) + "ViewButton"));
        host.Command("play", "play", a => { host.Tap("PlayButton"); host.Run(1); });
        host.Command("feedback", "feedback", a => { host.Tap("FeedbackOkButton"); host.Print("browser: " + EngineHost.LastOpenedUrl); });
    }

    /// <summary>The upgrade row on show for the component a command names.</summary>
    static UpgradeButton Row(string[] args)
    {
        var component = Host.Member<CarComponentsEnum>(args);
        // FindObjectsOfType skips inactive objects, so a row on a hidden panel is not found and
        // gives the usage message.
        return Object.FindObjectsOfType<UpgradeButton>().FirstOrDefault(r => r.component == component)
            ?? throw new UsageException($"no {component} row on show");
    }

    /// <summary>Taps the card of the item in that grid: a first tap selects it, a second (when twice) uses it.</summary>
    static void TapCard(string grid, string[] args, bool twice)
    {
        var item = Host.Member<EquipmentEnum>(args);
        // Grids are found by object name, MainGrid or Backpack as built in Grid. The first slot
        // holding that item type is used.
        var slot = Object.FindObjectsOfType<Inventory>().Where(i => i.name == grid).SelectMany(i => i.SlotBtns)
            .FirstOrDefault(s => s.item != null && s.item.TypeName == item) ?? throw new UsageException($"no {item} card in {grid}");
        var button = slot.GetComponent<Button>();
        // Selected and twice gives one tap, and unselected and twice gives two. Unselected and
        // once gives one tap, and selected and once gives none.
        if (InventoryManager.Instance.selectedSlot != slot)
        {
            Host.Tap(button);
        }
        if (twice)
        {
            Host.Tap(button);
        }
    }

    /// <summary>A tap on the car on show: the engine sends OnMouseUpAsButton to the object of its collider's body.</summary>
    static GameObject TapCar(Host host)
    {
        var switcher = Object.FindObjectOfType<CarSwitcher>();
        var car = switcher != null ? switcher.CurrentVehicle : null;
        // A car counts as on show only while it is parented to the rotating car place.
        if (car == null || car.transform.parent != switcher.RotatingCarPlace)
        {
            throw new UsageException("no car on show");
        }
        var collider = car.GetComponentInChildren<Collider>();
        // A car without its own Rigidbody takes CarPlace's kinematic one as attachedRigidbody. The
        // target is then CarPlace, which holds the GarageVehicleRecolor built in Build.
        var target = collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
        foreach (var recolor in target.GetComponents<GarageVehicleRecolor>())
        {
            recolor.OnMouseUpAsButton();
        }
        // Half a second is longer than the 0.2 colorChangeDuration set in Build.
        host.Run(0.5f);
        return car;
    }

    /// <summary>The three colours the car's body shows.</summary>
    static string Paint(GameObject car)
    {
        // The first MeshRenderer in the car's hierarchy is taken as the body.
        var material = car.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        // Each colour prints with up to two decimals, for example "(1 0.5 0)".
        return string.Join(", ", new[] { "_ColorR", "_ColorG", "_ColorB" }.Select(p => material.GetColor(p))
            .Select(c => $"({c.r:0.##} {c.g:0.##} {c.b:0.##})"));
    }

    /// <summary>The equipment models shown on the car on show.</summary>
    static string Models()
    {
        var car = Object.FindObjectOfType<CarSwitcher>().CurrentVehicle;
        // An instantiator counts as shown when its first child exists and is active. Its object's
        // name is what gets listed.
        var shown = car.GetComponentsInChildren<EquipmentInstantiator>().Where(e => e.transform.childCount > 0 && e.transform.GetChild(0).gameObject.activeSelf)
            .Select(e => e.name).ToList();
        return shown.Count == 0 ? "no equipment" : string.Join(", ", shown);
    }

    static void Build()
    {
        // The animation helper and the recolor both get this one garage material.
        var carMaterial = GameAssets.Style.carsMaterials[SceneNamesEnum.Garage];
        var sceneCamera = Place(new GameObject("GarageCamera"), GaragePos, GarageRot);
        sceneCamera.tag = "MainCamera";
        sceneCamera.AddComponent<Camera>().fieldOfView = 50;
        var garageView = ViewCamera("GarageView", GaragePos, GarageRot, 50);
        var streetView = ViewCamera("StreetView", StreetPos, StreetRot, 60);
        // The rig starts at the garage pose. The curve runs linearly from 0 to 1 over its
        // garage-to-street animation.
        var cameraManager = Place(new GameObject("CameraRig"), GaragePos, GarageRot).AddComponent<CameraManager>()
            .Set("garageToStreetAnimation", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        new GameObject("GyroCamera").AddComponent<GyroCameraGarage>();

        var stand = new GameObject("CarSwitcher");
        var carPlace = new GameObject("CarPlace");
        carPlace.transform.SetParent(stand.transform, false);
        // Three particle bursts go under CarPlace and are handed to the recolor.
        var bursts = Enumerable.Range(1, 3).Select(i =>
        {
            var burst = new GameObject("RecolorBurst" + i);
            burst.transform.SetParent(carPlace.transform, false);
            return burst.AddComponent<ParticleSystem>();
        }).ToArray();
        var switcher = stand.AddComponent<CarSwitcher>();
        switcher.RotatingCarPlace = carPlace.transform;
        switcher.SpawnRotation = new Vector3(0, 150, 0);
        var animation = stand.AddComponent<VehicleAnimationHelper>().Set("vehicleMaterial", carMaterial).Set("animDuration", 0.5f)
            .Set("streetBottomColor", new Color(0.4f, 0.35f, 0.3f)).Set("inGarageBottomColor", new Color(0.2f, 0.2f, 0.25f));
        switcher.animationHelper = animation;
        // A kinematic body ignores gravity and pushes. It also gives a car's colliders under
        // CarPlace an attached Rigidbody, which TapCar follows.
        carPlace.AddComponent<Rigidbody>().isKinematic = true;
        carPlace.AddComponent<GarageVehicleRecolor>().Set("particleSystems", bursts).Set("carSwitcher", switcher)
            .Set("vehicleMaterials", new[] { carMaterial }).Set("colorChangeDuration", 0.2f);

        var timelines = new GameObject("Timelines").AddComponent<CinemachineGarageManager>();
        timelines.TimeLineToGarage = Timeline(timelines.transform, "TimelineToGarage");
        timelines.TimeLineToStreet = Timeline(timelines.transform, "TimelineToStreet");

        var canvas = Ui.Node(null, "GarageCanvas").transform;
        var coins = Ui.Node(canvas, "CoinDisplay");
        coins.AddComponent<Animator>();
        var coinDisplay = coins.AddComponent<CoinDisplay>();
        coinDisplay.CoinText = Ui.Tmp(coins.transform, "Coins");
        Ui.Button(canvas, "PrevButton", switcher.PrevCar);
        Ui.Button(canvas, "NextButton", switcher.NextCar);
        // Each view button plays its timeline, moves the car's animation and sends the rig to the
        // matching view camera, in that order.
        Ui.Button(canvas, "StreetViewButton", () => { timelines.CarToStreetPlay(); animation.MoveToStreet(); cameraManager.TranslateToCamera(streetView); });
        Ui.Button(canvas, "GarageViewButton", () => { timelines.CarToGaragePlay(); animation.MoveToGarage(); cameraManager.TranslateToCamera(garageView); });

        var unlock = Ui.Add<UnlockVehicle>(canvas, "Unlock");
        var unlockPanel = Ui.Node(unlock.transform, "UnlockPanel");
        var buy = Ui.Button(unlockPanel.transform, "BuyButton", unlock.BuyVehicle);
        var rent = Ui.Button(unlockPanel.transform, "RentButton", unlock.RentVehicle);
        unlock.carSwitcher = switcher;
        unlock.UnlockPanel = unlockPanel;
        unlock.PriceTxt = Ui.Label(buy.transform, "Price");
        unlock.priceBackground = buy.GetComponent<Image>();
        unlock.RentTxt = Ui.Label(rent.transform, "RentPrice");
        Ui.Add<Image>(unlock.RentTxt.transform, "Coin");
        unlock.priceBackgroundRent = rent.GetComponent<Image>();
        unlock.rentButton = rent;
        unlock.Set("coinDisplay", coinDisplay).Set("rentTextLocalization", GameAssets.Text("Rented"));

        var upgrades = Ui.Add<UpgradePanel>(canvas, "Upgrades");
        upgrades.carSwitcher = switcher;
        upgrades.upgradeComponentsPreferences = GameAssets.Components;
        // The loop index is what the row's OnClick receives.
        for (int i = 0; i < GameAssets.Rows.Length; i++)
        {
            UpgradeRow(upgrades.transform, GameAssets.Rows[i].ToString(), i);
        }
        // The toggle is on the canvas, outside any row, and the downgrade command taps it by name.
        Ui.Button(canvas, "DowngradeToggle", upgrades.ToggleDowngradePanel);
        var dialog = Ui.Add<UpgradeDialog>(canvas, "UpgradeConfirm");
        var dialogPanel = Ui.Node(dialog.transform, "UpgradeDialog");
        dialog.Set("upgradePanel", upgrades).Set("icon", Ui.Add<Image>(dialogPanel.transform, "Icon"))
            .Set("price", Ui.Tmp(dialogPanel.transform, "Price")).Set("panel", dialogPanel);
        Ui.Button(dialogPanel.transform, "AcceptButton", dialog.OnClickAccept);
        Ui.Button(dialogPanel.transform, "RejectButton", dialog.OnClickReject);
        // The dialog and the panel reference each other: the dialog holds the panel, and the panel
        // holds the dialog.
        upgrades.Set("upgradeDialog", dialog).Set("coinDisplay", coinDisplay);
        unlock.upgradePanel = upgrades;

        var loader = Ui.Add<LevelLoader>(canvas, "LevelLoader");
        var play = Ui.Button(loader.transform, "PlayButton", loader.PlayButton);
        var title = Ui.Tmp(play.transform, "Title");
        title.text = "PLAY";
        loader.SceneName = SceneNamesEnum.LevelScene;
        loader.Set("carSwitcher", switcher).Set("startTitle", title).Set("startButton", play.GetComponent<Image>());

        // PlaceList reads QuestManager.Instance, so the boot scene's QuestManager must exist
        // before this scene is built.
        QuestAssets.PlaceList(canvas);
        var garageUI = Ui.Add<GarageUI>(canvas, "GarageUI");
        var inventory = Ui.Node(canvas, "Inventory");
        var manager = inventory.AddComponent<InventoryManager>();
        var header = Ui.Add<InventoryHeader>(inventory.transform, "Header");
        var selected = Ui.Node(header.transform, "Selected");
        header.Set("content", selected).Set("itemImage", Ui.Add<Image>(selected.transform, "Item"))
            .Set("nameText", Ui.Tmp(selected.transform, "Name")).Set("levelText", Ui.Tmp(selected.transform, "Level"))
            .Set("partsText", Ui.Tmp(selected.transform, "Parts")).Set("priceText", Ui.Tmp(selected.transform, "Price"));
        Ui.Button(selected.transform, "ImproveButton", manager.UpgradeSelectedItem);
        // MainGrid gets one card per equipment type, named after it. Backpack has three fixed
        // slots.
        manager.InventoryMain = Grid(inventory.transform, "MainGrid", GameAssets.Equipment.Select(e => e.TypeName.ToString()), SlotVariant.Inventory);
        manager.InventoryBackpackGrid = Grid(inventory.transform, "Backpack", new[] { "Equipped1", "Equipped2", "Equipped3" }, SlotVariant.Equiped);
        garageUI.Set("equipmentUpgradeBadge", Ui.Add<Image>(inventory.transform, "ImproveBadge").gameObject);
        manager.switcher = switcher;
        // The five colours pair index for index with the texts below, from 0 Blueprint (white) to
        // 4 Legendary (yellow).
        manager.equipmentLevelColors = new[] { Color.white, Color.green, Color.blue, new Color(0.6f, 0.2f, 0.8f), Color.yellow };
        manager.equipmentLevelTexts = new[] { "Blueprint", "Common", "Rare", "Epic", "Legendary" }.Select(GameAssets.Text).ToArray();
        manager.progressBarColors = new[] { Color.white, Color.green };
        manager.Set("inventoryHeader", header).Set("garageUI", garageUI);

        var feedback = Ui.Add<FeedbackDialog>(canvas, "Feedback");
        var feedbackPanel = Ui.Node(feedback.transform, "FeedbackDialog");
        Ui.Label(feedbackPanel.transform, "Message").text = "Enjoying the ride? Rate us in the store!";
        Ui.Button(feedbackPanel.transform, "FeedbackOkButton", feedback.OnClickOk);
        feedback.Set("panel", feedbackPanel).Set("garageUI", garageUI);
    }

    /// <summary>
    /// Sets the world position and Euler rotation, then returns go so calls can chain.
    /// </summary>
    static GameObject Place(GameObject go, Vector3 position, Vector3 euler)
    {
        go.transform.position = position;
        go.transform.eulerAngles = euler;
        return go;
    }

    /// <summary>A camera pose the camera rig moves to; it does not render.</summary>
    static Camera ViewCamera(string name, Vector3 position, Vector3 euler, float fieldOfView)
    {
        var camera = Place(new GameObject(name), position, euler).AddComponent<Camera>();
        camera.fieldOfView = fieldOfView;
        camera.enabled = false;
        return camera;
    }

    /// <summary>
    /// Each director gets a new timeline asset holding one empty track named Cinemachine.
    /// </summary>
    static SetMainCamToTimeLine Timeline(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<PlayableDirector>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<TrackAsset>("Cinemachine");
        var setter = go.AddComponent<SetMainCamToTimeLine>();
        setter.Timeline = timeline;
        return setter;
    }

    /// <summary>One upgrade row: icon, level, the upgrade button with its price, and the downgrade button.</summary>
    static void UpgradeRow(Transform parent, string name, int index)
    {
        var row = Ui.Add<UpgradeButton>(parent, name);
        var t = row.transform;
        row.icon = Ui.Add<Image>(t, "Icon");
        row.gradeProgress = Ui.Label(t, "Level");
        row.overlay = Ui.Add<Image>(t, "Overlay");
        // The lambda captures index, so each row's button passes its own position in
        // GameAssets.Rows.
        row.button = Ui.Button(t, "Upgrade", () => row.OnClick(index));
        row.priceBackground = row.button.GetComponent<Image>();
        var prices = Ui.Node(row.button.transform, "PriceContainer");
        row.price = Ui.Tmp(prices.transform, "Price");
        row.coinIcon = Ui.Add<Image>(prices.transform, "Coin");
        // The row is handed the MAX text and the price container as separate objects.
        var maximum = Ui.Label(row.button.transform, "Maximum");
        maximum.text = "MAX";
        var down = Ui.Button(t, "Downgrade", row.OnClickDowngrade);
        row.Set("downgradeButton", down.gameObject).Set("upgradeIcon", Ui.Add<Image>(row.button.transform, "UpgradeIcon").gameObject)
            .Set("upgradeContainer", row.button.gameObject).Set("priceContainer", prices).Set("maximumText", maximum.gameObject);
    }

    /// <summary>
    /// NumItemSlots is taken from the built slots, so it always equals the card count.
    /// </summary>
    static Inventory Grid(Transform parent, string name, System.Collections.Generic.IEnumerable<string> slots, SlotVariant variant)
    {
        var grid = Ui.Add<Inventory>(parent, name);
        grid.SlotBtns = slots.Select(s => Card(grid.transform, s, variant)).ToArray();
        grid.NumItemSlots = grid.SlotBtns.Length;
        return grid;
    }

    /// <summary>One equipment card; its tap goes to InventorySlotBtn.OnClick.</summary>
    static InventorySlotBtn Card(Transform parent, string name, SlotVariant variant)
    {
        // The slot, the background Image and the Button share the card's root. This is why TapCard
        // can fetch the Button from the slot.
        var t = Ui.Node(parent, name).transform;
        var slot = t.gameObject.AddComponent<InventorySlotBtn>();
        slot.slotVariant = variant;
        var background = t.gameObject.AddComponent<Image>();
        t.gameObject.AddComponent<Button>().onClick.AddListener(slot.OnClick);
        var progress = Ui.Node(t, "Progress");
        progress.AddComponent<Animator>();
        // The card's empty background is the root Image itself. The other parts are children named
        // after their role.
        slot.Set("emptyBackground", background).Set("shadow", Ui.Add<Image>(t, "Shadow")).Set("cardBackground", Ui.Add<Image>(t, "Card"))
            .Set("itemBackground", Ui.Add<Image>(t, "ItemBackground")).Set("itemImage", Ui.Add<Image>(t, "Item"))
            .Set("levelTxt", Ui.Tmp(t, "Level")).Set("isApplyedObject", Ui.Node(t, "Applied"))
            .Set("progressBar", progress).Set("progressBarFill", Ui.Add<Image>(progress.transform, "Fill").GetComponent<RectTransform>())
            .Set("progressBarUpArrow", Ui.Add<Image>(progress.transform, "Arrow")).Set("stuckNumText", Ui.Tmp(progress.transform, "Parts"))
            .Set("equip", Ui.Node(t, "Equip")).Set("unequip", Ui.Node(t, "Unequip"));
        return slot;
    }
}
