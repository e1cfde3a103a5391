using System.Collections.Generic;
using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// Every car, in the order the garage shows them.
    /// </summary>
    public class CarProps : ScriptableObject
    {
        public List<CarProperties> carProperties = new List<CarProperties>();
    }
}
