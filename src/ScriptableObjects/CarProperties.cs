using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// One car: its type, default access, prefabs, colour schemes, prices and equipment.
    /// </summary>
    public class CarProperties : ScriptableObject
    {
        /// <summary>
        /// The three colours a car's materials are painted with.
        /// </summary>
        [Serializable]
        public class ColorScheme
        {
            public Color colorR;
            public Color colorG;
            public Color colorB;

            public ColorScheme(Color r, Color g, Color b)
            {
                colorR = r;
                colorG = g;
                colorB = b;
            }
        }

        public CarsEnum type;
        /// <summary>
        /// The access a new save gives the car; Hidden cars are skipped in the garage.
        /// </summary>
        public VehicleAccess access;
        public GameObject garagePrefab;
        public GameObject levelPrefab;
        public ColorScheme[] colors = new ColorScheme[0];
        public int Price;
        public int RentPrice;
        public List<VehicleUpgradePrices> ComponentsPrices = new List<VehicleUpgradePrices>();
        public List<EquipmentInfo> InventoryEquipment = new List<EquipmentInfo>();

        /// <summary>
        /// The upgradable components in row order: those that have prices.
        /// </summary>
        public List<CarComponentsEnum> GetComponentList()
        {
            return ComponentsPrices.Select(p => p.CarComponent).ToList();
        }
    }
}
