// Builds in code what the scene file "LevelScene" held, and registers the commands that tap and hold its buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LevelScene;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class LevelSceneBuilder
{
    public static void Register(Host host)
    {
        Tracks.Register();
        EngineHost.RegisterScene(nameof(SceneNamesEnum.LevelScene), Build);
        // Host.Seconds turns the command's argument into the game time the button is held.
        host.Command("gas", "gas <seconds>", a => Hold(host, "GasButton", Host.Seconds(a)));
        host.Command("brake", "brake <seconds>", a => Hold(host, "BrakeButton", Host.Seconds(a)));
        host.Command("pause", "pause", a => host.Tap("PauseButton"));
        host.Command("continue", "continue", a => host.Tap("ContinueButton"));
        host.Command("revive", "revive", a => host.Tap("ReviveButton"));
        // After the tap, Run(1) advances one second, the same call Hold uses for its held time,
        // before the command ends.
        host.Command("restart", "restart", a => { host.Tap("RestartButton"); host.Run(1); });
        host.Command("garage", "garage", a => { host.Tap("GarageButton"); host.Run(1); });
    }

    /// <summary>Holds a TouchButton down for the game time given, as a finger would.</summary>
    static void Hold(Host host, string name, float seconds)
    {
        // When Shown returns null, a UsageException naming the button is thrown. The object found
        // must carry a TouchButton, which in these scenes only GasButton and BrakeButton get.
        var button = (Host.Shown(name) ?? throw new UsageException($"no '{name}' button to hold here")).GetComponent<TouchButton>();
        button.PressDown();
        // Release comes after Run, so the button stays down for the whole span; with 2 as the
        // argument, two seconds of game time pass between PressDown and Release.
        host.Run(seconds);
        button.Release();
    }

    static void Build()
    {
        var game = new GameObject("GameManager");
        var manager = game.AddComponent<GameManager>();
        manager.timewarp = game.AddComponent<TimeWarp>();
        var spawner = new GameObject("CarSpawner");
        spawner.transform.position = new Vector3(0, 0, 5);
        manager.Spawner = spawner.AddComponent<CarSpawner>();
        // Each Set returns the CarInitialSpeed, so the calls chain. The curve's keys have zero
        // tangents, so it rises smoothly from 1 at 0 to 2 at 20, giving 1.5 at 10.
        spawner.AddComponent<CarInitialSpeed>().Set("initPosOffset", new Vector3(0, 1, 0)).Set("initForce", new Vector3(0, 0, 4))
            .Set("initForceFromCarLevel", new AnimationCurve(new Keyframe(0, 1), new Keyframe(20, 2)));

        var trackRoot = new GameObject("TrackRoot");
        var loader = Tracks.Child(trackRoot, "Track", Vector3.zero).AddComponent<TrackSegmentsLoader>()
            .Set("distanceThresholdLoad", 60).Set("distanceThresholdShow", 40).Set("distanceThresholdUnload", 80);
        loader.tracksPropsSO = Tracks.Props;
        manager.Set("trackRoot", trackRoot.AddComponent<TrackRoot>().Set("loaders", new[] { loader }));
        var style = new GameObject("TrackStyle").AddComponent<TrackStyle>();
        style.fogColorFar = new Color(0.6f, 0.7f, 0.9f);
        style.colorTop = new Color(0.4f, 0.7f, 0.3f);

        // FlagType is a non-public nested type, so it is looked up by reflection. Each flag's
        // value is built from its underlying number with Enum.ToObject: BestFlag 0, LastFlag 1,
        // TargetFlag 2. If no such nested type exists, flagType is null and Enum.ToObject throws.
        var flagType = typeof(FlagBehaviour).GetNestedType("FlagType", BindingFlags.NonPublic);
        foreach (var (name, kind) in new[] { ("BestFlag", 0), ("LastFlag", 1), ("TargetFlag", 2) })
        {
            var flag = new GameObject(name);
            flag.AddComponent<Animation>();
            flag.AddComponent<FlagBehaviour>().Set("flagType", Enum.ToObject(flagType, kind));
        }
        var effects = new GameObject("NewHighscoreEffects");
        var fireworks = Tracks.Child(effects, "Fireworks", Vector3.zero).AddComponent<ParticleSystem>();
        // The fireworks system sits on a child of the effects object, and the component's private
        // effect field points at it.
        effects.AddComponent<NewHighscoreEffects>().Set("effect", fireworks);

        var canvas = Ui.Node(null, "LevelCanvas");
        canvas.AddComponent<Animator>();
        var ui = canvas.AddComponent<UIManager>();
        ui.GManager = manager;
        // Each panel is a direct child of the canvas with its own CanvasGroup.
        ui.InGame = Panel(canvas, "InGamePanel");
        ui.PauseDialog = Panel(canvas, "PauseDialog");
        ui.GameOverDialog = Panel(canvas, "GameOverDialog");

        var inGame = ui.InGame;
        ui.distanceMeter = Ui.Tmp(inGame, "Distance").gameObject.AddComponent<Distance>().Set("meterLetter", GameAssets.Text("{0} m"));
        ui.bestDistance = Ui.Tmp(inGame, "BestDistance");
        Ui.Tmp(inGame, "DistanceToTarget").gameObject.AddComponent<DistanceToTarget>().Set("meter", GameAssets.Text("{0} m to the target"));
        var coins = Ui.Tmp(inGame, "Coins");
        coins.gameObject.AddComponent<Animator>();
        // The same label object carries both the Animator and the CoinDisplay, whose CoinText
        // points back at that label.
        coins.gameObject.AddComponent<CoinDisplay>().CoinText = coins;
        var blueprints = Ui.Tmp(inGame, "Blueprints");
        blueprints.gameObject.AddComponent<BlueprintDisplay>().BlueprintText = blueprints;
        var input = new GameObject("InputManager").AddComponent<InputManager>();
        // InputManager's private fields get these TouchButtons directly; Hold finds the same
        // components by object name.
        input.Set("accelBtn", Ui.Button(inGame, "GasButton", null).gameObject.AddComponent<TouchButton>());
        input.Set("brakeBtn", Ui.Button(inGame, "BrakeButton", null).gameObject.AddComponent<TouchButton>());
        Ui.Button(inGame, "PauseButton", ui.OnClickPause);
        inGame.gameObject.AddComponent<FuelNitroGauges>().Set("fuelGauge", Ui.Add<Image>(inGame, "FuelGauge")).Set("nitroGauge", Ui.Add<Image>(inGame, "NitroGauge"));

        Ui.Button(ui.PauseDialog, "ContinueButton", ui.OnClickPauseContinue);
        Ui.Button(ui.PauseDialog, "RestartButton", ui.OnClickRestartBtn);
        Ui.Button(ui.PauseDialog, "GarageButton", ui.OnClickToGarage);

        var cases = new List<GameOverDialog.CaseText>();
        foreach (var (reason, text) in new[] { (GameOverCasesEnum.OutOfFuel, "Out of fuel"), (GameOverCasesEnum.RolledOver, "Rolled over"), (GameOverCasesEnum.Trigerred, "Crashed") })
        {
            cases.Add(new GameOverDialog.CaseText { gameOverCase = reason, text = GameAssets.Text(text) });
        }
        // GameOverDialog goes on the dialog panel's object; its reason label and the list of three
        // case texts are set by reflection.
        var dialog = ui.GameOverDialog.gameObject.AddComponent<GameOverDialog>().Set("reason", Ui.Tmp(ui.GameOverDialog, "Reason")).Set("caseTexts", cases);
        // Each pair names a GameOverDialog field and the label object made for it; a field missing
        // from the type and its bases makes Set throw MissingFieldException.
        foreach (var (field, name) in new[] { ("distance", "Distance"), ("coins", "Coins"), ("blueprints", "Blueprints"), ("stuntsBonus", "StuntBonus") })
        {
            dialog.Set(field, Ui.Tmp(ui.GameOverDialog, name));
        }
        // RestartButton and GarageButton repeat names from the pause dialog, and each copy calls
        // the same UIManager handler.
        Ui.Button(ui.GameOverDialog, "ReviveButton", ui.OnClickReviveBtn);
        Ui.Button(ui.GameOverDialog, "RestartButton", ui.OnClickRestartBtn);
        Ui.Button(ui.GameOverDialog, "GarageButton", ui.OnClickToGarage);

        QuestAssets.PlaceList(canvas.transform);
        new GameObject("LevelBuilder").AddComponent<LevelBuilder>();
        Pickups.BuildLevelParts(manager);
        WorldParts.BuildLevelCameras();
    }

    /// <summary>A UI panel that UIManager shows and hides through its CanvasGroup.</summary>
    static RectTransform Panel(GameObject canvas, string name) => (RectTransform)Ui.Add<CanvasGroup>(canvas.transform, name).transform;
}
