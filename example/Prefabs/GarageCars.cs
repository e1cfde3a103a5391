// The cars' garage prefabs, built in code with blank art.
using UnityEngine;

public static class GarageCars
{
    /// <summary>A car on show: its animator, a body painted with the scene's car material, a collider for the tap, and a mount per equipment item.</summary>
    public static GameObject Build(CarsEnum type)
    {
        var root = EngineHost.Prefab(type + "Garage");
        var body = Child(root, "Body");
        var wheels = Child(root, "Wheels");
        var mounts = Child(root, "Equipment");
        var items = (EquipmentEnum[])System.Enum.GetValues(typeof(EquipmentEnum));
        var slots = System.Array.ConvertAll(items, e => Child(mounts, e.ToString()));
        root.AddComponent<Animator>();
        var collider = root.AddComponent<BoxCollider>();
        collider.center = new Vector3(0, 0.8f, 0);
        collider.size = new Vector3(2, 1.6f, 4);
        body.AddComponent<MeshFilter>();
        body.AddComponent<MeshRenderer>();
        body.AddComponent<MaterialSelector>();
        wheels.AddComponent<MeshRenderer>();
        for (int i = 0; i < items.Length; i++)
        {
            slots[i].AddComponent<EquipmentInstantiator>().Set("type", items[i]).Set("objectToReplace", items[i] == EquipmentEnum.Spikes ? wheels : null);
        }
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
