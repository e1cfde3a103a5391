using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icon of each upgradable component.
/// </summary>
public class UpgradeComponentsPreferences : ScriptableObject
{
    [Serializable]
    public class UpgradeComponent
    {
        public CarComponentsEnum component;
        public Sprite image;
    }

    public List<UpgradeComponent> upgradeComponents = new List<UpgradeComponent>();
}
