using System;
using System.Collections.Generic;
using UnityEngine;

namespace Grim
{
    /// <summary>
    /// The game's look: button colours and the car material of each scene.
    /// </summary>
    public class Style : SingletonScriptableObject<Style>
    {
        [Serializable]
        public class Colors
        {
            public Color buttonColorPositive;
            public Color buttonColorNeutral;
            public Color buttonColorInactive;
        }

        public Colors colors = new Colors();
        public Dictionary<SceneNamesEnum, Material> carsMaterials = new Dictionary<SceneNamesEnum, Material>();
    }
}
