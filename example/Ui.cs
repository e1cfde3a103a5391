// Builds in code the UI objects that the scene files held: panels, labels and buttons, with blank art.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Ui
{
    /// <summary>A UI object under the parent (a root when the parent is null).</summary>
    public static GameObject Node(Transform parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>A UI object with one component.</summary>
    public static T Add<T>(Transform parent, string name) where T : Component => Node(parent, name).AddComponent<T>();

    /// <summary>A text label.</summary>
    public static Text Label(Transform parent, string name) => Add<Text>(parent, name);

    /// <summary>A TextMeshPro label.</summary>
    public static TextMeshProUGUI Tmp(Transform parent, string name) => Add<TextMeshProUGUI>(parent, name);

    /// <summary>A button whose tap the scene wires to a handler; the host taps it by name.</summary>
    public static Button Button(Transform parent, string name, UnityAction onClick)
    {
        var button = Add<Button>(parent, name);
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }
}

/// <summary>What the editor's inspector did: sets a component's serialized field, private ones too.</summary>
public static class Inspector
{
    public static T Set<T>(this T target, string field, object value) where T : Object
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
