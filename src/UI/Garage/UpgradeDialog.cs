using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Garage
{
    /// <summary>
    /// Asks to confirm buying the next level of a car component, showing its icon and price.
    /// </summary>
    public class UpgradeDialog : AbstractDialog
    {
        [SerializeField] UpgradePanel upgradePanel;
        [SerializeField] Image icon;
        [SerializeField] TextMeshProUGUI price;

        /// <summary>
        /// Opens the dialog for the component of the row at buttonIndex; the price is that of the
        /// level to buy, the purchased level.
        /// </summary>
        public void ShowDialog(int buttonIndex, CarComponentsEnum component)
        {
            icon.sprite = upgradePanel.upgradeComponentsPreferences.upgradeComponents.Find(c => c.component == component).image;
            int level = DataController.Instance.GetCarComponentGrade(component).PurchasedLevel;
            VehicleUpgradePrices prices = DataController.Instance.GetCurrentCarProperties().ComponentsPrices.Find(p => p.CarComponent == component);
            price.text = prices.Prices[level].Price.ToString();
            Show();
        }

        public void OnClickAccept()
        {
            upgradePanel.OnClickUpgradeAccept();
            Hide();
        }

        public void OnClickReject()
        {
            upgradePanel.OnClickUpgradeReject();
            Hide();
        }

        internal override void Show()
        {
            ShowDialogAnimation();
        }

        internal override void Hide()
        {
            HideDialogAnimation();
            upgradePanel.OnDialogAnimOutFinish();
        }
    }
}
