/*
 * Drives the garage start button. It follows the car switcher's spawn and state events and tints
 * the button positive when the current car is unlocked or rented, and neutral otherwise.
 * PlayButton saves game data and fades into the configured scene when the car is accessible.
 * Otherwise it asks the switcher to spawn the last unlocked car.
 */
using UnityEngine;
using TMPro;
using ScriptableObjects;
using UnityEngine.UI;
using Garage;
using Grim;

public class LevelLoader : MonoBehaviour
{
    public SceneNamesEnum SceneName;

    [SerializeField] private CarSwitcher carSwitcher;
    [SerializeField] private TextMeshProUGUI startTitle;
    [SerializeField] private Image startButton;

    private void OnEnable()
    {
        // Without an assigned switcher no events are received, so the button is never recolored.
        if (carSwitcher != null)
        {
            carSwitcher.CarSpawnEvent += OnCarSpawn;
            carSwitcher.CarStateUpdateEvent += CarStateUpdate;
        }
    }

    private void OnDisable()
    {
        if (carSwitcher != null)
        {
            carSwitcher.CarSpawnEvent -= OnCarSpawn;
            carSwitcher.CarStateUpdateEvent -= CarStateUpdate;
        }
    }

    private void CarStateUpdate()
    {
        UpdateButton();
    }

    private void OnCarSpawn(CarProperties obj)
    {
        UpdateButton();
    }

    private void UpdateButton()
    {
        DataController controller = DataController.Instance;
        // A missing DataController counts as no access, so the button shows the neutral color.
        bool access = (controller != null) && 
            (controller.GetCarData().Access == VehicleAccess.Unlocked || 
            controller.GetCarData().Access == VehicleAccess.Rented);

        startButton.color = (access) ? Style.Instance.colors.buttonColorPositive :
            Style.Instance.colors.buttonColorNeutral;
    }

    private void LoadScene()
    {
        SceneController sceneController = SceneController.Instance;

        if (sceneController == null)
        {
            throw new System.Exception("SceneController == null");
        }

        // Saving happens only after a SceneController is found, so a failed lookup throws before
        // anything is written.
        DataController.Instance.SaveGameData();

        sceneController.FadeAndLoadScene(SceneName);
    }

    public void PlayButton()
    {
        DataController controller = DataController.Instance;

        if (controller != null)
        {
            if (controller.GetCarData().Access == VehicleAccess.Unlocked ||
                controller.GetCarData().Access == VehicleAccess.Rented)
            {
                LoadScene();
                return;
            }
        }

        // Reached both when DataController is missing and when the current car's access is
        // anything other than unlocked or rented.
        carSwitcher.SpawnLastUnlokedCar();
    }
}
