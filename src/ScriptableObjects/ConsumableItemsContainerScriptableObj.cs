using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// The pickup prefabs (each with its ItemType) and the effect colour of each pickup.
    /// </summary>
    public class ConsumableItemsContainerScriptableObj : SerializedScriptableObject
    {
        public List<GameObject> ItemsPerfab = new List<GameObject>();
        public Dictionary<ConsumableItemsEnum, Color> itemsColors = new Dictionary<ConsumableItemsEnum, Color>();
    }
}
