// Makes in code the assets that the scenes reference (what the asset files held), with blank placeholder art.
using GameToolkit.Localization;
using ScriptableObjects;
using UnityEngine;

public static class GameAssets
{
    /// <summary>The cars in garage order (the boot DataController's СarProps).</summary>
    public static CarProps Cars;

    public static void Build()
    {
        Cars = ScriptableObject.CreateInstance<CarProps>();
    }

    /// <summary>A localized text asset.</summary>
    public static LocalizedText Text(string value)
    {
        var text = ScriptableObject.CreateInstance<LocalizedText>();
        text.Value = value;
        return text;
    }
}
