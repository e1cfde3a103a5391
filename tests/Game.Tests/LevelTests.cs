/*
 * Drives level runs: Run opens the garage, changes the live save, issues garage commands and Play,
 * and checks that the level scene loaded. Tests steer the car with gas, brake and wait commands,
 * or move it with Place. They then check the car's physics, the fuel and nitro gauges, the HUD
 * labels, the distance quest, game over, pause, revive, restart and the streamed track segments.
 * Car and the properties built on it look up GameManager's current car on every access, so they
 * follow the new car after a restart.
 */
using System.Collections.Generic;
using System.Linq;
using NWH.VehiclePhysics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
    /// <summary>A later launch on the save folder (the garage), the save changed as given, the garage commands, then Play.</summary>
    static Host Run(string dir = null, System.Action<DataController> change = null, params string[] garage)
    {
        var host = Play.InGarage(dir);
        // The change is made to the live controller after the garage has opened and is not saved,
        // so only the level spawned by play sees it.
        change?.Invoke(DataController.Instance);
        // Play is appended last, so the garage commands run first.
        foreach (var command in garage.Append("play"))
        {
            host.Execute(command);
        }
        // This guard fails the test when play stayed in the garage, for example because a locked
        // car was on show.
        Assert.Equal(SceneNamesEnum.LevelScene, SceneController.Instance.CurrentScene);
        return host;
    }

    static GameObject Car => GameManager.Instance.Spawner.currentCar;
    static Rigidbody Body => Car.GetComponent<Rigidbody>();
    static VehicleController Controller => Car.GetComponent<VehicleController>();
    static VehicleFuelNitro Gauges => Car.GetComponent<VehicleFuelNitro>();
    /// <summary>
    /// Includes inactive objects, so a hidden label can still be found and checked.
    /// </summary>
    static TextMeshProUGUI Label(string name) => Object.FindObjectsOfType<TextMeshProUGUI>(true).First(t => t.name == name);
    static TrackSave Track => DataController.Instance.GetTrackSave(DataController.Instance.ActiveTrack);
    /// <summary>
    /// Ordered by z, so index 0 is the rearmost segment and the last index is the frontmost.
    /// </summary>
    static Segment[] Segments => Object.FindObjectsOfType<Segment>(true).OrderBy(s => s.transform.position.z).ToArray();

    /// <summary>Waits until the run is over (pickups on the way may refill the fuel); the lines shown meanwhile.</summary>
    static List<string> UntilOver(Host host)
    {
        var lines = new List<string>();
        // At most 20 waits of 5 s, so 100 s in all; it stops early once the engine has stopped and
        // never asserts that it did.
        for (int i = 0; i < 20 && Controller.engine.IsRunning; i++)
        {
            lines.AddRange(host.Execute("wait 5"));
        }
        return lines;
    }

    /// <summary>The segments are chained end to start, none twice, at most previous, current and next.</summary>
    static void AssertWindow()
    {
        var segments = Segments;
        // Streaming keeps between one and three segments. Each one starts at the world position of
        // the previous segment's connection point.
        Assert.InRange(segments.Length, 1, 3);
        for (int i = 1; i < segments.Length; i++)
        {
            Assert.Equal(segments[i - 1].transform.TransformPoint(segments[i - 1].connectionPoint), segments[i].transform.position);
        }
    }

    /// <summary>Sets the car down at rest at that z along the track, in hops of 40 m so the track there is loaded and shown.</summary>
    static void Place(Host host, float z, Quaternion? rotation = null)
    {
        // MoveTowards returns z exactly once it is within 40, so the float inequality does end.
        // Example: from 0 to 110 the hops land at 40, 80 and 110.
        for (float at = Car.transform.position.z; at != z;)
        {
            at = Mathf.MoveTowards(at, z, 40);
            // Only the ground layer is hit: the ray is cast from 100 m up at x 0, 200 m down.
            Physics.Raycast(new Vector3(0, 100, at), Vector3.down, out var hit, 200, 1 << Tracks.GroundLayer);
            // The car is set 0.7 above the ground, or 1.4 on the last hop when a rotation is
            // given, which leaves room for a car turned over.
            Car.transform.position = hit.point + Vector3.up * (at == z && rotation != null ? 1.4f : 0.7f);
            Car.transform.rotation = at == z ? rotation ?? Quaternion.identity : Quaternion.identity;
            // Both velocities are cleared so the car is at rest after every hop.
            Body.velocity = Body.angularVelocity = Vector3.zero;
            // The wait lets the track stream in around the new spot before the next hop.
            host.Execute("wait 1.1");
        }
    }

    [Fact]
    public void ARunStreamsTheTrackAroundTheCarThatSpawnsWithItsGradesPerksPushAndDriver()
    {
        var host = Run(change: data =>
        {
            // Every component grade is set to 10, which the asserts below show gives a car level
            // of 10 and half the engine range.
            foreach (var c in data.GetCurrentCarProperties().GetComponentList())
            {
                data.GetCarComponentGrade(c).CurrentLevel = 10;
            }
            data.GetEquipmentData(EquipmentEnum.Magnet).Equipped = true;
            data.GetEquipmentData(EquipmentEnum.LowFuelBoost).level = 1;
            data.GetEquipmentData(EquipmentEnum.LowFuelBoost).Equipped = true;
        });
        var data = DataController.Instance;
        var prefab = data.GetCurrentCarProperties().levelPrefab;
        Assert.Equal(data.ActiveVehicle, GameManager.Instance.Spawner.carType);
        // The engine power is the midpoint between the prefab's power and the bound's maximum.
        Assert.Equal(Mathf.Lerp(prefab.GetComponent<VehicleController>().engine.maxPower, prefab.GetComponent<CarUpgrade>().Bounds.engineGroup.MaxEnginePower, 0.5f), Controller.engine.maxPower);
        Assert.True(Car.GetComponent<CarEquipment>().IsBoostEnabled(EquipmentEnum.Magnet));
        Assert.True(Car.GetComponentsInChildren<EquipmentInstantiator>().First(e => e.name == "MagnetMount").transform.GetChild(0).gameObject.activeSelf);
        // Four grades of 10 make level 10, whose push is 1.5 times level 0's (4 m/s; about 3 are left by now).
        Assert.Equal(10, data.GetCarData().VehicleLevel);
        Assert.InRange(Body.velocity.z, 4.5f, 6f);
        var driver = Car.GetComponentInChildren<ManSpawner>().transform.GetChild(0);
        Assert.Equal(Body, driver.GetComponent<FixedJoint>().connectedBody);
        // At spawn the frontmost segment sits at the origin.
        Assert.Equal(Vector3.zero, Segments[^1].transform.position);

        host.Execute("gas 3");
        host.Execute("wait 3");
        Assert.InRange(Car.transform.position.z, 110, 160);
        AssertWindow();
        // Three seconds of gas bring the car into the second segment. The segments sit 100 m
        // apart, at 0, 100 and 200.
        Assert.Equal(new[] { 0f, 100f, 200f }, Segments.Select(s => s.transform.position.z));
        // The car's segment is shown; the next, loaded at its end, until the car is within 40 m of it.
        Assert.True(Segments[1].gameObject.activeSelf);
        Assert.False(Segments[2].gameObject.activeSelf);
        // The driver is held by a joint, so it stays within 0.1 of its seat point on the car.
        Assert.InRange((driver.position - Car.transform.TransformPoint(new Vector3(0, 0.8f, -0.5f))).magnitude, 0, 0.1f);

        // The low-fuel perk (level 1: at 2.75) boosts once as the fuel falls past its mark, not on each frame near it.
        int nitros = 0;
        // The event fires once for each boost the perk triggers.
        Car.GetComponent<CarEquipment>().EnableNitroEvent += duration => nitros++;
        Controller.fuel.Amount = 3.5f;
        host.Execute("wait 1.5");
        // 1.5 s of burning takes the fuel from 3.5 past the 2.75 mark to between 2 and 2.7.
        Assert.InRange(Controller.fuel.Amount, 2, 2.7f);
        Assert.Equal(1, nitros);
    }

    [Fact]
    public void GasDrivesAndBurnsFuelBrakeSlowsAndTheLabelsCountMetresToTheTarget()
    {
        // The inspector left the gauges' equipment and the wheels' debris prefab unset.
        var host = Run(change: data =>
        {
            var prefab = data.GetCurrentCarProperties().levelPrefab;
            prefab.GetComponent<VehicleFuelNitro>().Set("equipment", null);
            foreach (var debris in prefab.GetComponentsInChildren<WheelDebris>())
            {
                debris.debrisParticlesPrefab = null;
            }
        });
        var lines = host.Execute("gas 1");
        int metres = GameManager.Instance.distance;
        // A second of gas covers between 8 and 40 m, and the distance label shows exactly that
        // count.
        Assert.InRange(metres, 8, 40);
        Assert.Contains(lines, l => l.StartsWith("LevelCanvas/InGamePanel/Distance: ") && l.EndsWith(" m"));
        Assert.Equal($"{metres} m", Label("Distance").text);
        var target = QuestManager.Instance.GetQuestCollectionData().OfType<AchieveDistanceQuest>().First();
        // The target label counts down from the first distance quest's maximum.
        Assert.Equal($"{target.Progress.Max - metres} m to the target", Label("DistanceToTarget").text);
        // 1 s at full throttle burns 2, the quarter second after it 0.25, of 20.
        Assert.Equal((20 - 2.25f) / 20, Gauges.GetFuelAmount(), 2);
        // The line printed after the gas shows the 2 burnt so far: (20 - 2) / 20 = 90%.
        Assert.Contains("LevelCanvas/InGamePanel/FuelGauge: 90%", lines);
        Assert.Equal(0, Gauges.GetNitroAmount());

        float speed = Body.velocity.z;
        host.Execute("brake 1");
        // One second of braking cuts the forward speed by more than 8.
        Assert.True(Body.velocity.z < speed - 8, $"{speed} -> {Body.velocity.z}");
        Assert.Empty(EngineHost.Exceptions);
        Car.GetComponent<CarEquipment>().EnableNitro(4);
        host.Execute("wait 1");
        // A 4-second nitro, 1 s in, leaves between 0.6 and 0.75 on the gauge.
        Assert.InRange(Gauges.GetNitroAmount(), 0.6f, 0.75f);
    }

    [Fact]
    public void InTheAirGasPitchesTheCarBackAndFuelBurnsAtTheBaseRate()
    {
        var host = Run();
        // Bursts of gas are repeated, 30 at most, until no wheel touches the ground.
        for (int i = 0; i < 30 && GameManager.Instance.WheelsGroundedCount > 0; i++)
        {
            host.Execute("gas 0.5");
        }
        Assert.Equal(0, GameManager.Instance.WheelsGroundedCount);
        float fuel = Controller.fuel.Amount, pitch = Body.angularVelocity.x;
        host.Execute("gas 0.5");
        // Half a second in the air burns 0.7 to 0.8, about 1.5 per second, under the 2 per second
        // of full throttle on the ground.
        Assert.InRange(fuel - Controller.fuel.Amount, 0.7f, 0.8f);
        // In the air, gas turns the car about its x axis, making the angular velocity fall by more
        // than 1.
        Assert.True(Body.angularVelocity.x < pitch - 1, $"{pitch} -> {Body.angularVelocity.x}");
    }

    [Fact]
    public void TheTargetLabelAndFlagFollowTheRunningDistanceQuestUntilItIsReached()
    {
        var host = Run();
        var target = QuestManager.Instance.GetQuestCollectionData().OfType<AchieveDistanceQuest>().First();
        var flag = Object.FindObjectsOfType<FlagBehaviour>().First(f => f.name == "TargetFlag");
        // The car is set 10 m before the target, so the label shows the remaining distance.
        Place(host, target.Progress.Max - 10);
        Assert.Equal($"{target.Progress.Max - GameManager.Instance.distance} m to the target", Label("DistanceToTarget").text);
        var ground = flag.transform.position;
        // The flag stands at the target distance measured from the spawner's z, and there is
        // ground within 1.01 m below it.
        Assert.Equal(target.Progress.Max + GameManager.Instance.Spawner.transform.position.z, ground.z, 1);
        Assert.True(Physics.Raycast(ground + Vector3.up, Vector3.down, out _, 1.01f));

        host.Execute("gas 2");
        Assert.True(GameManager.Instance.distance > target.Progress.Max);
        // Passing the target completes the quest, which hides the label but leaves the flag in
        // place.
        Assert.Equal(TaskState.RewardAwaits, target.State);
        Assert.False(Label("DistanceToTarget").gameObject.activeInHierarchy);
        Assert.Equal(ground, flag.transform.position);
    }

    [Theory]
    [InlineData("gas 1", GameOverCasesEnum.OutOfFuel, "Out of fuel")]
    [InlineData("gas 12", GameOverCasesEnum.RolledOver, "Rolled over")]
    [InlineData("brake 5", GameOverCasesEnum.Trigerred, "Crashed")]
    public void ARunEndsOutOfFuelRolledOverOrInAHazardAndTheDialogSaysWhich(string command, GameOverCasesEnum reason, string text)
    {
        var host = Run();
        var ended = new List<GameOverCasesEnum>();
        // Each game over adds its reason, so a second one would show up as a second entry.
        GameManager.Instance.GameOverEvent += ended.Add;
        // The command's lines and the lines until the engine stops are joined so the dialog lines
        // can be found among them.
        var lines = host.Execute(command).Concat(UntilOver(host)).ToList();
        // One end of a run gives one game over: the driver's head hitting the ground after it ends no run again.
        Place(host, 30, Quaternion.Euler(180, 0, 0));
        Assert.Equal(new[] { reason }, ended);
        Assert.Contains("opened LevelCanvas/GameOverDialog", lines);
        Assert.Contains("closed LevelCanvas/InGamePanel", lines);
        Assert.Equal(text, Label("Reason").text);
        Assert.False(Controller.engine.IsRunning);
    }

    [Fact]
    public void AJeepOnItsRoofEndsTheRunOnceItComesToRest()
    {
        // The Jeep is unlocked and made active in the live save only, before play spawns it.
        var host = Run(change: data =>
        {
            data.GetCarData(CarsEnum.Jeep).Access = VehicleAccess.Unlocked;
            data.ActiveVehicle = CarsEnum.Jeep;
        });
        // The Jeep's driver trigger is off, so only rolling over can end this run.
        Assert.False(Car.GetComponentInChildren<GameOverManTrigger>().enabled);
        Place(host, 30, Quaternion.Euler(180, 0, 0));
        Assert.Equal("Rolled over", Label("Reason").text);
        Assert.False(Controller.engine.IsRunning);
    }

    [Fact]
    public void GameOverRecordsTheDistanceEndsTheRentalAndSavesAndTheBestShowsNextRun()
    {
        var dir = Play.NewDataDir();
        // 1000 coins cover the rent, and next then rent picks the Jeep for this run.
        var host = Run(dir, data => data.CoinsProperty = 1000, "next", "rent");
        Assert.Equal(CarsEnum.Jeep, GameManager.Instance.Spawner.carType);
        // The best label is hidden while the track has no best distance.
        Assert.False(Label("BestDistance").gameObject.activeSelf);
        var effects = Object.FindObjectOfType<NewHighscoreEffects>();
        // Turning the component off and on runs its disable and enable handlers again.
        effects.enabled = false;
        effects.enabled = true;
        var lines = host.Execute("gas 2").Concat(host.Execute("brake 2")).Concat(UntilOver(host)).ToList();
        // One run gives both the best and the last distance.
        int best = Track.maxDistance;
        Assert.InRange(best, 40, 200);
        Assert.Equal(best, Track.lastDistance);
        // The dialog's results: metres, coins (1000 less the rent when the run began) and blueprints picked up, no stunt bonus.
        int coins = DataController.Instance.CoinsProperty - 1000 + DataController.Instance.GetCurrentCarProperties().RentPrice;
        var results = new[] { $"Distance: {best}", $"Coins: {coins}", $"Blueprints: {GameManager.Instance.BlueprintsPickedUp}", "StuntBonus: 0" };
        // Each result line has to appear among the lines shown; other lines may appear too.
        Assert.Superset(results.Select(l => "LevelCanvas/GameOverDialog/" + l).ToHashSet(), lines.ToHashSet());
        Assert.True(Object.FindObjectOfType<NewHighscoreEffects>().GetComponentInChildren<ParticleSystem>().isPlaying);
        // The run's end takes the rental back, so the Jeep is locked again, in memory and after
        // the relaunch below.
        Assert.Equal(VehicleAccess.Locked, DataController.Instance.GetCarData(CarsEnum.Jeep).Access);

        host = Play.Launch(dir);
        Assert.Equal(best, Track.maxDistance);
        Assert.Equal(VehicleAccess.Locked, DataController.Instance.GetCarData(CarsEnum.Jeep).Access);
        // The first play falls back from the locked Jeep to the Tractor, and the second starts the
        // run.
        host.Execute("play");
        host.Execute("play");
        Assert.Equal(CarsEnum.Tractor, GameManager.Instance.Spawner.carType);
        Assert.Equal(best.ToString(), Label("BestDistance").text);
        // A run ended at once records a last distance of 0, which keeps the best and shows no
        // highscore effect.
        host.Execute("brake 5");
        Assert.Equal(0, Track.lastDistance);
        Assert.Equal(best, Track.maxDistance);
        Assert.False(Object.FindObjectOfType<NewHighscoreEffects>().GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PauseStopsTimeReviveGoesOnFullAndRunningAndRestartBeginsAnew()
    {
        var host = Run();
        host.Execute("gas 2");
        Assert.Contains("opened LevelCanvas/PauseDialog", host.Execute("pause"));
        // Pausing sets timeScale to 0, so waiting moves nothing and the gas button is gone.
        Assert.Equal(0, Time.timeScale);
        var at = Car.transform.position;
        host.Execute("wait 2");
        Assert.Equal(at, Car.transform.position);
        Assert.StartsWith("no 'GasButton' button", host.Execute("gas 1")[0]);
        Assert.Contains("closed LevelCanvas/PauseDialog", host.Execute("continue"));
        Assert.Equal(1, Time.timeScale);
        // After continue, time runs at 1 again and the earlier gas carries the car on by more than
        // 1 m.
        Assert.True(Car.transform.position.z > at.z + 1);

        host.Execute("brake 1");
        UntilOver(host);
        Assert.False(Controller.engine.IsRunning);
        int metres = GameManager.Instance.distance;
        at = Car.transform.position;
        Assert.Contains("closed LevelCanvas/GameOverDialog", host.Execute("revive"));
        // Revive restarts the engine with a full tank, where the car stopped.
        Assert.True(Controller.engine.IsRunning);
        Assert.InRange(Gauges.GetFuelAmount(), 0.95f, 1);
        Assert.InRange(Car.transform.position.z - at.z, -0.1f, 0.1f);
        host.Execute("gas 2");
        Assert.True(GameManager.Instance.distance > metres + 10);
        // The revived run lays the pickups it comes to.
        Assert.Contains(Object.FindObjectOfType<ConsumableItemsSystem>().SetTypeList, p => p.transform.position.z > at.z + 20 && (p.SpawnedObjDetails.IsSpawned || p.SpawnedObjDetails.IsPickedUp));

        host.Execute("pause");
        host.Execute("restart");
        // Restart reloads the level next to the Main scene, with normal time, a full tank and the
        // distance back near 0.
        Assert.Equal(new[] { "Main", "LevelScene" }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(GameManager.Instance.distance, 0, 5);
        Assert.Equal(1, Gauges.GetFuelAmount());

        host.Execute("pause");
        host.Execute("quit");
        // Quitting from the pause dialog sets the host's Quit flag.
        Assert.True(host.Quit);
    }

    [Fact]
    public void GoingOnAndBackKeepsOneWindowOfSegmentsWithNoneTwice()
    {
        var host = Run();
        // The car moves forward, back behind the start, and forward again, and the window must
        // hold after each move.
        foreach (float z in new[] { 70f, 110f, -3f, 50f, 190f })
        {
            Place(host, z);
            AssertWindow();
        }
        // At z 190 only the segments at 100 and 200 are left.
        Assert.Equal(new[] { 100f, 200f }, Segments.Select(s => s.transform.position.z));
    }
}
