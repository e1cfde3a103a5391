/*
 * Shows or hides the model of one equipment type on this transform and refreshes it on Start and
 * whenever InventoryManager raises CarEquipmentUpgradeEvent. It decides whether the type is
 * equipped, then turns the first child model on and the replaced object off, or the reverse. The
 * prefab is taken from the current car's inventory equipment and is created as a child the first
 * time the type is equipped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentInstantiator : MonoBehaviour
{
    /// <summary>
    /// Compared with each inventory entry's TypeName to find the prefab to spawn.
    /// </summary>
    [SerializeField] EquipmentEnum type;
    /// <summary>
    /// Shown only while the equipment is not equipped, so the stock part and the equipment model
    /// never appear together.
    /// </summary>
    [SerializeField] GameObject objectToReplace;
    bool isEquipped;
    // Start is called before the first frame update
    void Start()
    {
        UpdateEquipment();
    }

    private void OnEnable()
    {
        // If InventoryManager has no instance when this object is enabled, no handler is added and
        // only Start sets the model.
        if (InventoryManager.Instance != null)
        {
            InventoryManager.Instance.CarEquipmentUpgradeEvent += UpdateEquipment;
        }
    }

    private void OnDisable()
    {
        if (InventoryManager.Instance != null)
        {
            InventoryManager.Instance.CarEquipmentUpgradeEvent -= UpdateEquipment;
        }
    }

    void UpdateEquipment()
    {
        // Without a DataController instance, isEquipped keeps its earlier value, which starts as
        // false.
        if (DataController.Instance != null )
        {
            // In the intro scene the state comes from the spawned vehicle's boosts, not from saved
            // data; a scene run without SceneController (a developer's) uses the saved data.
            if (SceneController.Instance != null && SceneController.Instance.CurrentScene == SceneNamesEnum.IntroScene)
            {
                isEquipped = GameManager.Instance.CurrentVehicleProperties.Equipment.IsBoostEnabled(type);
            }
            else
            {
                isEquipped = DataController.Instance.IsEquipped(type);
            }
        }

            UpdateEquipmentVisiblity();

        // Only one model is ever created, because a later call finds a child already present.
        // First throws if the current car has no inventory entry of this type.
        if (isEquipped && transform.childCount == 0)
        {
            Instantiate(DataController.Instance.GetCurrentCarProperties().InventoryEquipment.First((e) => { return e.InventoryEquipment.TypeName == type; }).InventoryEquipment.prefab, transform.position, transform.rotation, transform);
        }
    }
    void UpdateEquipmentVisiblity()
    {
        if (transform.childCount > 0)
        {
            // Only child 0 is toggled, so any further children are left as they are.
            transform.GetChild(0).gameObject.SetActive(isEquipped);
        }

        if (objectToReplace != null)
        {
            objectToReplace.SetActive(!isEquipped);
        }
    }
}
