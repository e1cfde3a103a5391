/*
 * Drives the garage end to end through a Host that launches a save folder, runs text commands and
 * returns the lines of changes they caused. Each test builds its state with Garage or Play.Launch.
 * It then issues commands such as next, buy, upgrade, improve or view, and checks three things:
 * DataController's values, objects found in the scene, and the output lines. Relaunching the same
 * folder with Play.Launch shows what was written to disk. Data reads DataController.Instance on
 * every access, so after a relaunch it follows the instance that launch left.
 */
using System.Linq;
using Garage;
using NWH.VehiclePhysics;
using UI.Garage;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Prefix of the output lines for garage UI objects, as in "opened
    /// GarageCanvas/Unlock/UnlockPanel".
    /// </summary>
    const string Ui = "GarageCanvas/";

    /// <summary>
    /// Not cached: each access reads Instance again, so it never holds a controller from an earlier
    /// launch.
    /// </summary>
    static DataController Data => DataController.Instance;

    static Grim.Style.Colors Colors => GameAssets.Style.colors;

    /// <summary>A save past its first launch (the intro), set up as given, opened again: the garage.</summary>
    static Host Garage(int coins, string dir = null, System.Action<DataController> setup = null)
    {
        // A null dir gets a fresh folder, so every call without one starts from a new save.
        dir = dir ?? Play.NewDataDir();
        // The host of this first launch is dropped; only the save it leaves behind is used by the
        // second launch.
        Play.Launch(dir);
        Data.CoinsProperty = coins;
        setup?.Invoke(Data);
        // The coins and the setup changes are written here, so the relaunch below loads them from
        // disk rather than from memory.
        Data.SaveGameData();
        var host = Play.Launch(dir);
        // The lines from the launch itself are drained and discarded, so a test's first Execute
        // returns only what its own command caused.
        host.Changes();
        return host;
    }

    /// <summary>
    /// Returns the new folder and also hands it out through dir, so one expression can pass it to
    /// Garage and keep it for later relaunches.
    /// </summary>
    static string Dir(out string dir) => dir = Play.NewDataDir();

    /// <summary>
    /// Signed shortest turn in degrees, in [-180, 180). Example: from 0 to 342 gives (342 % 360 +
    /// 540) % 360 - 180 = 882 % 360 - 180 = -18; from 350 to 10 gives (-340 + 540) % 360 - 180 =
    /// 20.
    /// </summary>
    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    /// <summary>
    /// Looked up anew on each access, so it follows the car the switcher has on show after next or
    /// prev.
    /// </summary>
    static GameObject CarOnShow => Object.FindObjectOfType<CarSwitcher>().CurrentVehicle;

    [Fact]
    public void BrowsingSkipsHiddenCarsWrapsRedrawsAndPlayOnALockedCarFallsBackToTheLastUnlocked()
    {
        // With no coins, the first next shows a locked car: its unlock panel opens with both
        // prices, it has no upgrade rows, and Play is neutral rather than positive.
        var host = Garage(0);
        var output = host.Execute("next");
        Assert.Equal(CarsEnum.Jeep, Data.ActiveVehicle);
        Assert.Contains("opened " + Ui + "Unlock/UnlockPanel", output);
        Assert.Contains(Ui + "Unlock/UnlockPanel/BuyButton/Price: 1000", output);
        Assert.Contains(Ui + "Unlock/UnlockPanel/RentButton/RentPrice: 150", output);
        Assert.Contains("animation: CarSwitcher/CarPlace/JeepGarage(Clone) changeIn", output);
        Assert.Empty(Object.FindObjectsOfType<UpgradeButton>());
        Assert.Equal(Colors.buttonColorNeutral, Host.Find<Image>("PlayButton").color);

        // A second next lands on the Tractor, which is unlocked, so the four upgrade rows come
        // back and Play turns positive.
        host.Execute("next");
        Assert.Equal(CarsEnum.Tractor, Data.ActiveVehicle);
        Assert.Equal(4, Object.FindObjectsOfType<UpgradeButton>().Length);
        Assert.Equal(Colors.buttonColorPositive, Host.Find<Image>("PlayButton").color);
        host.Execute("prev");
        Assert.Equal(CarsEnum.Jeep, Data.ActiveVehicle);

        // Play while the locked Jeep is on show switches the active car back to the Tractor and
        // closes the panel. No "scenes:" line appears, so this press does not leave the garage.
        output = host.Execute("play");
        Assert.Equal(CarsEnum.Tractor, Data.ActiveVehicle);
        Assert.Contains("closed " + Ui + "Unlock/UnlockPanel", output);
        Assert.DoesNotContain(output, l => l.StartsWith("scenes:"));
    }

    [Fact]
    public void RentingThenBuyingTheCarOnShowPaysEachPriceAndSavesItsAccess()
    {
        // 1200 coins cover the rent of 150 and then the price of 1000: 1200 - 150 = 1050, and 1050
        // - 1000 = 50.
        var host = Garage(1200, Dir(out var dir));
        host.Execute("next");
        var output = host.Execute("rent");
        Assert.Equal(1050, Data.CoinsProperty);
        Assert.Equal(VehicleAccess.Rented, Data.GetCarData().Access);
        Assert.Contains(Ui + "Unlock/UnlockPanel/RentButton/RentPrice: Rented", output);
        // Once rented, the rent button stays on screen but can't be pressed, and the car still has
        // no upgrade rows.
        Assert.False(Host.Find<Button>("RentButton").interactable);
        Assert.Empty(Object.FindObjectsOfType<UpgradeButton>());

        // After a relaunch the rented Jeep is back on show with its buy price, so the rental alone
        // did not unlock it.
        host = Play.Launch(dir);
        Assert.Contains(Ui + "Unlock/UnlockPanel/BuyButton/Price: 1000", host.Changes());
        output = host.Execute("buy");
        Assert.Equal(50, Data.CoinsProperty);
        Assert.Contains("closed " + Ui + "Unlock/UnlockPanel", output);
        Assert.Contains(Ui + "CoinDisplay/Coins: 50", output);
        Assert.Equal(4, Object.FindObjectsOfType<UpgradeButton>().Length);

        // A third launch reads the save: the purchase and the remaining 50 coins were both stored.
        Play.Launch(dir);
        Assert.Equal(VehicleAccess.Unlocked, Data.GetCarData(CarsEnum.Jeep).Access);
        Assert.Equal(50, Data.CoinsProperty);
    }

    [Fact]
    public void TooFewCoinsLeaveTheCarLockedGreyThePricesAndShakeTheCoins()
    {
        // 100 coins is below both the 1000 and the 150 price, so both buttons start in the
        // inactive colour.
        var host = Garage(100);
        host.Execute("next");
        Assert.Equal(Colors.buttonColorInactive, Host.Find<Image>("BuyButton").color);
        Assert.Equal(Colors.buttonColorInactive, Host.Find<Image>("RentButton").color);
        // Each refused command shakes the coin display and leaves the coins and the Locked access
        // unchanged.
        foreach (var command in new[] { "buy", "rent" })
        {
            var output = host.Execute(command);
            Assert.Contains("animation: " + Ui + "CoinDisplay shake", output);
            Assert.Equal(100, Data.CoinsProperty);
            Assert.Equal(VehicleAccess.Locked, Data.GetCarData().Access);
        }
    }

    [Fact]
    public void UpgradingThroughTheDialogPaysThenDowngradeAndReRaiseAreFreeAndTheRunCarGetsTheGrade()
    {
        var host = Garage(400, Dir(out var dir));
        // The first purchase of a level goes through a confirm dialog: upgrade only opens it, and
        // accept pays.
        var output = host.Execute("upgrade Engine");
        Assert.Contains("opened " + Ui + "UpgradeConfirm/UpgradeDialog", output);
        Assert.Contains(Ui + "UpgradeConfirm/UpgradeDialog/Price: 100", output);
        // Accepting pays 100 (400 to 300), raises Engine to level 1, shows the next price of 250
        // and plays the car's upgrade animation.
        output = host.Execute("accept");
        Assert.Equal(300, Data.CoinsProperty);
        Assert.Contains(Ui + "Upgrades/Engine/Level: 1", output);
        Assert.Contains(Ui + "Upgrades/Engine/Upgrade/PriceContainer/Price: 250", output);
        Assert.Contains("animation: CarSwitcher/CarPlace/TractorGarage(Clone) upgrade", output);

        // Downgrade lowers CurrentLevel to 0 but keeps PurchasedLevel at 1. Raising it again is
        // therefore free and opens no dialog.
        host.Execute("downgrade Engine");
        Assert.Equal(0, Data.GetCarComponentGrade(CarComponentsEnum.Engine).CurrentLevel);
        output = host.Execute("upgrade Engine");
        Assert.DoesNotContain("opened " + Ui + "UpgradeConfirm/UpgradeDialog", output);
        Assert.Equal(300, Data.CoinsProperty);

        // After a relaunch both the level and the purchased level are 1.
        host = Play.Launch(dir);
        var grade = Data.GetCarComponentGrade(CarComponentsEnum.Engine);
        Assert.Equal((1, 1), (grade.CurrentLevel, grade.PurchasedLevel));
        host.Execute("play");
        var car = GameManager.Instance.Spawner.currentCar;
        var prefab = Data.GetCarProperties(CarsEnum.Tractor).levelPrefab;
        var upgrade = car.GetComponent<CarUpgrade>();
        // The spawned car's power is the prefab's maxPower moved toward the bounds' MaxEnginePower
        // by the progress curve, evaluated at grade 1 over 20.
        float expected = Mathf.Lerp(prefab.GetComponent<VehicleController>().engine.maxPower, upgrade.Bounds.engineGroup.MaxEnginePower, upgrade.progressCurve.Evaluate(1 / 20f));
        // Compared to three decimal places, since the value comes from floating-point curve and
        // lerp steps.
        Assert.Equal(expected, car.GetComponent<VehicleController>().engine.maxPower, 3);
        Assert.Equal(1, upgrade.EngineGrade);
    }

    [Fact]
    public void UpgradeRowsRefuseWithoutCoinsBelowZeroAndAtTheMaximum()
    {
        var host = Garage(850);
        // At level 0, downgrade does nothing: no animation line appears, and the button is greyed.
        var output = host.Execute("downgrade Engine");
        Assert.DoesNotContain(output, l => l.StartsWith("animation:"));
        Assert.Equal(Colors.buttonColorInactive, Host.Find<Image>("Downgrade").color);
        // The three levels cost 100 + 250 + 500, which uses up all 850 coins and reaches the
        // maximum of 3.
        for (int i = 0; i < 3; i++)
        {
            host.Execute("upgrade Engine");
            host.Execute("accept");
        }
        Assert.Equal(0, Data.CoinsProperty);
        Assert.Equal(3, Data.GetCarComponentGrade(CarComponentsEnum.Engine).PurchasedLevel);
        Assert.NotNull(Host.Find<Text>("Maximum"));
        // At the maximum the upgrade button is gone, so the only output line is the host's message
        // that it is not on screen.
        Assert.StartsWith("that button is not on screen", host.Execute("upgrade Engine").Single());

        // With 0 coins left, another row's upgrade shakes the coin display instead of opening the
        // dialog, and its level stays 0.
        output = host.Execute("upgrade Wheels");
        Assert.Contains("animation: " + Ui + "CoinDisplay shake", output);
        Assert.DoesNotContain("opened " + Ui + "UpgradeConfirm/UpgradeDialog", output);
        Assert.Equal(0, Data.GetCarComponentGrade(CarComponentsEnum.Wheels).PurchasedLevel);
    }

    [Fact]
    public void ImprovingSpendsPartsAndCoinsAndEquippingShowsTheModelAndIsSaved()
    {
        // Three magnet parts are placed in the save before the relaunch, so improving can be paid
        // for.
        var host = Garage(120, Dir(out var dir), d => d.GetEquipmentData(EquipmentEnum.Magnet).Stuck = 3);
        var output = host.Execute("improve Magnet");
        var magnet = Data.GetEquipmentData(EquipmentEnum.Magnet);
        // Improving from level 0 uses 2 parts (3 to 1) and 50 coins (120 to 70). The new level is
        // equipped at once.
        Assert.Equal((1, 1, 70), (magnet.level, magnet.Stuck, Data.CoinsProperty));
        Assert.Contains(Ui + "Inventory/MainGrid/Magnet/Level: 1", output);
        Assert.Contains(Ui + "Inventory/MainGrid/Magnet/Progress/Parts: 1/3", output);
        Assert.True(magnet.Equipped);
        // Switching away and back shows the same car again, with its equipment rebuilt.
        host.Execute("next");
        host.Execute("prev");

        output = host.Execute("unequip Magnet");
        Assert.False(Data.GetEquipmentData(EquipmentEnum.Magnet).Equipped);
        Assert.Contains("on the car: no equipment", output);
        output = host.Execute("equip Magnet");
        Assert.Contains(Ui + "Inventory/Backpack/Equipped1/Level: 1", output);
        Assert.Contains("on the car: Magnet", output);
        // Equipment is per car: the next car shows none, and coming back shows the Magnet again.
        Assert.Contains("on the car: no equipment", host.Execute("next"));
        Assert.Contains("on the car: Magnet", host.Execute("prev"));

        Play.Launch(dir);
        magnet = Data.GetEquipmentData(EquipmentEnum.Magnet);
        Assert.Equal((1, 1, true), (magnet.level, magnet.Stuck, magnet.Equipped));
        // After the relaunch the magnet's model under its instantiator is active on the car on
        // show.
        Assert.True(CarOnShow.GetComponentsInChildren<EquipmentInstantiator>().Single(e => e.name == "Magnet").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TooFewPartsShakeTheCardTooFewCoinsShakeTheDisplayAndABlueprintCannotBeEquipped()
    {
        var host = Garage(10, null, d => d.GetEquipmentData(EquipmentEnum.Wings).Stuck = 2);
        // The Magnet has no parts, so its progress bar shakes before coins are even considered.
        var output = host.Execute("improve Magnet");
        Assert.Contains("animation: " + Ui + "Inventory/MainGrid/Magnet/Progress shake", output);
        // The Wings have their 2 parts, but 10 coins are too few, so the coin display shakes and
        // the level, parts and coins all stay as they were.
        output = host.Execute("improve Wings");
        Assert.Contains("animation: " + Ui + "CoinDisplay shake", output);
        var wings = Data.GetEquipmentData(EquipmentEnum.Wings);
        Assert.Equal((0, 2, 10), (wings.level, wings.Stuck, Data.CoinsProperty));
        // A level 0 item can't be equipped: the command leaves it unequipped and the car shows no
        // equipment.
        output = host.Execute("equip Wings");
        Assert.False(wings.Equipped);
        Assert.Contains("on the car: no equipment", output);
    }

    [Fact]
    public void TappingTheCarRepaintsItTheViewButtonsPlayTheTimelinesAndMoveTheCamera()
    {
        var host = Garage(0, Dir(out var dir));
        // Colour scheme 1 of the Tractor; a tap moves the saved colour index from 0 to 1.
        var scheme = Data.GetCarProperties(CarsEnum.Tractor).colors[1];
        var output = host.Execute("tap-car");
        Assert.Equal(1, Data.GetCarData().color);
        var paint = CarOnShow.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Assert.Equal(scheme.colorR, paint.GetColor("_ColorR"));
        Assert.Equal(scheme.colorB, paint.GetColor("_ColorB"));
        Assert.Contains(output, l => l.StartsWith("car paint: (0 0 1)"));
        // Switching away and back must not lose the new paint.
        host.Execute("next");
        host.Execute("prev");

        // The relaunch loads index 1 and paints the car on show with that scheme.
        host = Play.Launch(dir);
        host.Changes();
        Assert.Equal(1, Data.GetCarData().color);
        Assert.Equal(scheme.colorG, CarOnShow.GetComponentInChildren<MeshRenderer>().sharedMaterial.GetColor("_ColorG"));
        output = host.Execute("view Street");
        // On the way the camera turns the short way, from 0 to -18 degrees.
        Assert.InRange(Turn(0, Camera.main.transform.eulerAngles.y), -18f, 0f);
        Assert.Contains("animation: CarSwitcher/CarPlace/TractorGarage(Clone) toStreet", output);
        var director = Host.Find<PlayableDirector>("TimelineToStreet");
        Assert.Equal(PlayState.Playing, director.state);
        // The timeline's first root track must be bound to the main camera's Cinemachine brain for
        // it to move that camera.
        Assert.Equal(Camera.main.GetComponent<Cinemachine.CinemachineBrain>(), director.GetGenericBinding(Host.Find<SetMainCamToTimeLine>("TimelineToStreet").Timeline.GetRootTracks().First()));
        // After a second of play the camera has reached the street view camera's position and
        // field of view.
        host.Run(1);
        var street = Object.FindObjectsOfType<Camera>(true).Single(c => c.name == "StreetView");
        Assert.Equal(street.transform.position, Camera.main.transform.position);
        Assert.Equal(street.fieldOfView, Camera.main.fieldOfView);
    }

    [Fact]
    public void GyroSwaysTheGarageCameraOnlyWithinItsLimits()
    {
        var host = Garage(0);
        var gyro = Object.FindObjectOfType<GyroCameraGarage>();
        var camera = Camera.main.transform;
        var basePos = camera.localPosition;
        var baseRot = camera.localEulerAngles;
        try
        {
            // The tilt is run for 3 seconds; the asserts below check that the sway stayed between
            // half of each limit and the limit itself.
            host.Execute("tilt -20 20");
            host.Run(3);
        }
        finally
        {
            // Input.gyro is shared by the whole process, so the rate is reset even when a step
            // fails, or later tests would inherit the tilt.
            Input.gyro.rotationRateUnbiased = Vector3.zero;
        }
        // The 0.001 margin absorbs float error when the offset is clamped exactly at the limit.
        Assert.InRange(camera.localPosition.z - basePos.z, gyro.PositionLimit * 0.5f, gyro.PositionLimit + 0.001f);
        Assert.InRange(camera.localPosition.y - basePos.y, gyro.PositionLimit * 0.5f, gyro.PositionLimit + 0.001f);
        Assert.InRange(Turn(baseRot.y, camera.localEulerAngles.y), -gyro.RotationLimit - 0.001f, -gyro.RotationLimit * 0.5f);
        Assert.InRange(Turn(baseRot.x, camera.localEulerAngles.x), gyro.RotationLimit * 0.5f, gyro.RotationLimit + 0.001f);
        Assert.Contains($"camera: position {camera.position}, rotation {camera.eulerAngles}, field of view 50", host.Execute("look"));
    }

    [Fact]
    public void TheFeedbackPromptShowsFromTheSecondLaunchUntilOkIsPressed()
    {
        // The first launch on a new folder shows no prompt; the second one does.
        var dir = Play.NewDataDir();
        Play.Launch(dir);
        var host = Play.Launch(dir);
        host.Changes();
        Assert.NotNull(Host.Find<RectTransform>("FeedbackDialog"));
        var output = host.Execute("feedback");
        Assert.Contains("closed " + Ui + "Feedback/FeedbackDialog", output);
        // Pressing OK closes the dialog and opens the store page in the browser.
        Assert.Contains(output, l => l.StartsWith("browser: https://play.google.com/store/apps/details"));
        // The third launch shows no prompt, so pressing OK was saved.
        Play.Launch(dir);
        Assert.Null(Host.Find<RectTransform>("FeedbackDialog"));
    }

    [Fact]
    public void TheDeveloperSceneGradesTheCarShowsAndClicksGradesAndResetsItsData()
    {
        // A fresh save with a level 1 equipped magnet is stored for the developer scene to load.
        Play.Launch();
        Data.GetEquipmentData(EquipmentEnum.Magnet).level = 1;
        Data.GetEquipmentData(EquipmentEnum.Magnet).Equipped = true;
        Data.SaveGameData();
        DevSceneBuilder.Stats = ScriptableObject.CreateInstance<DevRunStats>();
        // The scene sets runs back to 0 when it opens, which the assert below checks.
        DevSceneBuilder.Stats.runs = 3;
        // Opened alone, as a new process has it: no SceneController from the launches before.
        typeof(SceneController).GetProperty("Instance").SetValue(null, null);
        // The host opens the developer scene by name instead of going through a launch.
        var host = new Host(DevSceneBuilder.Name);
        host.Run(1);
        Assert.Equal(0, DevSceneBuilder.Stats.runs);
        Assert.Empty(EngineHost.Exceptions);
        var car = GameManager.Instance.Spawner.currentCar;
        Assert.True(car.GetComponentsInChildren<EquipmentInstantiator>().Single(e => e.name == "MagnetMount").transform.GetChild(0).gameObject.activeSelf);
        var upgrade = car.GetComponent<CarUpgrade>();
        // The scene sets the car level and engine grade from its own constants, and it leaves the
        // AWD grade at 0.
        Assert.Equal(DevSceneBuilder.DevSettingsGrade, upgrade.CurrentCarLevel);
        Assert.Equal(DevSceneBuilder.InitialGradeValue, upgrade.EngineGrade);
        Assert.Equal(0, upgrade.AwdGrade);
        Assert.Equal("Engine 12", Host.Find<SetTextValues>("EngineGrade").GetComponentInChildren<Text>().text);

        // Each grade-up raises the engine grade by one and updates its label, from 12 to 13.
        Assert.Contains("DevCanvas/EngineGrade/Label: Engine 13", host.Execute("grade-up Engine"));
        Assert.Equal(13, upgrade.EngineGrade);
        // Same power rule as in the garage, with the curve evaluated at 13 over 20.
        float power = Mathf.Lerp(Data.GetCarProperties(CarsEnum.Tractor).levelPrefab.GetComponent<VehicleController>().engine.maxPower, upgrade.Bounds.engineGroup.MaxEnginePower, upgrade.progressCurve.Evaluate(13 / 20f));
        Assert.Equal(power, car.GetComponent<VehicleController>().engine.maxPower, 3);
    }
}
