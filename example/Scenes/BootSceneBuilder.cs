// Builds in code what the boot scene "Main" held: the persistent managers, the fader and the main camera.
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the boot scene, the intro scene and the Ground resource with EngineHost. It builds the
/// boot scene's objects only when that scene is opened.
/// </summary>
public static class BootSceneBuilder
{
    public const string Name = "Main";

    public static void Register(Host host)
    {
        // Build is passed, not called, so the managers are made when the scene opens.
        EngineHost.RegisterScene(Name, Build);
        IntroSceneBuilder.Register(host);
        // Ground() runs once here, at registration, and that single object is what the resource
        // name refers to.
        EngineHost.RegisterResource("LevelsEnvironment/Ground", Ground());
    }

    /// <summary>The landscape LevelBuilder puts under a level while it loads: a wide plain below the track.</summary>
    static GameObject Ground()
    {
        var ground = EngineHost.Prefab("Ground");
        var box = ground.AddComponent<BoxCollider>();
        // The box is 400 wide, 2 thick and 4000 long. With its centre at -30, its top is 29 below
        // the origin.
        box.center = new Vector3(0, -30, 0);
        box.size = new Vector3(400, 2, 4000);
        return ground;
    }

    static void Build()
    {
        new GameObject("DataController").AddComponent<DataController>().CarProps = GameAssets.Cars;
        new GameObject("TimeManager").AddComponent<TimeManager>();

        var fader = Ui.Add<CanvasGroup>(Ui.Node(null, "Canvas").transform, "Fader");
        fader.gameObject.AddComponent<Image>().color = new Color(0, 0, 0);
        // The black fader lets raycasts through, so it does not block clicks on the UI under it.
        fader.blocksRaycasts = false;
        var scenes = new GameObject("SceneController").AddComponent<SceneController>();
        scenes.FaderCanvasGroup = fader;
        scenes.RegularScene = SceneNamesEnum.Garage;

        var intro = new GameObject("IntroManager").AddComponent<IntroManager>();
        intro.IntroCar = IntroSceneBuilder.Car;
        intro.TrackNum = IntroSceneBuilder.Track;

        new GameObject("QuestManager").AddComponent<QuestManager>().QuestCollections = QuestAssets.Build();

        var economics = new GameObject("EconomicsManager");
        var manager = economics.AddComponent<EconomicsManager>();
        manager.Reward = 100;
        manager.Stunts = new StuntRewards();
        manager.BlueprintRandomizer = economics.AddComponent<BlueprintTypeRandomizer>();
        // The coin shares 0.5, 0.3 and 0.2 sum to 1. Bronze, silver and gold are worth 1, 5 and
        // 10.
        manager.DenominationList.Add(new Denomination { denomination = ConsumableItemsEnum.CoinBronze, Percent = 0.5f, Value = 1, Amount = 50 });
        manager.DenominationList.Add(new Denomination { denomination = ConsumableItemsEnum.CoinSilver, Percent = 0.3f, Value = 5, Amount = 6 });
        manager.DenominationList.Add(new Denomination { denomination = ConsumableItemsEnum.CoinGold, Percent = 0.2f, Value = 10, Amount = 2 });

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraAdjuster>();
        camera.AddComponent<CinemachineBrain>();

        var app = new GameObject("App");
        app.AddComponent<AppQuite>();
        app.AddComponent<AnalyticsManager>();
        app.AddComponent<FirebaseAnalyticsInit>();
    }
}
