/*
 * Boot and scene-switch tests that drive the game through EngineHost and the Play helpers,
 * advancing frames of game time. One test runs SceneController.Fade alone on a bare object. The
 * others launch the game against a fresh data folder, run host commands such as quit, garage,
 * play, pause and restart, and then check the loaded scenes, the fader's alpha and raycast
 * blocking, and what a relaunch from the same folder reads back. Scenes and AssertCameraAdopted
 * are shared checks that several tests use after a switch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void FadeTakesTheFaderToOpaqueOverFadeDurationOfGameTime()
    {
        EngineHost.Reset();
        var go = new GameObject("SceneController");
        var fader = go.AddComponent<CanvasGroup>();
        fader.alpha = 0;
        var controller = go.AddComponent<SceneController>();
        controller.FaderCanvasGroup = fader;
        controller.FadeDuration = 1f;
        controller.StartCoroutine(controller.Fade(1f));
        // Only the fade: Start's boot would read an earlier launch's DataController.
        controller.enabled = false;
        // Half of the 1-second FadeDuration has passed from alpha 0 toward 1, so alpha should be
        // about 0.5, and the fader blocks raycasts while it fades.
        EngineHost.Run(0.5f);
        Assert.InRange(fader.alpha, 0.4f, 0.6f);
        Assert.True(fader.blocksRaycasts);
        // Another 0.6 s makes 1.1 s in total, which is past the duration, so alpha must sit at
        // exactly 1 and raycasts must no longer be blocked.
        EngineHost.Run(0.6f);
        Assert.Equal(1f, fader.alpha, 4);
        Assert.False(fader.blocksRaycasts);
    }

    /// <summary>
    /// Names follow the order in which SceneManager added the scenes to its loaded list, so the
    /// array comparisons below depend on load order.
    /// </summary>
    static string[] Scenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

    [Fact]
    public void FirstLaunchPlaysTheIntroWithItsCarAndTheNextOpensTheGarageFromBlack()
    {
        // A new folder holds no save, so this launch is expected to open IntroScene over Main and
        // spawn the intro's car on its track.
        var dir = Play.NewDataDir();
        var host = Play.Launch(dir);
        Assert.Equal(new[] { "Main", "IntroScene" }, Scenes());
        Assert.Equal(SceneNamesEnum.IntroScene, SceneController.Instance.CurrentScene);
        var car = GameManager.Instance.Spawner;
        Assert.NotNull(car.currentCar);
        Assert.Equal(IntroManager.Instance.IntroCar, car.carType);
        Assert.Equal(IntroManager.Instance.TrackNum, DataController.Instance.ActiveTrack);
        Assert.Equal(0f, SceneController.Instance.FaderCanvasGroup.alpha, 3);
        host.Execute("quit");
        // Quit is expected to leave the fader fully opaque, which is where the next launch's fade
        // starts from.
        Assert.True(host.Quit);
        Assert.Equal(1f, SceneController.Instance.FaderCanvasGroup.alpha, 3);

        // Relaunching the same folder is expected to count a second session and open Garage with
        // no GameManager. The game clock must already have run for at least FadeDuration, because
        // the fade from black has finished.
        Play.Launch(dir);
        Assert.Equal(new[] { "Main", "Garage" }, Scenes());
        Assert.Equal(SceneNamesEnum.Garage, SceneController.Instance.CurrentScene);
        Assert.Null(Object.FindObjectOfType<GameManager>());
        Assert.Equal(0f, SceneController.Instance.FaderCanvasGroup.alpha, 3);
        Assert.True(Time.time >= SceneController.Instance.FadeDuration);
        Assert.Equal(2, TimeManager.Instance.sessionsCount);
    }

    [Fact]
    public void ProgressSurvivesQuittingAndStartingAgain()
    {
        var dir = Play.NewDataDir();
        var host = Play.Launch(dir);
        host.Execute("garage");
        var data = DataController.Instance;
        data.CoinsProperty = 5000;
        // These commands run in order on the garage screen; the relaunch below expects their
        // effects: Jeep active, its colour 1 and its engine upgrade quest at progress 1.
        foreach (var command in new[] { "next", "buy", "upgrade Engine", "accept", "tap-car" })
        {
            host.Execute(command);
        }
        // A run's record and coins, not yet written: quitting writes them with the paint and the quest.
        data.ActiveTrack = 0;
        data.UpdateDistanceData(0, 321);
        data.CoinsProperty += 7;
        var coins = data.CoinsProperty;
        host.Execute("quit");

        // Relaunching the same folder reloads everything, so each assertion reads back one saved
        // value, including the 321 distance and the 7 extra coins.
        Play.Launch(dir);
        data = DataController.Instance;
        Assert.Equal(coins, data.CoinsProperty);
        Assert.Equal(CarsEnum.Jeep, data.ActiveVehicle);
        Assert.Equal(0, data.ActiveTrack);
        Assert.Equal(321, (int)data.GetTrackSave(0).maxDistance);
        Assert.Equal(1, data.GetCarData(CarsEnum.Jeep).color);
        // The first UpgradeComponentQuest in the Jeep's collection is the one the upgrade
        // advanced; its Hash is the key under which the save stores task progress.
        var engineQuest = QuestManager.Instance.QuestCollections.First(c => c.CarTypeName == CarsEnum.Jeep).Quests.OfType<UpgradeComponentQuest>().First();
        Assert.Equal(1, data.GetTasksData(engineQuest.Hash).Progress);
    }

    /// <summary>The boot scene's camera; a scene's own MainCamera is adopted and switched off.</summary>
    static void AssertCameraAdopted()
    {
        // The kept camera is the one carrying CameraAdjuster, and Camera.main must resolve to it.
        var kept = Object.FindObjectOfType<CameraAdjuster>().GetComponent<Camera>();
        Assert.Same(kept, Camera.main);
        // Passing true includes inactive objects, so the switched-off scene camera is found;
        // Single fails unless exactly one other MainCamera-tagged camera exists.
        var own = Object.FindObjectsOfType<Camera>(true).Single(c => c.gameObject.tag == "MainCamera" && c != kept);
        Assert.False(own.gameObject.activeSelf);
        // The kept camera must have taken over the scene camera's field of view and far clip
        // plane.
        Assert.Equal(own.fieldOfView, kept.fieldOfView);
        Assert.Equal(own.farClipPlane, kept.farClipPlane);
    }

    [Fact]
    public void PlayGarageAndRestartChangeScenesBehindAFade()
    {
        var dir = Play.NewDataDir();
        // The first launch plays the intro and quits, so this second launch opens the garage.
        Play.Launch(dir).Execute("quit");
        var host = Play.Launch(dir);
        DataController.Instance.CoinsProperty = 77;
        // Each task the switch waits for runs, however many subscribe.
        var tasks = new System.Collections.Generic.List<string>();
        System.Collections.IEnumerator Task(string name) { tasks.Add(name); yield break; }
        SceneController.Instance.SceneLoadingEvent += scene => Task("loading " + scene);
        SceneController.Instance.SceneDelayEvent += scene => Task("ad");
        SceneController.Instance.SceneDelayEvent += scene => Task("car");
        var lines = host.Execute("play");
        Assert.Equal(new[] { "loading LevelScene", "ad", "car" }, tasks);
        Assert.Contains("scenes: Main, LevelScene", lines);
        Assert.Contains(lines, l => l.StartsWith("log: Loading: "));
        // save.json must already hold the 77 coins after play, without a quit.
        Assert.Equal(77, JsonUtility.FromJson<DataContainer>(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "save.json"))).Coins);
        // Exactly one root Ground(Clone) must exist in the level.
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.parent == null && t.name == "Ground(Clone)");
        AssertCameraAdopted();
        var run = GameManager.Instance;

        host.Execute("pause");
        lines = host.Execute("restart");
        Assert.Contains(lines, l => l.StartsWith("log: Loading: "));
        // The first run's GameManager must be gone after the restart, while exactly one new
        // GameManager exists.
        Assert.True(run == null);
        Assert.Equal(SceneNamesEnum.LevelScene, SceneController.Instance.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Equal(0f, SceneController.Instance.FaderCanvasGroup.alpha, 3);

        host.Execute("pause");
        Assert.Contains("scenes: Main, Garage", host.Execute("garage"));
        Assert.Equal(SceneNamesEnum.Garage, SceneController.Instance.CurrentScene);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Ground(Clone)");
        AssertCameraAdopted();
    }

    [Fact]
    public void ASceneRequestDuringAFadeIsIgnored()
    {
        var dir = Play.NewDataDir();
        Play.Launch(dir).Execute("quit");
        var host = Play.Launch(dir);
        var scenes = SceneController.Instance;
        // Tapping PlayButton starts the switch to LevelScene; 0.5 s later the IntroScene request
        // arrives during that fade and must change nothing.
        host.Tap("PlayButton");
        host.Run(0.5f);
        scenes.FadeAndLoadScene(SceneNamesEnum.IntroScene);
        host.Run(0.75f);
        Assert.Equal(SceneNamesEnum.LevelScene, scenes.CurrentScene);
        // By now CurrentScene already names LevelScene while alpha is still partway, so the fade
        // back in is under way.
        Assert.InRange(scenes.FaderCanvasGroup.alpha, 0.1f, 0.9f);
        scenes.FadeAndLoadScene(SceneNamesEnum.Garage);
        host.Settle();
        Assert.Equal(new[] { "Main", "LevelScene" }, Scenes());
        Assert.Equal(SceneNamesEnum.LevelScene, scenes.CurrentScene);

        // Also while the scenes change behind the black screen, between the fades.
        scenes.FadeAndLoadScene(SceneNamesEnum.Garage);
        // The loop steps one frame at a time and stops at the first frame in which the fader no
        // longer blocks raycasts. The IntroScene request then arrives at that point, and the
        // assertion expects Garage to remain.
        while (scenes.FaderCanvasGroup.blocksRaycasts)
        {
            host.Run(Host.Frame);
        }
        scenes.FadeAndLoadScene(SceneNamesEnum.IntroScene);
        host.Settle();
        Assert.Equal(new[] { "Main", "Garage" }, Scenes());
    }
}
