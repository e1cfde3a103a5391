/*
 * Central scene manager for a driving run. It loads the active track on enable, records the
 * vehicle the spawner reports, and measures distance along z each frame. It turns end-of-run
 * causes into one game over that notifies listeners and quests, saves data and stops the engine.
 * Other components reach it through the lazily found Instance and relay camera-visibility, pause
 * and pickup notifications through its events. Revive refuels and restarts the engine, which lets
 * the next game over fire again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LevelScene;
using NWH.VehiclePhysics;

public class GameManager : MonoBehaviour
{
    public CarSpawner Spawner;

    #region Events & Actions
    public delegate void GameOverDelegate(GameOverCasesEnum gameOverCase);
    public event GameOverDelegate GameOverEvent;
    public delegate void BlueprintPickedUpDelegate(EquipmentEnum blueprint, int value);
    public event BlueprintPickedUpDelegate BluePrintPickedUpEvent;
    public int BlueprintsPickedUp;
    public TimeWarp timewarp;

    public event Action RestartEvent;
    public event Action NewHighscoreEvent;

    public event Action SetOnPause;
    public event Action ReleasePause;

    #endregion

    [SerializeField] TrackRoot trackRoot;

    #region Properties

    public ActiveVehicleProperties CurrentVehicleProperties { get; set; }

    #endregion
    #region CameraMenager
    public List<Transform> FarCameraObjectsPosList = new List<Transform>();

    public event Action<CMInteractibleCategoryEnum> CMObjectAppearEvent;
    public event Action<CMInteractibleCategoryEnum> CMObjectDisappearEvent;
    public void OnCMInteractObjAppear(CMInteractibleCategoryEnum interactible)
    {
        CMObjectAppearEvent?.Invoke(interactible);
    }
    public void OnCMInteractObjDissapear(CMInteractibleCategoryEnum interactible)
    {
        CMObjectDisappearEvent?.Invoke(interactible);
    }

    #endregion

    public StuntDetector StuntsDetector;

    private static  GameManager _instance;
    /// <summary>
    /// Looked up lazily with FindObjectOfType on first access, so it can be read before this
    /// object's Awake runs; it is null when no GameManager exists.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance != null) return _instance;
            _instance = FindObjectOfType<GameManager>();
            return _instance;
        }
        private set { _instance = value; }
    }

    public int distance { get; private set; }

    public bool GameOverOn = true;

    /// <summary>
    /// Returns amount of grounded vehicle wheels.
    /// </summary>
    public int WheelsGroundedCount
    {
        get
        {
            // Zero before any vehicle has been spawned and reported.
            if (CurrentVehicleProperties == null) return 0;
            int count = 0;
            List<Wheel> wheels = CurrentVehicleProperties.ActiveVehicleController.Wheels;
            for (int i = 0; i < wheels.Count; i++)
            {
                if (wheels[i].IsGrounded)
                    count++;
            }

            return count;
        }
    }

    /// <summary>
    /// Returns axes of vehicle wheels that are grounded.
    /// </summary>
    public WheelAxle? GetGroundedWheelsAxles()
    {
        // Reports only the axle of the first grounded wheel in list order, Front when its local z
        // is positive, and null when no wheel touches ground.
        List<Wheel> wheels = CurrentVehicleProperties.ActiveVehicleController.Wheels;
        for (int i = 0; i < wheels.Count; i++)
        {
            if (wheels[i].IsGrounded)
            {
                return wheels[i].wheelController.transform.localPosition.z > 0 ? WheelAxle.Front : WheelAxle.Rear;
            }
        }

        return null;
    }

    void Awake()
    {
        // A duplicate removes its whole GameObject; the getter may already have found this
        // instance, in which case nothing changes.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }


    private void Update()
    {
        if (Spawner.currentCar != null)
        {
            // Distance is the z offset of the car from the spawner, truncated and clamped at zero:
            // a car at z 152.7 with the spawner at 10 gives 142.
            distance = (int)(Spawner.currentCar.transform.position.z - Spawner.transform.position.z);
            distance = distance > 0 ? distance : 0;
            QuestManager.Instance?.OnAchieveDistance(distance);
        }
    }

    private void OnEnable()
    {
        // Needs DataController to exist, because ActiveTrack is read without a null check.
        trackRoot.LoadTrack(DataController.Instance.ActiveTrack);
        Spawner.VehicleInstantiatedEvent += OnCarSpawn;
    }

    void OnCarSpawn(ActiveVehicleProperties props)
    {
        CurrentVehicleProperties = props;
    }

    public void OnFuelRanOut(Engine engine, ref bool vehicleActive)
    {
        // Ends the run only while the engine still runs and the car has almost stopped moving
        // forward (velocity z under 0.5).
        if (engine.IsRunning && CurrentVehicleProperties.ActiveVehicleController.vehicleRigidbody.velocity.z < 0.5f)
        {
            // vehicleActive is cleared only when the game over actually happened.
            if (GameOver(GameOverCasesEnum.OutOfFuel))
                vehicleActive = false;
        }
    }

    public Action<SetItemType, Transform> ItemVisibleByCameraEvent;
    public void ItemVisibleByCamera(SetItemType item, Transform transform)
    {
        ItemVisibleByCameraEvent?.Invoke(item, transform);
    }

    /// <summary>
    /// Trigger GameOver event.
    /// </summary>
    /// <param name="state"> GameOver event parameter. </param>
    public bool GameOver(GameOverCasesEnum state)
    {
        // Returns false when game over is turned off, or the run is already over (its engine stopped), so callers
        // leave the vehicle active and one end of a run gives one game over.
        if (!GameOverOn || !CurrentVehicleProperties.ActiveVehicleController.engine.IsRunning) return false;

        if (GameOverEvent != null)
            GameOverEvent(state);

        QuestManager.Instance?.OnGameOver(state);

        if (DataController.Instance != null)
        {
            // The rented car is relocked before saving, so the save holds the locked access.
            CheckForRentedVehicle();
            DataController.Instance.SaveGameData();
        }

        // Stopping the engine last is what makes later GameOver calls return false until ReviveCar
        // starts it again.
        CurrentVehicleProperties.ActiveVehicleController.engine.Stop();
        return true;
    }

    public void GameOverFromTrigger()
    {
        GameOver(GameOverCasesEnum.Trigerred);
    }

    private void OnDisable()
    {
        Spawner.VehicleInstantiatedEvent -= OnCarSpawn;
    }

    private void CheckForRentedVehicle()
    {
        CarsData carData = DataController.Instance.GetCarData();
        if (carData.Access == VehicleAccess.Rented)
        {
            carData.Access = VehicleAccess.Locked;
        }
    }

    public void UpdateDistanceData()
    {
        if (DataController.Instance != null && DataController.Instance.UpdateDistanceData(DataController.Instance.ActiveTrack, distance))
        {
            // Raised only when DataController reports the distance as a new best for the active
            // track.
            NewHighscoreEvent?.Invoke();
        }
    }

    /// <summary>
    /// Restart current scene.
    /// </summary>
    public void Restart()
    {
        // Without SceneController, the active scene is reloaded by name.
        if (SceneController.Instance == null)
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        else
            SceneController.Instance.RestartScene();
    }

    public void ReviveCar()
    {
        CurrentVehicleProperties.ActiveVehicleController.fuel.Reset(true);
        Spawner.ReviveCar();

        CurrentVehicleProperties.ActiveVehicleController.engine.Start();
    }

    public void OnPauseClick()
    {
        SetOnPause?.Invoke();
    }

    public void OnPauseContinueClick()
    {
        ReleasePause?.Invoke();
    }
}
