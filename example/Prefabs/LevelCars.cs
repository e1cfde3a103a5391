// The cars' level prefabs, built in code with blank art: body, wheels and driver, with the game's car components.
using System;
using System.Collections.Generic;
using NWH.VehiclePhysics;
using NWH.WheelController3D;
using UnityEngine;

/// <summary>
/// Builds each car's level prefab in code: a rigidbody body, four wheel controllers, the vehicle
/// controller, and the game's upgrade, equipment, fuel, pickup, hazard and driver components. The
/// car type's enum value k scales the numbers, and CarUpgrade's upper bounds come from those base
/// values. The driver is a separate ragdoll prefab made by Driver and handed to the seat's
/// ManSpawner.
/// </summary>
public static class LevelCars
{
    /// <summary>Layer of the car's body, which hazards look for.</summary>
    public const int Layer = 9;

    /// <summary>The car of that type as its level prefab held it; heavier cars have more power and fuel.</summary>
    public static GameObject Build(CarsEnum type)
    {
        // For k = 2: mass 1600, engine power 200 and fuel 30; k = 0 gives 1000, 120 and 20.
        int k = (int)type;
        var root = EngineHost.Prefab(type + "Level");
        root.layer = Layer;
        var body = root.AddComponent<Rigidbody>();
        body.mass = 1000 + 300 * k;
        var box = root.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(1.8f, 0.6f, 4);
        root.AddComponent<CenterOfMass>();

        // A single debris prefab, shared by the Debris child of all four wheels.
        var debris = EngineHost.Prefab("WheelDebris");
        debris.AddComponent<ParticleSystem>();
        var wheels = new List<Wheel>();
        // Front pair at z = +1.3 and rear pair at z = -1.3, in the order left, right. The axles
        // below pick wheels by index, so indices 0 and 1 are the front and 2 and 3 the rear.
        foreach (var (x, z) in new[] { (-0.8f, 1.3f), (0.8f, 1.3f), (-0.8f, -1.3f), (0.8f, -1.3f) })
        {
            var wheel = Tracks.Child(root, "Wheel", new Vector3(x, 0, z));
            var controller = wheel.AddComponent<WheelController>();
            wheel.AddComponent<GroundTypeDetector>();
            Tracks.Child(wheel, "Debris", Vector3.zero).AddComponent<WheelDebris>().debrisParticlesPrefab = debris;
            wheels.Add(new Wheel { wheelController = controller });
        }

        var vc = root.AddComponent<VehicleController>();
        vc.Wheels = wheels;
        // The front axle has powerCoefficient 0.3; the rear axle keeps its default.
        vc.axles = new List<Axle>
        {
            new Axle { leftWheel = wheels[0], rightWheel = wheels[1], powerCoefficient = 0.3f },
            new Axle { leftWheel = wheels[2], rightWheel = wheels[3] },
        };
        vc.engine.maxPower = 120 + 40 * k;
        vc.engine.maxRPM = 5000;
        vc.fuel = new FuelByTime { UseFuel = true, MaxAmount = 20 + 5 * k };

        var upgrade = root.AddComponent<CarUpgrade>();
        upgrade.progressCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // The values progress reaches at full upgrade. Engine power, fuel and mass come from the
        // base values set above, so those must be set first. For k = 0, power goes from 120 to
        // 240, fuel from 20 to 40, and the mass bound is 800.
        var max = upgrade.Bounds;
        max.engineGroup = new EngineGroup { MaxEnginePower = 2 * vc.engine.maxPower, MaxEngineRpm = 6500, FuelEfficiency = 1.5f, GearMultiplier = 1.3f, ThrottleSmoothing = 0.1f, Nitro = new ForceInduction { SpoolUpTime = 0.3f, MaxPowerGainMultiplier = 3 } };
        max.suspensionGroup = new SuspensionGroup { Bump = 4000, Rebound = 4000, SpringForce = 20000 };
        max.fuelGroup.MaxFuelAmount = 2 * vc.fuel.MaxAmount;
        max.bodyGroup.WindResist = new Vector3(0, 0.02f, 0.005f);
        max.massGroup.Mass = 0.8f * body.mass;
        max.flipForceGroup.FlipForce = 400;
        max.centerOfMassGroup.CenterOfMassOffset = new Vector3(0, -0.2f, 0);

        var equipment = root.AddComponent<CarEquipment>();
        // Equipment uses the same curve object as the upgrade.
        equipment.progressCurve = upgrade.progressCurve;
        equipment.BoostsEnabled = new CarEquipment.BoostsState();
        equipment.PerksBounds = new CarEquipment.Bounds
        {
            Wings = Range(5, 15), WheelSpikes = Range(0.2f, 0.6f), EngineBoostAfterFlip = Range(1, 3), LowFuelEngineBoost = Range(2, 5), Magnet = Range(5, 15),
            JerrycanEngineBoost = Range(1, 3), CenterOfMass = new Vector3(0, -0.3f, 0), FlipForceBoost = Range(50, 200), NitroTimer = Range(2, 5),
        };
        // One mount per equipment item, all at the same spot above the front of the body.
        foreach (EquipmentEnum item in Enum.GetValues(typeof(EquipmentEnum)))
        {
            Tracks.Child(root, item + "Mount", new Vector3(0, 0.8f, 1)).AddComponent<EquipmentInstantiator>().Set("type", item);
        }
        root.AddComponent<VehicleFuelNitro>().Set("vehicleController", vc).Set("equipment", equipment);
        // Only the ground layer counts: 1 << 8 is 256. Contact with ground at the roof ends the
        // run.
        Tracks.Child(root, "RoofSensor", new Vector3(0, 0.75f, 0)).AddComponent<GameOverDetector>().ScanLayers = 1 << Tracks.GroundLayer;
        // ~0 sets every bit, so the scan covers all layers.
        root.AddComponent<ItemsDetector>().ScanLayer = ~0;
        Pickups.AddToCar(root);
        root.AddComponent<Magnet>();
        root.AddComponent<CarGravity>().UseGravity = true;
        root.AddComponent<WindageResistance>().DragMultiplier = new Vector3(0, 0.05f, 0.01f);
        var deformer = root.AddComponent<MeshDeformer>().Set("rb", body);
        deformer.ScanLayer = ~0;
        // headGameOverCollider is true only for the Tractor. Each car gets a new driver prefab.
        Tracks.Child(root, "Seat", new Vector3(0, 0.8f, -0.5f)).AddComponent<ManSpawner>().Set("headGameOverCollider", type == CarsEnum.Tractor).Set("manPrefab", Driver().transform);
        return root;
    }

    /// <summary>The ragdoll driver: a body pinned to the car by its joint, and a head that ends the run on touching ground.</summary>
    static GameObject Driver()
    {
        // A 70 kg body with a FixedJoint, a torso box and pose components. Its Head child sits
        // 0.85 m up with a 0.15 m sphere.
        var man = EngineHost.Prefab("Driver");
        var head = Tracks.Child(man, "Head", new Vector3(0, 0.85f, 0));
        man.AddComponent<Rigidbody>().mass = 70;
        man.AddComponent<FixedJoint>();
        var torso = man.AddComponent<BoxCollider>();
        torso.center = new Vector3(0, 0.35f, 0);
        torso.size = new Vector3(0.5f, 0.7f, 0.3f);
        man.AddComponent<HumanJointsStabilization>();
        man.AddComponent<Animation>();
        man.AddComponent<ManStartPose>();
        head.AddComponent<SphereCollider>().radius = 0.15f;
        // The head scans only the ground layer, the same mask as the roof sensor.
        head.AddComponent<GameOverManTrigger>().ScanLayers = 1 << Tracks.GroundLayer;
        return man;
    }

    /// <summary>
    /// Wraps a pair of bounds, e.g. Range(5, 15) gives Min 5 and Max 15 for the Wings perk.
    /// </summary>
    static MinMax Range(float min, float max) => new MinMax { Min = min, Max = max };
}
