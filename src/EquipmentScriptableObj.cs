using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One equipment item: its sprites, its model and the blueprint parts each level needs.
/// </summary>
public class EquipmentScriptableObj : ScriptableObject
{
    /// <summary>
    /// One level; the last level's StuckToUpgrade is never read.
    /// </summary>
    [Serializable]
    public class EquipmentLevel
    {
        public int StuckToUpgrade;
    }

    public EquipmentEnum TypeName;
    public Sprite ItemSprite;
    public Sprite ItemSpriteBlueprint;
    public GameObject prefab;
    public List<EquipmentLevel> EquipmentLevelsList = new List<EquipmentLevel>();
}
