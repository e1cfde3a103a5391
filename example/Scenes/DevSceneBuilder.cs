// Builds in code the developers' grade scene: opened on its own (no boot scene, so no SceneController), it spawns
// the active car on a floor and holds the grade tools: DevSettingsHelper, InitialGrade, the SetTextValues labels
// with their ClickUpgrade buttons, and a DataResetter.
using LevelScene;
using UnityEngine;

public static class DevSceneBuilder
{
    public const string Name = "DevGrades";

    /// <summary>The grades the two tools give every listed component; InitialGrade's, applied last, stay on the car.</summary>
    public const int DevSettingsGrade = 8, InitialGradeValue = 12;

    /// <summary>The runtime data the scene's DataResetter resets.</summary>
    public static DevRunStats Stats;

    /// <summary>The scene, and the commands that tap its grade buttons: `grade-up <Component>`, `grade-down <Component>`.</summary>
    public static void Register(Host host)
    {
        EngineHost.RegisterScene(Name, Build);
        host.Command("grade-up", "grade-up <Component>", a => host.Tap(Host.Member<CarComponentsEnum>(a) + "Up"));
        host.Command("grade-down", "grade-down <Component>", a => host.Tap(Host.Member<CarComponentsEnum>(a) + "Down"));
    }

    public static void Build()
    {
        new GameObject("DataController").AddComponent<DataController>().CarProps = GameAssets.Cars;
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.size = new Vector3(20, 1, 200);
        floor.center = new Vector3(0, -0.5f, 0);
        var game = new GameObject("GameManager");
        var manager = game.AddComponent<GameManager>();
        manager.timewarp = game.AddComponent<TimeWarp>();
        var stunts = new GameObject("StuntDetector");
        stunts.SetActive(false);
        manager.StuntsDetector = stunts.AddComponent<StuntDetector>();
        manager.Set("trackRoot", new GameObject("TrackRoot").AddComponent<TrackRoot>().Set("loaders", new TrackSegmentsLoader[0]));
        var spawner = new GameObject("CarSpawner");
        spawner.transform.position = new Vector3(0, 1, 0);
        manager.Spawner = spawner.AddComponent<CarSpawner>();

        var tools = new GameObject("DevTools");
        tools.AddComponent<DevSettingsHelper>().initialGrade = DevSettingsGrade;
        tools.AddComponent<InitialGrade>().Set("initialGrade", InitialGradeValue);
        Stats = Stats ?? ScriptableObject.CreateInstance<DevRunStats>();
        tools.AddComponent<DataResetter>().resettableScriptableObjects = new ResettableScriptableObject[] { Stats };

        var canvas = Ui.Node(null, "DevCanvas").transform;
        foreach (CarComponentsEnum component in System.Enum.GetValues(typeof(CarComponentsEnum)))
        {
            var row = Ui.Add<SetTextValues>(canvas, component + "Grade");
            row.Component = component;
            Ui.Label(row.transform, "Label").text = component + " -";
            Ui.Button(row.transform, component + "Up", () => row.ClickUpgrade(1)).gameObject.AddComponent<ClickUpgrade>().Component = component;
            Ui.Button(row.transform, component + "Down", () => row.ClickUpgrade(-1)).gameObject.AddComponent<ClickUpgrade>().Component = component;
        }
    }
}

/// <summary>Runtime data a developer's run keeps in an asset, cleared by the scene's DataResetter.</summary>
public class DevRunStats : ResettableScriptableObject
{
    public int runs;

    public override void Reset()
    {
        runs = 0;
    }
}
