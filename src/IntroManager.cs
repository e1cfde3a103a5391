/*
 * On a first start, which is when FirstStart is 0, loads the intro scene, spawns IntroCar once
 * that scene has loaded, and sets the active track to TrackNum when data finishes loading. Behaves
 * as a singleton: a second instance destroys its own GameObject.
 */
using UnityEngine;

public class IntroManager : MonoBehaviour
{
    public CarsEnum IntroCar;
    public int TrackNum;
    public static IntroManager Instance { get; private set; }
    private void OnAfterSceneLoad(SceneNamesEnum obj)
    {
        if(obj == SceneNamesEnum.IntroScene)
        {
            // carType is set before SpawnVehicle so that the spawner builds the intro car.
            GameManager.Instance.Spawner.carType = IntroCar;
            GameManager.Instance.Spawner.SpawnVehicle();
        }
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    private void Start()
    {
        // Any non-zero FirstStart skips the whole intro setup, and no handlers are subscribed.
        if (DataController.Instance.FirstStart != 0) return;
        SceneController.Instance.FirstLoad(SceneNamesEnum.IntroScene);
        SceneController.Instance.AfterSceneLoad += OnAfterSceneLoad;
        DataController.Instance.OnLoaded += OnLoaded;
    }
    private void OnLoaded()
    {
        DataController.Instance.ActiveTrack = TrackNum;
    }
}
