// Builds in code what the scene file "IntroScene" held: the first launch's ride on track TrackNum, where IntroManager spawns its car.
using LevelScene;
using UnityEngine;

public static class IntroSceneBuilder
{
    /// <summary>IntroManager's car and track (the level's default track, so the best-distance label keeps its record).</summary>
    public const CarsEnum Car = CarsEnum.Truck;
    /// <summary>
    /// Stored as an int because DataController keys its track records and ActiveTrack by int.
    /// </summary>
    public const int Track = (int)TrackTypeEnum.Endless;

    public static void Register(Host host)
    {
        // The scene is registered under the string that nameof gives for the enum member,
        // "IntroScene", so the registration matches that member by name.
        EngineHost.RegisterScene(nameof(SceneNamesEnum.IntroScene), Build);
    }

    static void Build()
    {
        // The MainCamera tag lets Camera.main find this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().fieldOfView = 50;
        camera.transform.position = new Vector3(-12, 4, -4);
        camera.transform.rotation = Quaternion.Euler(10, 60, 0);

        var game = new GameObject("GameManager");
        var manager = game.AddComponent<GameManager>();
        manager.timewarp = game.AddComponent<TimeWarp>();
        // Set writes the serialized field through reflection and returns the CarSpawner, so the
        // chain can be assigned. AddComponent has already run Awake but not Start, so the false
        // value is in place before Start.
        manager.Spawner = new GameObject("CarSpawner").AddComponent<CarSpawner>().Set("spawnOnStart", false);
        manager.Spawner.transform.position = new Vector3(0, 1, 5);
        var trackRoot = new GameObject("TrackRoot");
        var loader = Tracks.Child(trackRoot, "Track", Vector3.zero).AddComponent<TrackSegmentsLoader>();
        loader.tracksPropsSO = Tracks.Props;
        // TrackRoot's loaders field gets the one loader, and the manager's private trackRoot field
        // points at that TrackRoot.
        manager.Set("trackRoot", trackRoot.AddComponent<TrackRoot>().Set("loaders", new[] { loader }));
        manager.StuntsDetector = Pickups.NewStuntDetector();

        var panel = Ui.Node(Ui.Node(null, "IntroCanvas").transform, "IntroPanel").transform;
        var input = new GameObject("InputManager").AddComponent<InputManager>();
        // A null handler adds no listener; these buttons act through the TouchButton components
        // that InputManager's private fields hold.
        input.Set("accelBtn", Ui.Button(panel, "GasButton", null).gameObject.AddComponent<TouchButton>());
        input.Set("brakeBtn", Ui.Button(panel, "BrakeButton", null).gameObject.AddComponent<TouchButton>());
        Ui.Tmp(panel, "Distance").gameObject.AddComponent<Distance>().Set("meterLetter", GameAssets.Text("{0} m"));
        var toGarage = Ui.Button(panel, "GarageButton", null);
        // The listener is the LoadGarage method of the component added to this same button.
        toGarage.onClick.AddListener(toGarage.gameObject.AddComponent<LoadLevelOnClick>().LoadGarage);
    }
}
