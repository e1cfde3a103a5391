// The cars' level prefabs, built in code with blank art.
using UnityEngine;

public static class LevelCars
{
    public static GameObject Build(CarsEnum type) => EngineHost.Prefab(type + "Level");
}
