/*
 * Root save record: currency counts, the active vehicle and track (ActiveTrack starts at 1), and
 * lists of per-vehicle, per-track and per-quest data.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

[System.Serializable]

public class DataContainer
{
    public int Coins;
    public int BlueprintsNum;  
    public CarsEnum ActiveVehicle; 
    public bool IsFirstStart;
    public int ActiveTrack = 1;

    [ArrayElementTitle("CarType")]
    public List<CarsData> VehiclesData = new List<CarsData>();
    public List<TrackSave> TrackSaves = new List<TrackSave>(); 
    public List<QuestData> TasksData = new List<QuestData>();

}
