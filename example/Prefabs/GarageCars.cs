// The cars' garage prefabs, built in code with blank art.
using UnityEngine;

public static class GarageCars
{
    public static GameObject Build(CarsEnum type) => EngineHost.Prefab(type + "Garage");
}
