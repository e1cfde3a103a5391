using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An asset of which one instance exists, loaded from Resources under its type's name.
/// </summary>
public abstract class SingletonScriptableObject<T> : SerializedScriptableObject where T : ScriptableObject
{
    public static T Instance
    {
        get { return Resources.Load<T>(typeof(T).Name); }
    }
}
