using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Garage screen: shows posted dialogs one at a time and the badge telling that some equipment
/// can be upgraded.
/// </summary>
public class GarageUI : MonoBehaviour
{
    [Tooltip("Shown while any equipment of the main inventory can be upgraded.")]
    [SerializeField] GameObject equipmentUpgradeBadge;

    Queue<AbstractDialog> waitingDialogs = new Queue<AbstractDialog>();
    AbstractDialog activeDialog;

    /// <summary>
    /// Shows the dialog now, or after the dialogs posted before it are closed.
    /// </summary>
    public void PostDialog(AbstractDialog dialog)
    {
        if (activeDialog != null)
        {
            waitingDialogs.Enqueue(dialog);
            return;
        }
        activeDialog = dialog;
        dialog.Show();
    }

    /// <summary>
    /// Hides the shown dialog and shows the next one waiting.
    /// </summary>
    public void CloseActiveDialog()
    {
        if (activeDialog == null)
        {
            return;
        }
        activeDialog.Hide();
        activeDialog = null;
        if (waitingDialogs.Count > 0)
        {
            PostDialog(waitingDialogs.Dequeue());
        }
    }

    public void EquipmentCanBeUpgraded()
    {
        equipmentUpgradeBadge.SetActive(InventoryManager.Instance.InventoryMain.CheckIfAnyCanBeUpgraded());
    }

    /// <summary>
    /// Called after an equipment item was upgraded.
    /// </summary>
    public void OnCarEquipmentUpgrade()
    {
        EquipmentCanBeUpgraded();
    }
}
