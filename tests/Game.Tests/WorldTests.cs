/*
 * Plays the example level and checks how the world and the cameras react to the car: shader
 * globals, merged meshes, opacity, water and grass deformation, breakable crates, triggers, random
 * scenery, the windmill and the Cinemachine cameras. Level opens the garage on a fresh save, runs
 * an optional garage action and starts play; DriveTo and Roll place the car, and the world is then
 * read through scene searches. Near picks a named part by its z distance, Under reads the direct
 * children whose names start with a prefix, and Dent measures how far a surface mesh has left its
 * rest height. Faults collects exceptions whose text names the world's or the cameras' components,
 * and most tests end by expecting none.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Read from the spawner on every access, so after SpawnVehicle it refers to the new car.
    /// </summary>
    static GameObject Car => GameManager.Instance.Spawner.currentCar;

    static Rigidbody Body => Car.GetComponent<Rigidbody>();

    static float Z => Car.transform.position.z;

    /// <summary>A second launch on a new save folder (the first plays the intro), then Play in the garage.</summary>
    static Host Level(System.Action inGarage = null)
    {
        var host = Play.InGarage();
        // Runs before "play", so changes to the save made here shape the run.
        inGarage?.Invoke();
        host.Execute("play");
        return host;
    }

    static void DriveTo(Host host, float z)
    {
        // At most 60 half-second gas commands (30 s); the loop stops once the car passes z and
        // does not fail if the car never gets there.
        for (int i = 0; i < 60 && Z < z; i++)
        {
            host.Execute("gas 0.5");
        }
    }

    /// <summary>The part of that name nearest to z along the track.</summary>
    static T Near<T>(string name, float z) where T : Component =>
        Object.FindObjectsOfType<T>(true).Where(c => c.name == name).OrderBy(c => Mathf.Abs(c.transform.position.z - z)).First();

    /// <summary>
    /// Looks only at direct children; a child with a matching name but without a T gives null.
    /// </summary>
    static T[] Under<T>(Component root, string prefix) where T : Component =>
        Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i)).Where(t => t.name.StartsWith(prefix)).Select(t => t.GetComponent<T>()).ToArray();

    /// <summary>
    /// The largest distance of any vertex from the rest height; heights of 0.3 and −0.1 at level 0
    /// give 0.3, and a flat surface gives 0.
    /// </summary>
    static float Dent(MeshDeformable surface, float level) => surface.GetComponent<MeshFilter>().sharedMesh.vertices.Max(v => Mathf.Abs(v.y - level));

    /// <summary>Exceptions thrown in the world's and the cameras' code.</summary>
    static string[] Faults() => EngineHost.Exceptions.Select(e => e.ToString()).Where(e => new[] { "Sleepy", "CollisionDisable", "CollisionHideMesh", "CollisionParticles", "CollisionReplaceMesh", "MeshDeform", "ProximityTrigger", "EventOnTrigger",
        "RandomObject", "Semitransparent", "MeshOptimizer", "Rotator", "Follower", "CameraController", "CMInGame", "CMSetTargets", "ImAliveCM", "GyroCamera", "CameraAdjuster", "WorldParts" }.Any(e.Contains)).ToArray();

    /// <summary>
    /// The active car's first HitInteractableQuest, read anew each time.
    /// </summary>
    static HitInteractableQuest HitQuest => QuestManager.Instance.QuestCollections.First(c => c.CarTypeName == DataController.Instance.ActiveVehicle).Quests.OfType<HitInteractableQuest>().First();

    [Fact]
    public void DrivingThroughTheWorld_PropsWaterGrassTriggersAndSceneryReactToTheCar()
    {
        // The globals are cleared to zero and −1 first, so matching values afterwards prove the
        // level set them.
        var globals = new[] { "_FogColorNear", "_FogColorFar", "_ColorFront", "_ColorBack", "_ColorLeft", "_ColorRight", "_ColorTop" };
        foreach (var name in globals)
        {
            Shader.SetGlobalColor(name, new Color(0, 0, 0, 0));
        }
        Shader.SetGlobalFloat("_FogStrength", -1);
        Shader.SetGlobalFloat("_Rotation", -1);
        // Fixes Unity's random sequence, so the chance-based scenery comes out the same way on
        // every run.
        Random.InitState(16);
        var host = Level();
        // A piece added before FindRigidbody has found its rigidbody wakes without a fault.
        new GameObject("Piece").AddComponent<SleepyRigidbody>();

        var style = Object.FindObjectOfType<TrackStyle>();
        // The track style's colours must land in the same order as the global names listed above.
        Assert.Equal(new[] { style.fogColorNear, style.fogColorFar, style.colorFront, style.colorBack, style.colorLeft, style.colorRight, style.colorTop }, globals.Select(Shader.GetGlobalColor));
        Assert.Equal(style.fogStraight, Shader.GetGlobalFloat("_FogStrength"));
        Assert.Equal(style.colorBoxRotation, Shader.GetGlobalFloat("_Rotation"));

        // The rocks of one material became one mesh where they stood; the flower beside them stayed where it was built.
        var rocks = Object.FindObjectOfType<MeshOptimizer>();
        var sources = Under<MeshRenderer>(rocks, "Rock");
        // The source rocks are deactivated once their meshes have been merged.
        Assert.All(sources, r => Assert.False(r.gameObject.activeSelf));
        Assert.Equal(new Vector3(-8, 0.3f, 40), Near<Transform>("Flower", 40).position);
        var merged = rocks.GetComponent<MeshRenderer>();
        Assert.Equal(32, rocks.GetComponent<MeshFilter>().sharedMesh.vertexCount);
        // The merged mesh must be both shown and part of a static batch.
        Assert.True(merged.enabled && merged.isPartOfStaticBatch);
        // Grows one box over all the source bounds, to compare it with the merged mesh's bounds.
        var box = sources[0].bounds;
        foreach (var r in sources)
        {
            box.Encapsulate(r.bounds.min);
            box.Encapsulate(r.bounds.max);
        }
        // The pile stood at (-9, 0, 35); its root, reset to the origin, took the hidden sources along.
        Assert.True((box.center + new Vector3(-9, 0, 35) - merged.bounds.center).magnitude < 1e-3f && (box.size - merged.bounds.size).magnitude < 1e-3f);
        // Static sources shown again stand in for the merged mesh, and hidden give it back.
        foreach (var r in sources)
        {
            // Marked static so that ShowMeshes turns the sources back on and the merged renderer
            // off.
            r.gameObject.isStatic = true;
        }
        rocks.ShowMeshes();
        Assert.All(sources, r => Assert.True(r.gameObject.activeInHierarchy && r.enabled));
        Assert.False(merged.enabled);
        rocks.HideMeshes();
        Assert.All(sources, r => Assert.False(r.enabled));
        Assert.True(merged.enabled);
        // A pile whose root is a rock too merges the rock under it as well.
        var pile = new GameObject("Pile");
        // The child rock shares the root's mesh and material, so the merge has two meshes to
        // combine; its result is checked after the next gas command.
        var under = new GameObject("Rock");
        under.transform.SetParent(pile.transform, false);
        foreach (var go in new[] { pile, under })
        {
            go.AddComponent<MeshFilter>().sharedMesh = sources[0].GetComponent<MeshFilter>().sharedMesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = merged.sharedMaterial;
        }
        pile.AddComponent<MeshOptimizer>();

        var fireworks = Object.FindObjectOfType<EventOnTrigger>().GetComponentInChildren<ParticleSystem>();
        var flock = Object.FindObjectOfType<ProximityTrigger>().GetComponentInChildren<ParticleSystem>();
        // Neither effect plays before the car has reached its trigger.
        Assert.False(fireworks.isPlaying || flock.isPlaying);

        // Under the arch its glass fades with the car's distance: 0.2 at the car, 1 at 20 m.
        host.Execute("gas 1.5");
        var arch = Object.FindObjectOfType<Semitransparent>();
        float d = Vector3.Distance(arch.transform.position, Car.transform.position);
        Assert.InRange(d, 0, 20);
        // Opacity is 0.2 + 0.8 × d / 20, so a car 10 m away gives 0.6; the comparison uses 3
        // decimal places.
        Assert.Equal(0.2f + 0.8f * d / 20, arch.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Opacity"), 3);
        Assert.False(under.activeSelf);
        Assert.Equal(16, pile.GetComponent<MeshFilter>().sharedMesh.vertexCount);

        var water = Object.FindObjectOfType<MeshDeformableWater>();
        var grass = Object.FindObjectOfType<MeshDeformablePlants>();
        DriveTo(host, 60);
        // At z 60 only the water is dented, between 0.02 and 1, and the grass is still flat.
        Assert.InRange(Dent(water, WorldParts.WaterLevel), 0.02f, 1);
        Assert.Equal(0, Dent(grass, WorldParts.GrassHeight));
        DriveTo(host, 90);
        // By z 90 the grass is pressed down by more than 0.2 and never pushed above its height.
        Assert.True(grass.GetComponent<MeshFilter>().sharedMesh.vertices.All(v => v.y <= WorldParts.GrassHeight));
        Assert.True(Dent(grass, WorldParts.GrassHeight) > 0.2f);
        Assert.True(fireworks.isPlaying && flock.isPlaying);

        // The crate on the next segment: the fast car wakes its planks and runs every action; the hit counts for the quest.
        DriveTo(host, 125);
        // The nearest crate to z 120, reached at speed by the time the car passes 125.
        var crate = Near<SleepyRidgidbodyParent>("Crate", 120);
        var planks = Under<Rigidbody>(crate, "Plank");
        Assert.All(planks, p => Assert.True(p.useGravity && p.GetComponent<BoxCollider>().enabled));
        Assert.False(Under<MeshRenderer>(crate, "Lid")[0].enabled);
        Assert.False(Under<Transform>(crate, "Sign")[0].gameObject.activeSelf);
        Assert.True(Under<ParticleSystem>(crate, "Dust")[0].isPlaying);
        var barrier = Under<MeshFilter>(crate, "Barrier")[0];
        // The barrier's mesh is swapped for a flat one, 0.2 high, and its collider is turned off.
        Assert.Equal(0.2f, barrier.sharedMesh.bounds.size.y, 3);
        Assert.False(barrier.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, HitQuest.Progress.Current);

        // Further on, the planks left behind sleep out of sight; scenery hid by chance, the billboard by the car's level.
        DriveTo(host, 158);
        // The extra wait gives the planks left behind time to fall asleep and be hidden.
        host.Execute("wait 2");
        Assert.All(planks, p => Assert.True(!p.gameObject.activeSelf && p.IsSleeping() && !p.useGravity && !p.GetComponent<BoxCollider>().enabled));
        // This billboard is hidden for the default car's level; the billboard test shows it once
        // the engine is upgraded.
        Assert.False(Near<RandomObject>("Billboard", 145).gameObject.activeSelf);
        // Only bushes whose parent is active are counted; with the fixed seed, some of them must
        // be shown and some hidden.
        var bushes = Object.FindObjectsOfType<RandomObject>(true).Where(b => b.name.StartsWith("Bush") && b.transform.parent.gameObject.activeSelf).ToList();
        Assert.True(bushes.Count >= 4);
        Assert.Contains(bushes, b => b.gameObject.activeSelf);
        Assert.Contains(bushes, b => !b.gameObject.activeSelf);
        Assert.Empty(Faults());
    }

    /// <summary>Reads the main camera's pose in Update, after GyroCameraLevels has set it and before the brain places the camera in LateUpdate.</summary>
    class GyroProbe : MonoBehaviour
    {
        /// <summary>
        /// The last pose read in Update, in the main camera's local space.
        /// </summary>
        public Vector3 rotation, position;

        void Update()
        {
            rotation = Camera.main.transform.localEulerAngles;
            position = Camera.main.transform.localPosition;
        }
    }

    /// <summary>
    /// Maps an angle from 0..360 to −180..180, so 350 becomes −10.
    /// </summary>
    static float Angle(float degrees) => degrees > 180 ? degrees - 360 : degrees;

    [Fact]
    public void LevelCamerasFollowTheCarSwitchBySpeedAndInteractablesAndSwayWithTheGyroAfterGameOver()
    {
        var host = Level();
        var main = Camera.main;
        var brain = main.GetComponent<CinemachineBrain>();
        // The scene's own Main Camera is left inactive, and the live main camera must copy its
        // field of view, far clip and background.
        var sceneCamera = Object.FindObjectsOfType<Camera>(true).Single(c => c.name == "Main Camera" && c != main);
        Assert.False(sceneCamera.gameObject.activeSelf);
        Assert.Equal((sceneCamera.fieldOfView, sceneCamera.farClipPlane, sceneCamera.backgroundColor), (main.fieldOfView, main.farClipPlane, main.backgroundColor));
        var cm = Object.FindObjectOfType<CMInGameController>();
        var cams = new[] { cm.PrimaryCam, cm.NormalCam, cm.NormalObjCam, cm.BigObjCam };
        // Every virtual camera follows the current car.
        Assert.All(cams, c => Assert.Same(Car.transform, c.m_Follow));
        Assert.Same(cm.PrimaryCam, brain.ActiveVirtualCamera);

        // Above SpeedToBlend the primary camera gives way to the normal one, which the main camera then sits on.
        DriveTo(host, 60);
        Assert.False(cm.PrimaryCam.gameObject.activeSelf);
        Assert.Same(cm.NormalCam, brain.ActiveVirtualCamera);
        // Above SpeedToBlend the main camera sits within 0.5 m of the car's position plus the
        // normal camera's follow offset.
        Assert.True((Car.transform.position + cm.NormalCam.m_FollowOffset - main.transform.position).magnitude < 0.5f);

        // The crate (a normal interactable) and then the windmill (a big one) draw their cameras while near.
        DriveTo(host, 100);
        Assert.Same(cm.NormalObjCam, brain.ActiveVirtualCamera);
        DriveTo(host, 152);
        Assert.False(cm.NormalObjCam.gameObject.activeSelf);
        Assert.Same(cm.BigObjCam, brain.ActiveVirtualCamera);
        Assert.Same(Car.transform, cm.BigObjCam.m_LookAt);

        // Stopped, the primary camera comes back; out of fuel, the camera sways with the phone within its limits.
        host.Execute("brake 3");
        host.Execute("wait 2");
        Assert.True(cm.PrimaryCam.gameObject.activeSelf);
        // Waits up to 20 more two-second steps until the game-over dialog becomes interactable.
        for (int i = 0; i < 20 && !Object.FindObjectOfType<GameOverDialog>().GetComponent<CanvasGroup>().interactable; i++)
        {
            host.Execute("wait 2");
        }
        var gyro = Object.FindObjectOfType<GyroCameraLevels>();
        var probe = new GameObject("Probe").AddComponent<GyroProbe>();
        // One short wait lets the probe record the pose before any gyro input.
        host.Execute("wait 0.1");
        var (baseRotation, basePosition) = (probe.rotation, probe.position);
        Assert.Equal(sceneCamera.transform.eulerAngles.x, baseRotation.x, 1);
        // The gyro rate is held for 4 s, long enough to reach the limits; each offset must then
        // lie between half the limit and the limit, plus 1e-3.
        Input.gyro.rotationRateUnbiased = new Vector3(1, -1, 0);
        host.Execute("wait 4");
        Input.gyro.rotationRateUnbiased = Vector3.zero;
        float r = gyro.RotationLimit + 1e-3f, p = gyro.PositionLimit + 1e-3f;
        Assert.InRange(Angle(probe.rotation.x - baseRotation.x), -r, -r / 2);
        Assert.InRange(Angle(probe.rotation.y - baseRotation.y), r / 2, r);
        Assert.InRange(probe.position.y - basePosition.y, -p, -p / 2);
        Assert.InRange(probe.position.z - basePosition.z, -p, -p / 2);

        // Revived, the car is still the one every camera follows.
        host.Execute("revive");
        Assert.All(cams, c => Assert.Same(Car.transform, c.m_Follow));
        Assert.True((Car.transform.position - main.transform.position).magnitude < 20);
        Assert.Empty(Faults());
    }

    /// <summary>Puts the car at z on the road, rolling forward at that speed with no throttle.</summary>
    static void Roll(float z, float speed)
    {
        // Places the car level at 0.6 m on the road's centre line with no spin, moving forward
        // along z.
        Car.transform.position = new Vector3(0, 0.6f, z);
        Car.transform.rotation = Quaternion.identity;
        Body.velocity = new Vector3(0, 0, speed);
        Body.angularVelocity = Vector3.zero;
    }

    [Fact]
    public void BreakableCrate_BreaksOnceForTheCarAboveItsThreshold_EachActionKeepsItsOwn()
    {
        var host = Level();
        DriveTo(host, 80);
        host.Execute("brake 2");
        var crate = Near<SleepyRidgidbodyParent>("Crate", 120);
        var planks = Under<Rigidbody>(crate, "Plank");
        var (lid, sign, dust, barrier) = (Under<MeshRenderer>(crate, "Lid")[0], Under<Transform>(crate, "Sign")[0].gameObject, Under<ParticleSystem>(crate, "Dust")[0], Under<MeshFilter>(crate, "Barrier")[0]);
        var intact = barrier.sharedMesh;

        // A body on another layer passes through the trigger: nothing happens.
        var ball = new GameObject("Ball");
        // The ball flies through the crate's trigger on another layer and must break nothing.
        ball.transform.position = new Vector3(0, 1, 117);
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        host.Execute("wait 1");
        // Too slow: the car stops at the barrier and breaks nothing.
        Roll(113, 2);
        host.Execute("wait 4");
        Assert.InRange(Z, 115, 121);
        Assert.InRange(Body.velocity.magnitude, 0, 0.5f);
        Assert.All(planks, p => Assert.False(p.useGravity));
        Assert.True(lid.enabled && sign.activeSelf && !dust.isPlaying && barrier.sharedMesh == intact);
        Assert.Equal(0, HitQuest.Progress.Current);

        // At 6 m/s it breaks: every action above 3 m/s runs, the sign (8 m/s) stays; the hit counts once.
        Roll(110, 6);
        host.Execute("wait 2");
        Assert.All(planks, p => Assert.True(p.useGravity));
        Assert.True(!lid.enabled && sign.activeSelf && dust.isPlaying && barrier.sharedMesh != intact);
        Assert.Equal(1, HitQuest.Progress.Current);
        // A second, faster hit at 20 m/s changes nothing: the crate breaks only once, so the sign
        // stays up and the hit count stays at 1.
        Roll(110, 20);
        host.Execute("wait 1");
        Assert.True(sign.activeSelf);
        Assert.Equal(1, HitQuest.Progress.Current);
        Assert.Empty(Faults());
    }

    [Fact]
    public void WaterAndGrass_WaterDragsByDensityAndSpringsBack_GrassStaysDown_OnlyTheFootprintMoves()
    {
        var host = Level();
        var water = Object.FindObjectOfType<MeshDeformableWater>();
        var grass = Object.FindObjectOfType<MeshDeformablePlants>();
        Roll(25, 15);
        // Steps the engine up to 600 frames until the car passes z, then returns its forward
        // speed.
        float Speed(float z)
        {
            for (int i = 0; i < 600 && Z < z; i++)
            {
                EngineHost.Step(Host.Frame);
            }
            return Body.velocity.z;
        }
        // C# evaluates left to right, so Speed(30) runs before Speed(40); each difference is the
        // speed lost over 10 m, first on the road and then in the water.
        float dry = Speed(30) - Speed(40), wet = Speed(44) - Speed(54);
        Assert.InRange(dry, 0, 1);
        Assert.True(wet > dry + 1, $"in water {wet} m/s lost, on the road {dry}");
        float waterDent = Dent(water, WorldParts.WaterLevel);
        Speed(80);
        float grassDent = Dent(grass, WorldParts.GrassHeight);
        Assert.True(waterDent > 0.02f && grassDent > 0.2f, $"water {waterDent} grass {grassDent}");
        host.Execute("brake 3");
        host.Execute("wait 5");
        // After 5 s at rest the water springs back to below a fifth of its dent, while the grass
        // keeps exactly the dent it had.
        Assert.InRange(Dent(water, WorldParts.WaterLevel), 0, waterDent / 5);
        Assert.Equal(grassDent, Dent(grass, WorldParts.GrassHeight));
        // Vertices on the edge of the trigger box's footprint never move.
        foreach (var (surface, level) in new[] { (water as MeshDeformable, WorldParts.WaterLevel), (grass, WorldParts.GrassHeight) })
        {
            var size = surface.GetComponent<BoxCollider>().size;
            // The vertices' local x and z are compared with half the box size, which assumes the
            // footprint is centred on the mesh's origin.
            Assert.All(surface.GetComponent<MeshFilter>().sharedMesh.vertices.Where(v => Mathf.Abs(v.x) >= size.x / 2 || Mathf.Abs(v.z) >= size.z / 2), v => Assert.Equal(level, v.y));
        }
        Assert.Empty(Faults());
    }

    [Fact]
    public void BigObjectCamera_FollowsAndLooksAtACarSpawnedWhileItIsLive()
    {
        var host = Level();
        DriveTo(host, 125);
        var big = Object.FindObjectOfType<CMInGameController>().BigObjCam;
        // Past z 125 the big-object camera is live when the car is replaced.
        Assert.True(big.gameObject.activeSelf);
        var first = Car;
        GameManager.Instance.Spawner.SpawnVehicle();
        host.Execute("wait 0.5");
        Assert.NotSame(first, Car);
        Assert.Same(Car.transform, big.m_LookAt);
        Assert.Same(Car.transform, big.m_Follow);
        Assert.Empty(Faults());
    }

    [Fact]
    public void Billboard_StandsForACarOfItsLevel()
    {
        // Upgrades the engine to grade 4 in the garage, which must make the car level 1 and show
        // the billboard near z 145.
        var host = Level(() => DataController.Instance.UpdateCarDataGrade(DataController.Instance.ActiveVehicle, CarComponentsEnum.Engine, 4));
        DriveTo(host, 100);
        Assert.Equal(1, GameManager.Instance.CurrentVehicleProperties.Upgrades.CurrentCarLevel);
        Assert.True(Near<RandomObject>("Billboard", 145).gameObject.activeSelf);
    }

    [Fact]
    public void Triggers_ProximityFiresAgainOnlyWhileTheCarIsNear_CheckpointIgnoresOtherLayers()
    {
        var host = Level();
        var fireworks = Object.FindObjectOfType<EventOnTrigger>().GetComponentInChildren<ParticleSystem>();
        var flock = Object.FindObjectOfType<ProximityTrigger>().GetComponentInChildren<ParticleSystem>();
        var ball = new GameObject("Ball");
        ball.transform.position = new Vector3(3, 1, 80);
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        // The ball crosses the checkpoint and is beyond z 86 after 1.5 s, without setting off the
        // fireworks.
        host.Execute("wait 1.5");
        Assert.True(ball.transform.position.z > 86);
        Assert.False(fireworks.isPlaying);
        DriveTo(host, 70);
        host.Execute("wait 1.1");
        Assert.True(flock.isPlaying);
        // While the car is near, the stopped flock starts again within 1.2 s; once the car has
        // driven past, it stays stopped.
        flock.Stop();
        host.Execute("wait 1.2");
        Assert.True(flock.isPlaying);
        DriveTo(host, 130);
        flock.Stop();
        host.Execute("wait 1.2");
        Assert.False(flock.isPlaying);
        Assert.True(fireworks.isPlaying);
    }

    [Fact]
    public void Windmill_RotorTurns_CabinHangsFromItsTipAndSpinsAsItSwings_CameraKeepsItsOffset()
    {
        var host = Level();
        DriveTo(host, 90);
        var windmill = Near<ImAliveCMInteractObject>("Windmill", 140);
        var rotor = Under<Transform>(windmill, "Rotor")[0];
        var (tip, cabin, cam) = (rotor.GetChild(0), Under<Transform>(windmill, "Cabin")[0], Under<Transform>(windmill, "CabinCam")[0]);
        var (angle, spin, offset) = (rotor.localEulerAngles.z, cabin.rotation, cam.position - cabin.position);
        host.Execute("wait 1.75");
        // The rotor must turn about 90° (88 to 92) in 1.75 s, which is about 51° per second.
        Assert.InRange(Mathf.Repeat(rotor.localEulerAngles.z - angle, 360), 88, 92);
        // The cabin hangs 1 m straight below the tip, within 0.1 m, and keeps its camera at its
        // first offset, within 0.2 m.
        Assert.True((tip.position + Vector3.down - cabin.position).magnitude < 0.1f);
        Assert.NotEqual(spin, cabin.rotation);
        Assert.True((cabin.position + offset - cam.position).magnitude < 0.2f);
    }
}
