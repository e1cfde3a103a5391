// The world parts of the level: props and scenery put on the track's segments, and the level cameras.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the level's scenery as components on segment prefabs, adds the `look` and `tilt`
/// commands, and builds the level cameras. The scenery keeps its state on the GameObjects it
/// builds. Look reads that state back by finding those components in the running scene.
/// </summary>
public static class WorldParts
{
    /// <summary>Height of the water's and the grass's surface meshes above the road.</summary>
    public const float WaterLevel = 0.1f, GrassHeight = 0.6f;

    /// <summary>
    /// Puts the world parts on one segment prefab of a track: scenery, water, grass and triggers on the first one;
    /// on the others, which load once the car is out, the parts that read the car at Start: the crate, the windmill
    /// (both draw the level cameras) and random scenery.
    /// </summary>
    public static void Decorate(GameObject segment, int track, int index)
    {
        // Index 0 gets the fixed scenery, built with new materials. Every later index gets the
        // same crate, windmill, four bushes and billboard, then returns before the index 0 code.
        if (index > 0)
        {
            Crate(segment, 20);
            Windmill(segment, 40);
            for (int i = 0; i < 4; i++)
            {
                // Bushes alternate sides by parity and step 15 along z: i = 0..3 gives (-8,0,10),
                // (8,0,25), (-8,0,40) and (8,0,55). Each gets a box mesh and no material.
                Child(segment, "Bush" + i, new Vector3(i % 2 == 0 ? -8 : 8, 0, 10 + 15 * i), Box(new Vector3(2, 2, 2)), null).AddComponent<RandomObject>();
            }
            // Only the billboard has chanceToBeHidden set to 0 and VehicleLevelToVisible set to 1.
            // The bushes keep whatever RandomObject starts with.
            Child(segment, "Billboard", new Vector3(-9, 0, 45), Box(new Vector3(1, 6, 8)), null).AddComponent<RandomObject>().Set("chanceToBeHidden", 0f).Set("VehicleLevelToVisible", 1);
            return;
        }
        // A new Material is made on each call, so each decorated first segment has its own glass.
        // _Opacity starts at 1.
        var glass = new Material(Shader.Find("World/Semitransparent")) { name = "Glass" };
        glass.SetFloat("_Opacity", 1);
        var arch = Child(segment, "Arch", new Vector3(0, 5, 25), Box(new Vector3(12, 1, 2)), glass);
        // The same glass instance is both the renderer's material and the one handed to
        // Semitransparent. So any opacity written to it is what Look reads back for the arch.
        arch.AddComponent<Semitransparent>().Set("materials", new[] { glass }).Set("transparanceRange", new Vector2(0.2f, 1)).Set("distanceThreshold", 20f);

        var stone = new Material(Shader.Find("World/Stone")) { name = "Stone" };
        // Rocks is an empty parent with no mesh that shares the stone material with its four
        // children.
        var rocks = Child(segment, "Rocks", new Vector3(-9, 0, 35), null, stone);
        for (int i = 0; i < 4; i++)
        {
            // Rock i sits at x = i % 2 and z = 3i inside Rocks, and widens by 0.2 per step: widths
            // 1, 1.2, 1.4 and 1.6.
            Child(rocks, "Rock" + i, new Vector3(i % 2, 0.5f, 3 * i), Box(new Vector3(1 + i * 0.2f, 1, 1)), stone);
        }
        // Beside the rocks, not under them: the merge moves its root, and what it did not merge, to the origin.
        Child(segment, "Flower", new Vector3(-8, 0.3f, 40), Box(new Vector3(0.3f, 0.6f, 0.3f)), new Material(Shader.Find("World/Petal")));
        // Added only after all four rocks exist under it. Look later counts the inactive rocks as
        // merged.
        rocks.AddComponent<MeshOptimizer>();

        // Water sits at z = 50 with 12 rows, its vertices at WaterLevel. Look measures the dent
        // against that same constant, so the mesh height and the constant must change together.
        Surface<MeshDeformableWater>(segment, "Water", 50, WaterLevel, 12).density = 150;
        // Grass sits at z = 70 with 8 rows at GrassHeight and gets springForce, density and
        // forceDiv. The water only gets density.
        var grass = Surface<MeshDeformablePlants>(segment, "Grass", 70, GrassHeight, 8).Set("springForce", 1f);
        grass.density = 5;
        grass.forceDiv = 10;

        // Tracks.Child makes a bare child, unlike this class's Child, so the checkpoint,
        // fireworks, birds and flock carry no mesh or renderer.
        var checkpoint = Tracks.Child(segment, "Checkpoint", new Vector3(0, 0, 85));
        var fireworks = Tracks.Child(checkpoint, "Fireworks", new Vector3(0, 6, 0)).AddComponent<ParticleSystem>();
        // The box is 12 wide, 4 high and 1 deep. Its centre is 2 up, so it spans from the road to
        // a height of 4.
        Trigger(checkpoint, new Vector3(0, 2, 0), new Vector3(12, 4, 1));
        // The mask is the single bit 1 << LevelCars.Layer, so only colliders on that layer count.
        // The fireworks play through the event built by Event.
        checkpoint.AddComponent<EventOnTrigger>().Set("triggerMask", (LayerMask)(1 << LevelCars.Layer)).Set("events", Event(fireworks.Play));

        var birds = Tracks.Child(segment, "Birds", new Vector3(-8, 0, 95));
        var flock = Tracks.Child(birds, "Flock", new Vector3(0, 3, 0)).AddComponent<ParticleSystem>();
        // The birds use ProximityTrigger rather than a trigger box. Look reports both spots by
        // whether their child ParticleSystem is playing.
        birds.AddComponent<ProximityTrigger>().Set("WhenVehicleIsNear", Event(flock.Play));
    }

    /// <summary>
    /// The commands `look`: what the main camera shows of the world near the car, or in the garage where it is; and
    /// `tilt`: the device turning at the rates given (rad/s about its x and y axes), held until the next tilt.
    /// </summary>
    public static void Register(Host host)
    {
        // Look builds its whole list before anything is printed, so a UsageException it throws
        // leaves no partial output.
        host.Command("look", "look", a => Look(a).ForEach(host.Print));
        // Rates throws before the assignment on bad input, so a failed tilt keeps the previous
        // rates.
        host.Command("tilt", "tilt <x> <y>", a => Input.gyro.rotationRateUnbiased = Rates(a));
    }

    /// <summary>The two rates a `tilt` names, e.g. "tilt 0.5 -1".</summary>
    static Vector3 Rates(string[] args)
    {
        // Each argument is parsed with the invariant culture, so "0.5" reads the same on any
        // locale. An argument that fails to parse becomes NaN instead of throwing here.
        var r = args.Select(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
        // Exactly two numbers are needed: "tilt 0.5 -1" gives (0.5, -1, 0). "tilt 0.5", "tilt a
        // b", "tilt NaN 1" and three numbers all throw the usage message. The z rate is always 0.
        return r.Length == 2 && !r.Any(float.IsNaN) ? new Vector3(r[0], r[1], 0) : throw new UsageException("give two rates in rad/s");
    }

    /// <summary>
    /// In the garage this returns one camera line. On a track it returns the active camera first,
    /// then each part within 40 m of the car, from farthest behind to farthest ahead.
    /// </summary>
    static List<string> Look(string[] args)
    {
        // With no GameManager in the scene the car is null instead of throwing.
        var car = GameManager.Instance != null ? GameManager.Instance.Spawner.currentCar : null;
        // The garage reply needs no arguments, no car and a CarSwitcher in the scene. A car on a
        // track therefore takes precedence over the garage.
        if (args.Length == 0 && car == null && Object.FindObjectOfType<Garage.CarSwitcher>() != null)
        {
            var camera = Camera.main;
            return new List<string> { $"camera: position {camera.transform.position}, rotation {camera.transform.eulerAngles}, field of view {camera.fieldOfView}" };
        }
        // Any argument is refused, even on a track. With neither a car nor a CarSwitcher, the
        // message says there is no car.
        if (args.Length > 0 || car == null || Camera.main == null)
        {
            throw new UsageException(args.Length > 0 ? "look takes no arguments" : "no car on a track to look around");
        }
        var seen = new List<(float, string)>();
        // See measures signed distance along z only, so negatives are behind. It drops parts 40 m
        // or more away and parts whose parent is inactive. With the car at z 100, a crate at 120
        // reads "20 m ahead" and one at 145 is dropped.
        void See(Component part, Vector3 at, string state)
        {
            float d = at.z - car.transform.position.z;
            if (Mathf.Abs(d) < 40 && part.transform.parent.gameObject.activeInHierarchy)
            {
                seen.Add((d, $"{part.name} {Mathf.Abs(d):F0} m {(d < 0 ? "behind" : "ahead")}: {state}"));
            }
        }
        // Each crate's state is read from children by name. Renaming Barrier, Lid, Sign, Dust or
        // the Plank prefix in Crate breaks this report, and Part throws when a name is missing.
        foreach (var crate in Object.FindObjectsOfType<SleepyRidgidbodyParent>())
        {
            var c = crate.transform;
            var planks = Children(c).Where(p => p.name.StartsWith("Plank")).ToList();
            // + binds tighter than ?:, so an intact barrier gives just "intact". Only a smashed
            // one goes on to list the lid, sign, dust and planks.
            See(crate, c.position, Part(c, "Barrier").GetComponent<BoxCollider>().enabled ? "intact" : "smashed"
                + (Part(c, "Lid").GetComponent<MeshRenderer>().enabled ? "" : ", lid off") + (Part(c, "Sign").gameObject.activeSelf ? "" : ", sign knocked down")
                + (Part(c, "Dust").GetComponent<ParticleSystem>().isPlaying ? ", dust flying" : "")
                + $", {planks.Count(p => p.gameObject.activeSelf)} of {planks.Count} planks in sight");
        }
        // The dent is the largest distance of any vertex from its surface's starting height. Below
        // 0.005 m the surface counts as still.
        foreach (var surface in Object.FindObjectsOfType<MeshDeformable>())
        {
            // Any MeshDeformable other than water is measured against the grass height.
            float level = surface is MeshDeformableWater ? WaterLevel : GrassHeight;
            float dent = surface.GetComponent<MeshFilter>().sharedMesh.vertices.Max(v => Mathf.Abs(v.y - level));
            See(surface, surface.transform.position, dent < 0.005f ? "still" : surface is MeshDeformableWater ? $"ripples {dent:F2} m deep" : $"pressed down {dent:F2} m");
        }
        // Checkpoints and bird spots are walked together. Each is paired with the word it reports
        // while its particle system plays.
        foreach (var (part, effect) in Object.FindObjectsOfType<EventOnTrigger>().Select(e => (e as Component, "fireworks"))
            .Concat(Object.FindObjectsOfType<ProximityTrigger>().Select(p => (p as Component, "flying up"))))
        {
            // The first ParticleSystem found under the part decides. That is the fireworks or
            // flock child built in Decorate.
            See(part, part.transform.position, part.GetComponentInChildren<ParticleSystem>().isPlaying ? effect : "quiet");
        }
        foreach (var arch in Object.FindObjectsOfType<Semitransparent>())
        {
            // Reads the renderer's shared material, which is the glass instance Semitransparent
            // was given.
            See(arch, arch.transform.position, $"opacity {arch.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Opacity"):F2}");
        }
        foreach (var rocks in Object.FindObjectsOfType<MeshOptimizer>())
        {
            // Inactive direct children of the rock root are counted as merged rocks.
            var merged = Children(rocks.transform).Where(r => !r.gameObject.activeSelf).ToList();
            // Where the merged mesh is drawn: MeshOptimizer moved its root, and the rocks under it, to the origin.
            See(rocks, rocks.GetComponent<MeshRenderer>().bounds.center, $"{merged.Count} rocks as one mesh of {rocks.GetComponent<MeshFilter>().sharedMesh.vertexCount} vertices");
        }
        // Filtering on the name Windmill leaves out the crates, which carry the same component.
        foreach (var windmill in Object.FindObjectsOfType<ImAliveCMInteractObject>().Where(i => i.name == "Windmill"))
        {
            // Reports the rotor's z angle, the axis its Rotator was given speed on in Windmill.
            See(windmill, windmill.transform.position, $"rotor at {Part(windmill.transform, "Rotor").localEulerAngles.z:F0} degrees");
        }
        // Passing true includes inactive objects, so hidden scenery is still found and reported as
        // hidden.
        foreach (var scenery in Object.FindObjectsOfType<RandomObject>(true))
        {
            See(scenery, scenery.transform.position, scenery.gameObject.activeSelf ? "standing" : "hidden");
        }
        // The brain is on the main camera. With no live virtual camera, the line names the scene
        // camera.
        var brain = Camera.main.GetComponent<CinemachineBrain>();
        // Sorting on signed distance puts the farthest part behind first. The camera line is
        // prepended after sorting, so it always leads.
        return seen.OrderBy(s => s.Item1).Select(s => s.Item2).Prepend($"camera: {(brain.ActiveVirtualCamera != null ? brain.ActiveVirtualCamera.name : "the scene camera")}, field of view {Camera.main.fieldOfView}").ToList();
    }

    /// <summary>
    /// Returns only direct children, in sibling order. Grandchildren are not included.
    /// </summary>
    static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    /// <summary>
    /// First throws InvalidOperationException when no direct child has that name.
    /// </summary>
    static Transform Part(Transform t, string name) => Children(t).First(c => c.name == name);

    /// <summary>A windmill by the road: a turning rotor, a cabin that hangs from its tip and spins as it swings, and a camera kept on the cabin.</summary>
    static void Windmill(GameObject segment, float z)
    {
        // The windmill stands at x = 10 at the given z.
        var windmill = Tracks.Child(segment, "Windmill", new Vector3(10, 0, z));
        // The tip is 4 along the rotor's local y, with the rotor 8 up. So the tip starts 12 up and
        // moves as the rotor turns.
        var rotor = Tracks.Child(windmill, "Rotor", new Vector3(0, 8, 0));
        var tip = Tracks.Child(rotor, "Tip", new Vector3(0, 4, 0));
        // The cabin starts 11 up, one below the tip's starting height of 12. This matches the
        // Follower's (0, -1, 0) offset.
        var cabin = Child(windmill, "Cabin", new Vector3(0, 11, 0), Box(Vector3.one), null);
        var cabinCam = Tracks.Child(windmill, "CabinCam", new Vector3(-3, 12, -4));
        rotor.AddComponent<Rotator>().Set("speed", new Vector3(0, 0, 45)).Set("AlwaysRotate", true);
        var follower = cabin.AddComponent<Follower>();
        follower.target = tip.transform;
        follower.offset = new Vector3(0, -1, 0);
        // Following is switched on for all three axes.
        follower.x = follower.y = follower.z = true;
        cabin.AddComponent<Rotator>().Set("speed", new Vector3(0, 90, 0)).Set("treshhold", 0.01f);
        // CabinCam gets a real Camera, and its CameraController is aimed at the cabin.
        cabinCam.AddComponent<Camera>();
        cabinCam.AddComponent<CameraController>().target = cabin.transform;
        // The windmill is BigInteractible, while the crate is NormalInteractible.
        windmill.AddComponent<ImAliveCMInteractObject>().ObjCategory = CMInteractibleCategoryEnum.BigInteractible;
    }

    /// <summary>A breakable crate: asleep planks that a fast enough car wakes, and the four actions a hit runs.</summary>
    static void Crate(GameObject segment, float z)
    {
        var crate = Tracks.Child(segment, "Crate", new Vector3(0, 0, z));
        var pieces = new SleepyRigidbody[3];
        for (int i = 0; i < pieces.Length; i++)
        {
            // Three planks sit at x = -1, 0 and 1, each 0.9 wide, leaving 0.1 gaps between them.
            var plank = Child(crate, "Plank" + i, new Vector3(i - 1, 0.5f, 0.5f), Box(new Vector3(0.9f, 1, 1)), null);
            plank.AddComponent<BoxCollider>().size = new Vector3(0.9f, 1, 1);
            plank.AddComponent<Rigidbody>().mass = 20;
            pieces[i] = plank.AddComponent<SleepyRigidbody>();
            // FindRigidbody is called after the Rigidbody is added to the same object, so it has
            // one to find.
            pieces[i].FindRigidbody();
        }
        // The lid, sign, dust and barrier each get their own velosityThreshold: 3 for all but the
        // sign, which gets 8.
        Child(crate, "Lid", new Vector3(0, 1.1f, 0.5f), Box(new Vector3(3, 0.2f, 1)), null).AddComponent<CollisionHideMesh>().Set("velosityThreshold", 3f);
        Child(crate, "Sign", new Vector3(2.5f, 1.5f, 0.5f), Box(new Vector3(1, 1, 0.1f)), null).AddComponent<CollisionDisable>().Set("velosityThreshold", 8f);
        Tracks.Child(crate, "Dust", new Vector3(0, 0.5f, 0)).AddComponent<ParticleSystem>().gameObject.AddComponent<CollisionParticles>().Set("velosityThreshold", 3f);
        // The barrier is 6 wide and 1 high, in front of the planks at z 1.5.
        var barrier = Child(crate, "Barrier", new Vector3(0, 0.5f, 1.5f), Box(new Vector3(6, 1, 0.3f)), null);
        // The replacement mesh keeps the 6 by 0.3 footprint but is 0.2 high instead of 1.
        barrier.AddComponent<CollisionReplaceMesh>().Set("velosityThreshold", 3f).Set("mesh", Box(new Vector3(6, 0.2f, 0.3f)));
        // Look reads whether this solid collider is enabled to tell intact from smashed. It is
        // also handed to the parent's colliders below.
        var solid = barrier.AddComponent<BoxCollider>();
        solid.size = new Vector3(6, 1, 0.3f);
        // The trigger is 6 by 2 by 1, centred 1 up over the planks.
        var trigger = Trigger(crate, new Vector3(0, 1, 0), new Vector3(6, 2, 1));
        // Only the cars' layer counts. The parent gets the three planks, their renderers and both
        // colliders, so the planks must exist before this call.
        crate.AddComponent<SleepyRidgidbodyParent>().Set("velosityThreshold", 3f).Set("collisionMask", (LayerMask)(1 << LevelCars.Layer))
            .Set("speepyChilds", pieces).Set("colliders", new Collider[] { trigger, solid })
            .Set("meshRenderers", pieces.Select(p => p.GetComponent<MeshRenderer>()).ToArray());
        crate.AddComponent<ImAliveCMInteractObject>().ObjCategory = CMInteractibleCategoryEnum.NormalInteractible;
    }

    /// <summary>A water or grass surface across the road: a grid mesh in a trigger box that the car's MeshDeformer dents.</summary>
    static T Surface<T>(GameObject segment, string name, float z, float height, int length) where T : MeshDeformable
    {
        // The grid has 11 vertices across (x from -5 to 5) and length + 1 rows. For length 12 that
        // is 143 vertices and 10 × 12 × 2 = 240 triangles.
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        for (int j = 0; j <= length; j++)
        {
            for (int i = 0; i <= 10; i++)
            {
                // Row j sits at z = j - length/2, so the rows span -length/2 to length/2 around
                // the object.
                vertices.Add(new Vector3(i - 5, height, j - length / 2f));
                if (i < 10 && j < length)
                {
                    // Vertex a is column i of row j, with 11 vertices per row. a + 1 is the next
                    // across, a + 11 the next along, and a + 12 the diagonal. The two triangles
                    // make one unit square.
                    int a = j * 11 + i;
                    triangles.AddRange(new[] { a, a + 11, a + 1, a + 1, a + 11, a + 12 });
                }
            }
        }
        var surface = Child(segment, name, new Vector3(0, 0, z), new Mesh { name = name, vertices = vertices.ToArray(), triangles = triangles.ToArray() }, null);
        // The trigger is 10 wide to match the grid and length deep. It is 1.5 high, centred at
        // 0.75, so it runs from the road up.
        var box = Trigger(surface, new Vector3(0, 0.75f, 0), new Vector3(10, 1.5f, length));
        // The deformable gets the grid's MeshFilter and this trigger box.
        return surface.AddComponent<T>().Set("meshFilter", surface.GetComponent<MeshFilter>()).Set("collider", box);
    }

    /// <summary>A child with a mesh (when given) and a renderer.</summary>
    static GameObject Child(GameObject parent, string name, Vector3 position, Mesh mesh, Material material)
    {
        var go = Tracks.Child(parent, name, position);
        // A null mesh is allowed: Rocks gets a filter with no mesh.
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>
    /// Adds a trigger BoxCollider to go, alongside any collider it already holds.
    /// </summary>
    static BoxCollider Trigger(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>A UnityEvent holding the calls as a prefab file holds them.</summary>
    static UnityEvent Event(params UnityAction[] calls)
    {
        var e = new UnityEvent();
        foreach (var call in calls)
        {
            e.AddPersistentListener(call);
        }
        return e;
    }

    /// <summary>
    /// Builds an axis-aligned box centred on the origin with the given full size. Vertex i takes
    /// its x, y and z signs from bits 0, 1 and 2. For example, i = 5 (binary 101) is (+x, -y, +z)
    /// times the half size.
    /// </summary>
    static Mesh Box(Vector3 size)
    {
        var v = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            v[i] = Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1));
        }
        // The eight shared corners make twelve triangles, two per face. No normals or UVs are set.
        return new Mesh { name = "Box", vertices = v, triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 } };
    }

    /// <summary>Builds the level cameras in the level scene being built: the scene's own camera, and the virtual cameras with their controller.</summary>
    public static void BuildLevelCameras()
    {
        // The MainCamera tag is what makes Camera.main, which Look uses, find this camera.
        var sceneCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        sceneCamera.transform.position = new Vector3(-16, 4, 5);
        sceneCamera.transform.rotation = Quaternion.Euler(10, 90, 0);
        var camera = sceneCamera.AddComponent<Camera>();
        camera.fieldOfView = 55;
        camera.farClipPlane = 400;
        camera.backgroundColor = new Color(0.55f, 0.75f, 0.95f);

        // The rig holds the controller and, as children, its four virtual cameras.
        var rig = new GameObject("CM");
        var controller = rig.AddComponent<CMInGameController>();
        controller.SpeedToBlend = 5;
        // Priorities are 14, 12, 16 and 18. Cinemachine makes the highest-priority active virtual
        // camera live, so with NormalObj and BigObj disabled, Primary at 14 beats Normal at 12.
        controller.PrimaryCam = Vcam(rig, "CM Primary", 14, new Vector3(-12, 2, 0));
        controller.NormalCam = Vcam(rig, "CM Normal", 12, new Vector3(-16, 3, 0));
        controller.NormalObjCam = Vcam(rig, "CM NormalObj", 16, new Vector3(-14, 4, -4));
        controller.BigObjCam = Vcam(rig, "CM BigObj", 18, new Vector3(-24, 6, 0));
        controller.BigObjCam.gameObject.AddComponent<CMSetTargets>();
        // Both object cameras start inactive, so they cannot outrank Primary until something
        // enables them.
        controller.NormalObjCam.gameObject.SetActive(false);
        controller.BigObjCam.gameObject.SetActive(false);
        rig.AddComponent<GyroCameraLevels>();
    }

    /// <summary>
    /// Parented with worldPositionStays false, so the camera sits at the rig's origin. No follow
    /// target is set here, only the offset.
    /// </summary>
    static CinemachineVirtualCamera Vcam(GameObject rig, string name, int priority, Vector3 offset)
    {
        var go = new GameObject(name);
        go.transform.SetParent(rig.transform, false);
        var vcam = go.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Priority = priority;
        vcam.m_FollowOffset = offset;
        return vcam;
    }
}
