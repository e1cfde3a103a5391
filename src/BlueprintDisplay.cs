using TMPro;
using UnityEngine;

/// <summary>
/// Shows the blueprints picked up this run.
/// </summary>
public class BlueprintDisplay : MonoBehaviour
{
    public TextMeshProUGUI BlueprintText;
    // Start is called before the first frame update
    void Start()
    {
        EconomicsManager.Instance.BluePrintPickedUpEvent += OnPickedUp;
    }

    private void OnPickedUp(EquipmentEnum blueprint, int value)
    {
        BlueprintText.text = GameManager.Instance.BlueprintsPickedUp.ToString();
    }
}
