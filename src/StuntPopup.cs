using System.Collections.Generic;
using GameToolkit.Localization;
using Sirenix.OdinInspector;
using TMPro;

/// <summary>
/// The stunt pop-ups: each stunt's text with its last distance or flip count, and the run's stunt
/// bonus.
/// </summary>
public class StuntPopup : SerializedMonoBehaviour
{
    public TextMeshProUGUI bonus;
    public LocalizedText bonusText;
    /// <summary>
    /// The label of each stunt, by the detector's text for it.
    /// </summary>
    public Dictionary<LocalizedText, TextMeshProUGUI> labels = new Dictionary<LocalizedText, TextMeshProUGUI>();

    void Start()
    {
        StuntDetector detector = GameManager.Instance.StuntsDetector;
        detector.JumpDetectEvent += OnDistance;
        detector.WheelieDetectEvent += OnDistance;
        detector.StoppieDetectEvent += OnDistance;
        detector.FlipDoneEvent += (flip, text) => labels[text].text = string.Format(text.Value, flip.Count);
    }

    void OnDistance(StuntDetector.DistanceDependsStunts props, LocalizedText text)
    {
        if (props.Distance > 0)
        {
            labels[text].text = string.Format(text.Value, props.Distance);
        }
    }

    void LateUpdate()
    {
        bonus.text = string.Format(bonusText.Value, EconomicsManager.Instance.GetStuntsBonus());
    }
}
