// The tracks' segment prefabs, built in code with blank art, registered as Resources where TrackSegmentsLoader loads them.
using System;
using NWH.WheelController3D;
using UnityEngine;

public static class Tracks
{
    /// <summary>Layer of the track's ground, which the car's scans look for.</summary>
    public const int GroundLayer = 8;

    /// <summary>Length of every segment along z.</summary>
    public const float Length = 100;

    /// <summary>Width of the ground across x.</summary>
    public const float Width = 24;

    /// <summary>The tracks by id (DataController.ActiveTrack): their Resources folder, prefix and segment count.</summary>
    public static TracksSegmentsScriptableObject Props;

    /// <summary>
    /// Each track's segments, each a run of ground pieces (z from, z to, height from, height to). A gap between
    /// pieces is a pit with a hazard at its bottom, over a floor off the ground layer; a step between them is a drop.
    /// </summary>
    static readonly float[][][] Layouts =
    {
        new[]
        {
            new float[] { 0, 100, 0, 0 },
            new float[] { 0, 70, 0, 0, 70, 80, 0, 2, 80, 100, -6, -6 },
            new float[] { 0, 30, 0, 0, 30, 60, 0, 9, 60, 100, 9, 6 },
        },
        new[]
        {
            new float[] { 0, 100, 0, 0 },
            new float[] { 0, 60, 0, 0, 60, 70, 0, 2.5f, 85, 100, -4, -4 },
            new float[] { 0, 30, 0, 0, 30, 70, 0, 10, 70, 100, 10, 7 },
            new float[] { 0, 70, 0, 0, 70, 80, 0, 2, 92, 100, -3, -3 },
        },
    };

    static readonly WheelController.FrictionPreset.FrictionPresetEnum[] Surfaces =
    {
        WheelController.FrictionPreset.FrictionPresetEnum.Gravel,
        WheelController.FrictionPreset.FrictionPresetEnum.Tarmac,
    };

    /// <summary>Makes the tracks' asset and registers every segment prefab under its path.</summary>
    public static void Register()
    {
        Props = ScriptableObject.CreateInstance<TracksSegmentsScriptableObject>();
        for (int track = 0; track < Layouts.Length; track++)
        {
            var props = new TracksSegmentsScriptableObject.TrackProps { trackFolder = "Tracks/Track" + track, segmentsPrefabPrefix = $"T{track}_", segmentsCount = Layouts[track].Length };
            Props.tracksProps.Add(props);
            for (int i = 0; i < props.segmentsCount; i++)
            {
                EngineHost.RegisterResource($"{props.trackFolder}/{props.segmentsPrefabPrefix}{i}", Segment(track, i));
            }
        }
    }

    /// <summary>A segment prefab: its root starts inactive, so the loader shows it when the car nears it.</summary>
    static GameObject Segment(int track, int index)
    {
        var root = EngineHost.Prefab($"Track{track}Segment{index}");
        float[] p = Layouts[track][index];
        var segment = root.AddComponent<Segment>();
        segment.SegmentId = index;
        segment.connectionPoint = new Vector3(0, p[p.Length - 1], Length);
        for (int i = 0; i < p.Length; i += 4)
        {
            Ground(root, p[i], p[i + 1], p[i + 2], p[i + 3], Surfaces[track]);
            if (i + 4 < p.Length && p[i + 4] > p[i + 1])
            {
                float rim = Mathf.Min(p[i + 3], p[i + 6]);
                Ground(root, p[i + 1], p[i + 4], rim - 10, rim - 10, Surfaces[track]).layer = 0;
                var hazard = Child(root, "Hazard", new Vector3(0, rim - 6, (p[i + 1] + p[i + 4]) / 2));
                var box = hazard.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(Width, 8, p[i + 4] - p[i + 1]);
                hazard.AddComponent<GameOverOnTrigger>().Set("triggerMask", (LayerMask)(1 << LevelCars.Layer));
            }
        }
        Pickups.AddSpawnPoints(root, track, index);
        WorldParts.Decorate(root, track, index);
        root.SetActive(false);
        return root;
    }

    /// <summary>A ground box 20 m deep whose top runs from (z0, y0) to (z1, y1).</summary>
    static GameObject Ground(GameObject segment, float z0, float z1, float y0, float y1, WheelController.FrictionPreset.FrictionPresetEnum surface)
    {
        var rotation = Quaternion.Euler(-MathF.Atan2(y1 - y0, z1 - z0) * Mathf.Rad2Deg, 0, 0);
        var ground = Child(segment, "Ground", new Vector3(0, (y0 + y1) / 2, (z0 + z1) / 2) - rotation * Vector3.up * 10);
        ground.transform.localRotation = rotation;
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(Width, 20, MathF.Sqrt((z1 - z0) * (z1 - z0) + (y1 - y0) * (y1 - y0)));
        ground.AddComponent<GroundType>().groundType = surface;
        return ground;
    }

    /// <summary>A child object of a prefab at a local position (parented before it gets components).</summary>
    public static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }
}
