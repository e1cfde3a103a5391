/*
 * Central hub for quests. Gameplay code calls its On* methods, which raise events that quest
 * assets subscribe to, and quests call back through OnMainQuestTrigger when they complete. It
 * follows scene loads from SceneController. In the Garage it listens to the CarSwitcher: when an
 * unlocked car spawns, the active vehicle's QuestCollection is initialised and sorted; on a
 * switch, it is saved and cleared. Ready quests are also saved on game over and on every scene
 * unload.
 */
using Sirenix.OdinInspector;
using System.Linq;
using Garage;
using ScriptableObjects;
using UnityEngine;
using DataContainerJson;

public class QuestManager : SerializedMonoBehaviour
{
    /// <summary>
    /// Set in Awake. Quests reach the manager only through this static reference, so it must be
    /// assigned before any quest's Init runs.
    /// </summary>
    public static QuestManager Instance;

    #region Trigger Events

    public event System.Action<InteractableObjectsEnum> HitInteractableEvent;
    /// <summary>
    /// BuyCarDelegate and RentCarDelegate are plain delegate fields, not events, so quest classes
    /// can test them for null from outside. An event could only be compared inside QuestManager.
    /// </summary>
    public System.Action<CarsEnum> BuyCarDelegate;
    public System.Action RentCarDelegate;
    public event System.Action<int> AchieveDistanceEvent;
    public event System.Action<CarComponentsEnum, GradeLevelData> CarUpgradedEvent;
    public event System.Action<EquipmentEnum, EquipmentData> EquipmentUpgradedEvent;

    public event System.Action<StuntDetector.Flip> FlipDoneEvent;
    public event System.Action<StuntDetector.DistanceDependsStunts> JumpDetectEvent;
    public event System.Action<StuntDetector.DistanceDependsStunts> WheelieDetectEvent;
    public event System.Action<StuntDetector.DistanceDependsStunts> StoppieDetectEvent;

    public event System.Action InitFinishedEvent;
    public event System.Action<GameOverCasesEnum> GameOverEvent;
    public event System.Action<int> BlueprintPickedUp;
    public event System.Action<EquipmentEnum, bool> EquipmentQuippedEvent;
    public event System.Action<int> CoinPickedUp;
    #endregion

    /// <summary>
    /// One collection per vehicle type. The methods below act on entries whose CarTypeName equals
    /// DataController's ActiveVehicle.
    /// </summary>
    public QuestCollection[] QuestCollections = new QuestCollection[0]; 
    public event System.Action<AbstractQuest> MainQuestTriggerEvent;

    public Garage.CarSwitcher carSwitcher;
    
    private void Start()
    {
        SceneController.Instance.AfterSceneLoad += OnAfterSceneLoad;
        SceneController.Instance.BeforeSceneUnload += OnBeforeSceneUnload;
    }

    /// <summary>
    /// Handlers are detached only when leaving the Garage, but progress is saved on every unload.
    /// </summary>
    private void OnBeforeSceneUnload(SceneNamesEnum obj)
    {
        if (obj == SceneNamesEnum.Garage)
        {
            carSwitcher.CarSpawnEvent -= OnCarSpawnEvent;
            carSwitcher.BeforeCarSpawnEvent -= OnBeforeCarSpawnEvent;
            carSwitcher.CarSwitchEvent -= OnCarSwitch;
        }

        SaveTasksData();
    }

    private void OnAfterSceneLoad(SceneNamesEnum obj)
    {
        if (obj == SceneNamesEnum.Garage)
        {
            // Clearing first detaches the handlers of the active vehicle's quests before a spawn
            // initialises them again.
            QuestsClear();
            // The CarSwitcher is looked up again on each Garage load, and these subscriptions are
            // removed in OnBeforeSceneUnload when the Garage unloads.
            carSwitcher = FindObjectOfType<Garage.CarSwitcher>();
            carSwitcher.CarSpawnEvent += OnCarSpawnEvent;
            carSwitcher.BeforeCarSpawnEvent += OnBeforeCarSpawnEvent;
            carSwitcher.CarSwitchEvent += OnCarSwitch;
        }
    }

    private void OnCarSwitch()
    {
        // Saving before clearing keeps the Ready progress of the outgoing quests. Clearing then
        // detaches their handlers until the next spawn initialises quests again.
        SaveTasksData();
        QuestsClear();
    }

    private void OnBeforeCarSpawnEvent()
    {
       
    }

    /// <summary>
    /// Quests run only for unlocked vehicles.
    /// </summary>
    private void OnCarSpawnEvent(CarProperties obj)
    {
        if (DataController.Instance.GetCarData(obj.type).Access == VehicleAccess.Unlocked)
        {
            QuestsInit();
            // Fires after initialisation and sorting, so listeners see the reordered Quests array.
            InitFinishedEvent?.Invoke();
        }
    }

    private void QuestsInit()
    {
        for (int i = 0; i < QuestCollections.Length; i++)
        {
            // Only the first matching collection is initialised and sorted; the return ends the
            // search.
            if (QuestCollections[i].CarTypeName == DataController.Instance.ActiveVehicle)
            {
                for (int j = 0; j < QuestCollections[i].Quests.Length; j++)
                {
                    QuestCollections[i].Quests[j].Init();
                }

                // Through ref, the sorted array replaces the collection's Quests field.
                SortQuestsList(ref QuestCollections[i].Quests);
                return;
            }
        }
    }

    public void SortQuestsList(ref AbstractQuest[] quests)
    {
        // Two stable sorts run in turn. The first moves RewardAwaits quests to the front, the
        // second moves Ended quests to the back, and the order inside each group is kept. Example:
        // Ended, Ready, RewardAwaits, Ready becomes RewardAwaits, Ended, Ready, Ready, then
        // RewardAwaits, Ready, Ready, Ended.
        SortByTaskState(ref quests, TaskState.RewardAwaits);
        SortByTaskState(ref quests, TaskState.Ended);
    }

    public void SortByTaskState(ref AbstractQuest[] quests, TaskState state)
    {
        // OrderBy on a bool key puts false before true, so matching quests go last;
        // OrderByDescending puts them first. Any other state leaves the array unchanged.
        if (state == TaskState.Ended)
        {
            quests = quests.OrderBy(c => c.State == state).ToArray();
        }
        else if (state == TaskState.RewardAwaits)
        {
            quests = quests.OrderByDescending(c => c.State == state).ToArray();
        } 
    }

    public void SaveTasksData()
    {
        for (int i = 0; i < QuestCollections.Length; i++)
        {
            // Unlike QuestsInit, this visits every matching collection, not just the first.
            if (QuestCollections[i].CarTypeName == DataController.Instance.ActiveVehicle)
            {
                for (int j = 0; j < QuestCollections[i].Quests.Length; j++)
                {
                    // Only Ready quests are written here. A quest saves itself when it becomes
                    // RewardAwaits in Evaluate or Ended in PayReward.
                    if (QuestCollections[i].Quests[j].State == TaskState.Ready)
                    {
                        QuestCollections[i].Quests[j].SaveTaskData();
                    }
                }
            }
        }
    }

    private void QuestsClear()
    {
        for (int i = 0; i < QuestCollections.Length; i++)
        {
            if (QuestCollections[i].CarTypeName == DataController.Instance.ActiveVehicle)
            {
                for (int j = 0; j < QuestCollections[i].Quests.Length; j++)
                {
                    QuestCollections[i].Quests[j].Clear();
                }
            }
        }
    }

    public AbstractQuest[] GetQuestCollectionData(CarsEnum carType)
    {
        // FirstOrDefault yields null when no collection has this type, and reading Quests then
        // throws. A collection must therefore exist for the requested type.
        return QuestCollections.FirstOrDefault(c => c.CarTypeName == carType).Quests;
    }

    public AbstractQuest[] GetQuestCollectionData()
    {
        return QuestCollections.FirstOrDefault(c => c.CarTypeName == DataController.Instance.ActiveVehicle).Quests;
    }

    /// <summary>
    /// Each On* relay below raises its event; ?. skips the call when no handler is attached.
    /// </summary>
    public void OnCoinPickedUp(int value)
    {
        CoinPickedUp?.Invoke(value); 
    }

    public void OnBlueprintPickedUp(int value)
    {
        BlueprintPickedUp?.Invoke(value); 
    }

    public void OnAchieveDistance(int distance)
    {
        AchieveDistanceEvent?.Invoke(distance);
    }

    public void OnBuyCar(CarsEnum type)
    {  
        // Initialising first attaches the active vehicle's quest handlers before the purchase is
        // broadcast, so a BuyCarQuest can count this purchase.
        QuestsInit();
        BuyCarDelegate?.Invoke(type);
    }


    public void OnRentCar()
    {
        RentCarDelegate?.Invoke();
    }

    public void OnHitInteractable(InteractableObjectsEnum type)
    {
        HitInteractableEvent?.Invoke(type);
    }

    public void OnCarUpgraded(CarComponentsEnum component, GradeLevelData grade)
    {
        CarUpgradedEvent?.Invoke(component, grade);
    }

    public void OnEquipmentUpgraded(EquipmentEnum equipment, EquipmentData data)
    {
        EquipmentUpgradedEvent?.Invoke(equipment, data);
    }

    public void OnEquipmentEquipped(EquipmentEnum equipment, bool equipped)
    {
        EquipmentQuippedEvent?.Invoke(equipment, equipped);
    }

    public void OnFlipDone(StuntDetector.Flip flip)
    {
        FlipDoneEvent?.Invoke(flip);
    }

    public void OnJumpDetect(StuntDetector.DistanceDependsStunts jump)
    {
        JumpDetectEvent?.Invoke(jump); 
    }

    public void OnWheelieDetect(StuntDetector.DistanceDependsStunts wheelie)
    {
        WheelieDetectEvent?.Invoke(wheelie); 
    }

    public void OnStoppieDetect(StuntDetector.DistanceDependsStunts stoppie)
    {
        StoppieDetectEvent?.Invoke(stoppie); 
    }
 
    public void OnGameOver(GameOverCasesEnum state)
    {
        // Raising the event first lets quests count this game over; the save then stores the
        // quests still Ready.
        GameOverEvent?.Invoke(state);
        SaveTasksData();
    }

    public void OnMainQuestTrigger(AbstractQuest quest)
    {
        // Quests raise this when they switch to RewardAwaits.
        MainQuestTriggerEvent?.Invoke(quest); 
    }

    private void Awake()
    {
        // Each Awake overwrites Instance, so quests use whichever QuestManager woke last.
        Instance = this;
    }
}
