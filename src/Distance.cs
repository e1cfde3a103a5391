/*
 * Writes the current run distance from GameManager into this TextMeshPro label every frame, using
 * the localized text as the format string.
 */
using UnityEngine;
using TMPro;
using GameToolkit.Localization;

public class Distance : MonoBehaviour
{
    TextMeshProUGUI text;
    Transform car;
    Transform startPoint;
    [SerializeField] LocalizedText meterLetter;
    string meter;
    private void OnEnable()
    {
        text = GetComponent<TextMeshProUGUI>();
        meter = meterLetter.Value;
    }
    void Update()
    {
        text.text = string.Format(meter, GameManager.Instance.distance);
    }
}
