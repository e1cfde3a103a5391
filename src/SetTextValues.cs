/*
 * Keeps one upgrade label in sync with the grade of the car component chosen by Component. On
 * Start, and again each time a vehicle spawns, ComponentsInit waits 0.3 seconds. It then tints the
 * child Text when the current car lists that component, finds the car's CarUpgrade, and writes
 * that component's grade into the label. ClickUpgrade changes the grade on that same CarUpgrade by
 * a given step and rewrites the label.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Text.RegularExpressions;
using ScriptableObjects;

public class SetTextValues : MonoBehaviour
{
    /// <summary>
    /// Set only inside ComponentsInit, so ClickUpgrade works only after that coroutine has run at
    /// least once.
    /// </summary>
    CarUpgrade upgrade;
    public CarComponentsEnum Component;

    // Start is called before the first frame update
    void Start()
    {
        // GameManager.Instance and its Spawner must already exist when Start runs.
        GameManager.Instance.Spawner.VehicleInstantiatedEvent += OnVehicleInstatiated;
        StartCoroutine(ComponentsInit(0.3f));
    }

    private void OnVehicleInstatiated(ActiveVehicleProperties obj)
    {
        StartCoroutine(ComponentsInit(0.3f));
    }

    IEnumerator ComponentsInit(float delay)
    {
        // CurrentVehicleProperties is read only after the delay, so it must hold the current car
        // by then.
        yield return new WaitForSeconds(delay);
        UIComponentsInit(GameManager.Instance.CurrentVehicleProperties.VehicleProperties);
        upgrade = GameManager.Instance.CurrentVehicleProperties.CurrentCar.GetComponent<CarUpgrade>();

        // Each case passes the CarUpgrade grade field that matches Component; other enum values
        // leave the label unchanged.
        switch (Component)
        {
            case CarComponentsEnum.Engine:
                OnCarUpgrade(Component, upgrade.EngineGrade);
                break;
            case CarComponentsEnum.Awd:
                OnCarUpgrade(Component, upgrade.AwdGrade);
                break;
            case CarComponentsEnum.Suspension:
                OnCarUpgrade(Component, upgrade.SuspensionGrade);
                break;
            case CarComponentsEnum.Wheels:
                OnCarUpgrade(Component, upgrade.WheelGrade);
                break;
            case CarComponentsEnum.Body:
                OnCarUpgrade(Component, upgrade.BodyGrade);
                break;
            case CarComponentsEnum.Fuel:
                OnCarUpgrade(Component, upgrade.FuelGrade);
                break;
            case CarComponentsEnum.Mass:
                OnCarUpgrade(Component, upgrade.MassGrade);
                break;
            case CarComponentsEnum.FlipForce:
                OnCarUpgrade(Component, upgrade.FlipGrade);
                break;
            case CarComponentsEnum.CenterOfMass:
                OnCarUpgrade(Component, upgrade.CenterOfMassGrade);
                break;
            default:
                break;
        }
    }

    void UIComponentsInit(CarProperties props)
    {
        List<CarComponentsEnum> components = props.GetComponentList();
        for (int i = 0; i < components.Count; i++)
        {
            // The tint goes to the first Text found in the children; when the component is not
            // listed, the authored color stays.
            if (components[i] == Component)
            {
                GetComponentInChildren<Text>().color = new Color(1.000f, 0.8493027f, 0.1924172f);
            }
        }
    }

    void OnCarUpgrade(CarComponentsEnum component, int grade)
    {
        // Calls for any other component are ignored.
        if (component == Component)
        {
            string text = GetComponentInChildren<Text>().text;
            // Matches from the first character after a whitespace to the end of that line, so
            // "Engine 3" becomes "Engine 5", and "Max Speed 3" becomes "Max 5".
            string pattern = @"(?<=\s).+";
            string replacement = grade.ToString();
            string result = new Regex(pattern).Replace(text, replacement);
            GetComponentInChildren<Text>().text = result;
        }
    }

    public void ClickUpgrade(int value)
    {
        switch (Component)
        {
            case CarComponentsEnum.Engine:
                // value is added as given, so a negative step lowers the grade; grades have no
                // bounds here.
                upgrade.EngineGrade += value;
                OnCarUpgrade(Component, upgrade.EngineGrade);
                break;
            case CarComponentsEnum.Awd:
                upgrade.AwdGrade += value;
                OnCarUpgrade(Component, upgrade.AwdGrade);
                break;
            case CarComponentsEnum.Suspension:
                upgrade.SuspensionGrade += value;
                OnCarUpgrade(Component, upgrade.SuspensionGrade);
                break;
            case CarComponentsEnum.Wheels:
                upgrade.WheelGrade += value;
                OnCarUpgrade(Component, upgrade.WheelGrade);
                break;
            case CarComponentsEnum.Body:
                upgrade.BodyGrade += value;
                OnCarUpgrade(Component, upgrade.BodyGrade);
                break;
            case CarComponentsEnum.Fuel:
                upgrade.FuelGrade += value;
                OnCarUpgrade(Component, upgrade.FuelGrade);
                break;
            case CarComponentsEnum.Mass:
                upgrade.MassGrade += value;
                OnCarUpgrade(Component, upgrade.MassGrade);
                break;
            case CarComponentsEnum.FlipForce:
                upgrade.FlipGrade += value;
                OnCarUpgrade(Component, upgrade.FlipGrade);
                break;
            case CarComponentsEnum.CenterOfMass:
                upgrade.CenterOfMassGrade += value;
                OnCarUpgrade(Component, upgrade.CenterOfMassGrade);
                break;
            default:
                break;
        } 
    }
}
