/*
 * Holds the active car's upgrade component, equipment, vehicle controller, car properties and
 * GameObject together in one object.
 */
using NWH.VehiclePhysics;
using ScriptableObjects;
using UnityEngine;

public class ActiveVehicleProperties {
    public CarUpgrade Upgrades;
    public CarEquipment Equipment;
    public VehicleController ActiveVehicleController {get;set;}
    public CarProperties VehicleProperties { get; set; }
    public GameObject CurrentCar { get; set; }
}
