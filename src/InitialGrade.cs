/*
 * Sets the upgrade grade of each component the current vehicle lists to one inspector value. Start
 * subscribes to the spawner only when SceneController.Instance is null. For each spawned vehicle a
 * coroutine waits 0.1 seconds, then reads GameManager's current vehicle, its CarUpgrade component
 * and its component list, and writes initialGrade to each matching grade property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InitialGrade : MonoBehaviour
{
    /// <summary>
    /// Range limits only the inspector slider to 0..20.
    /// </summary>
    [SerializeField]
    [Range(0, 20)]
    int initialGrade;


    void Start()
    {
        if (SceneController.Instance == null)
        {
            // Subscribing from Start means a vehicle spawned before this object's Start is not
            // graded.
            GameManager.Instance.Spawner.VehicleInstantiatedEvent += OnVehicleInstantiated;
        }
    }

    void OnVehicleInstantiated(ActiveVehicleProperties obj)
    {
        StartCoroutine(ApplyGrade(0.1f));
    }

    IEnumerator ApplyGrade(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Reads GameManager.CurrentVehicleProperties after the delay rather than the event
        // argument.
        ActiveVehicleProperties ActiveVehicleProperties = GameManager.Instance.CurrentVehicleProperties;
        CarUpgrade upgrades = ActiveVehicleProperties.CurrentCar.GetComponent<CarUpgrade>();
        List<CarComponentsEnum> comList = ActiveVehicleProperties.VehicleProperties.GetComponentList();
        for (int i = 0; i < comList.Count; i++)
        {
            // Components absent from the list keep their grades, and a listed component with no
            // case here is skipped.
            switch (comList[i])
            {
                case CarComponentsEnum.Engine:
                    upgrades.EngineGrade = initialGrade;
                    break;
                case CarComponentsEnum.Awd:
                    upgrades.AwdGrade = initialGrade;
                    break;
                case CarComponentsEnum.Suspension:
                    upgrades.SuspensionGrade = initialGrade;
                    break;
                case CarComponentsEnum.Wheels:
                    upgrades.WheelGrade = initialGrade;
                    break;
                case CarComponentsEnum.Body:
                    upgrades.BodyGrade = initialGrade;
                    break;
                case CarComponentsEnum.Fuel:
                    upgrades.FuelGrade = initialGrade;
                    break;
                case CarComponentsEnum.Mass:
                    upgrades.MassGrade = initialGrade;
                    break;
                case CarComponentsEnum.FlipForce:
                    upgrades.FlipGrade = initialGrade;
                    break;
                case CarComponentsEnum.CenterOfMass:
                    upgrades.CenterOfMassGrade = initialGrade;
                    break;

            }

        }
    }
}
