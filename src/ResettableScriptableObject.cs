/*
 * Abstract ScriptableObject base; each subclass must implement Reset().
 */
using UnityEngine;

public abstract class ResettableScriptableObject : ScriptableObject {
    public abstract void Reset();
}
