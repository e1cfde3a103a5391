using TMPro;
using UnityEngine;

/// <summary>
/// Shows the amount from the latest blueprint pickup, not a running total.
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
        BlueprintText.text = value.ToString();
    }
}
