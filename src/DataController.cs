using System;
using System.IO;
using DataContainerJson;
using ScriptableObjects;
using UnityEngine;

/// <summary>
/// The boot scene's persistent singleton: loads the saved DataContainer in Awake and answers for
/// the live records in it.
/// </summary>
public class DataController : MonoBehaviour
{
    #region Singleton

    public static DataController Instance { get; private set; }

    #endregion

    /// <summary>
    /// Every car, in garage order.
    /// </summary>
    public CarProps CarProps;

    private DataContainer data;
    private bool loaded;
    private Action onLoaded;

    /// <summary>
    /// 0 on the first launch, 1 on later ones; fixed for the launch.
    /// </summary>
    public int FirstStart { get; private set; }

    /// <summary>
    /// Raised once the save is loaded; a handler added later is called at once.
    /// </summary>
    public event Action OnLoaded
    {
        add
        {
            onLoaded += value;
            if (loaded) value();
        }
        remove { onLoaded -= value; }
    }

    public CarsEnum ActiveVehicle { get => data.ActiveVehicle; set => data.ActiveVehicle = value; }
    public int ActiveTrack { get => data.ActiveTrack; set => data.ActiveTrack = value; }
    public int CoinsProperty { get => data.Coins; set => data.Coins = value; }
    public int BlueprintsProperty { get => data.BlueprintsNum; set => data.BlueprintsNum = value; }

    private static string SavePath => Path.Combine(Application.persistentDataPath, "save.json");

    #region Init

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        data = File.Exists(SavePath)
            ? JsonUtility.FromJson<DataContainer>(File.ReadAllText(SavePath))
            : new DataContainer { IsFirstStart = true };
        FirstStart = data.IsFirstStart ? 0 : 1;
        if (data.IsFirstStart)
        {
            // The save remembers that the first launch has happened.
            data.IsFirstStart = false;
            SaveGameData();
        }
        loaded = true;
        onLoaded?.Invoke();
    }

    #endregion

    public void SaveGameData()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// The game ends: the active car's quest progress goes into the save, and the save is written.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (QuestManager.Instance != null)
        {
            QuestManager.Instance.SaveTasksData();
        }
        SaveGameData();
    }

    #region Cars

    public CarProperties GetCarProperties(CarsEnum type)
    {
        return CarProps.carProperties.Find(p => p.type == type);
    }

    public CarProperties GetCurrentCarProperties()
    {
        return GetCarProperties(ActiveVehicle);
    }

    /// <summary>
    /// The car's live record; a missing one is added with the car's default access.
    /// </summary>
    public CarsData GetCarData(CarsEnum type)
    {
        CarsData car = data.VehiclesData.Find(c => c.CarType == type);
        if (car == null)
        {
            CarProperties props = GetCarProperties(type);
            car = new CarsData { CarType = type, Access = props != null ? props.access : VehicleAccess.Locked };
            data.VehiclesData.Add(car);
        }
        return car;
    }

    public CarsData GetCarData()
    {
        return GetCarData(ActiveVehicle);
    }

    /// <summary>
    /// The active car's live grade of the component.
    /// </summary>
    public GradeLevelData GetCarComponentGrade(CarComponentsEnum component)
    {
        return GetGrade(GetCarData(), component);
    }

    public void UpdateCarDataGrade(CarsEnum type, CarComponentsEnum component, int delta)
    {
        GetGrade(GetCarData(type), component).CurrentLevel += delta;
        SaveGameData();
    }

    private static GradeLevelData GetGrade(CarsData car, CarComponentsEnum component)
    {
        switch (component)
        {
            case CarComponentsEnum.Engine: return car.EngineGrade;
            case CarComponentsEnum.Awd: return car.AwdGrade;
            case CarComponentsEnum.Suspension: return car.SuspensionGrade;
            case CarComponentsEnum.Wheels: return car.WheelsGrade;
            case CarComponentsEnum.Body: return car.BodyGrade;
            case CarComponentsEnum.Fuel: return car.FuelGrade;
            case CarComponentsEnum.Mass: return car.MassGrade;
            case CarComponentsEnum.CenterOfMass: return car.COMGrade;
            default: return car.FlipGrade;
        }
    }

    #endregion

    #region Equipment

    /// <summary>
    /// The active car's live record of the item, added when missing.
    /// </summary>
    public EquipmentData GetEquipmentData(EquipmentEnum type)
    {
        var list = GetCarData().InventoryEquipment;
        EquipmentData item = list.Find(e => e.TypeName == type);
        if (item == null)
        {
            item = new EquipmentData { TypeName = type };
            list.Add(item);
        }
        return item;
    }

    public bool IsEquipped(EquipmentEnum type)
    {
        return GetCarData().InventoryEquipment.Exists(e => e.TypeName == type && e.Equipped);
    }

    /// <summary>
    /// Adds one blueprint part to the active car's item.
    /// </summary>
    public void SaveBlueprint(EquipmentEnum type)
    {
        GetEquipmentData(type).Stuck++;
    }

    #endregion

    #region Quests

    /// <summary>
    /// The quest's record, or null when there is none.
    /// </summary>
    public QuestData GetTasksData(int hash)
    {
        return data.TasksData.Find(q => q.Hash == hash);
    }

    public void SetTasksData(QuestData quest)
    {
        int i = data.TasksData.FindIndex(q => q.Hash == quest.Hash);
        if (i >= 0) data.TasksData[i] = quest;
        else data.TasksData.Add(quest);
    }

    #endregion

    #region Tracks

    /// <summary>
    /// The track's live record, added when missing.
    /// </summary>
    public TrackSave GetTrackSave(int track)
    {
        TrackSave save = data.TrackSaves.Find(t => t.track == track);
        if (save == null)
        {
            save = new TrackSave { track = track };
            data.TrackSaves.Add(save);
        }
        return save;
    }

    /// <summary>
    /// Keeps the run's distance as the last one and as the best when beaten; true on a new best.
    /// </summary>
    public bool UpdateDistanceData(int track, int distance)
    {
        TrackSave save = GetTrackSave(track);
        save.lastDistance = distance;
        if (distance <= save.maxDistance) return false;
        save.maxDistance = distance;
        return true;
    }

    #endregion
}
