/*
 * Serializable save record for one vehicle. It holds its level, type, access, colour and nine
 * upgrade tracks (each a GradeLevelData of current and purchased level), plus a list of equipment.
 * The field initializers mean a newly constructed record has non-null grades and an empty list.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using DataContainerJson;

[Serializable]
public class CarsData
{    
    public int VehicleLevel;
    public CarsEnum CarType;
    public VehicleAccess Access;
    public int color;

    public GradeLevelData EngineGrade = new GradeLevelData();
    public GradeLevelData AwdGrade = new GradeLevelData();
    public GradeLevelData SuspensionGrade = new GradeLevelData();
    public GradeLevelData WheelsGrade = new GradeLevelData();    
    public GradeLevelData BodyGrade = new GradeLevelData();    
    public GradeLevelData FuelGrade = new GradeLevelData();    
    public GradeLevelData MassGrade = new GradeLevelData();
    public GradeLevelData COMGrade = new GradeLevelData();
    public GradeLevelData FlipGrade = new GradeLevelData();
    [ArrayElementTitle("TypeName")] public List<EquipmentData> InventoryEquipment = new List<EquipmentData>();
}
