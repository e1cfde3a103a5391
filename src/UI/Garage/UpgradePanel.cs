/*
 * Coordinates the upgrade slots for the car in the garage. It refreshes every child UpgradeButton
 * on each car spawn and coin change, hides them unless the car is Unlocked, and gives each slot a
 * component from the car's component list by position. An upgrade click either reapplies an
 * already bought level for free or opens the dialog for a paid one. Accepting charges the player
 * through EconomicsManager, raises PurchasedLevel and CurrentLevel, and fires the upgrade
 * animation and switcher notification. selectedComponent is shared state: each action sets it
 * first, and the dialog's accept uses whatever the last click left there.
 */
using UnityEngine;
using UnityEngine.UI;
using Garage;
using ScriptableObjects;

namespace UI.Garage
{
	public class UpgradePanel : MonoBehaviour
	{
		public CarSwitcher carSwitcher;
		public UpgradeComponentsPreferences upgradeComponentsPreferences;
		/// <summary>
		/// Collected once in Awake in hierarchy order; that order pairs each slot with the entry at
		/// the same index in the component list.
		/// </summary>
		UpgradeButton[] upgradeButtons;
		private ScriptableObjects.CarProperties currentCarProps;
		Button[] downgradeButtons;
		private bool downgradePanelVisible;
		private CarComponentsEnum selectedComponent;
		[SerializeField] UpgradeDialog upgradeDialog;
		GameObject selectedButton;

		[SerializeField] private CoinDisplay coinDisplay;

		void OnEnable()
		{
			carSwitcher.CarSpawnEvent += UpdatePanel;
			// Requires EconomicsManager.Instance to exist by the time this panel is enabled.
			EconomicsManager.Instance.CoinsAmountChangedEvent += OnCoinsAmountChanged;
		}

		void OnDisable()
		{
			carSwitcher.CarSpawnEvent -= UpdatePanel;
			EconomicsManager.Instance.CoinsAmountChangedEvent -= OnCoinsAmountChanged;
		}

		void Awake()
		{
			upgradeButtons = GetComponentsInChildren<UpgradeButton>();
		}

		void OnCoinsAmountChanged(int obj)
		{
			// Uses the switcher's current props rather than the copy stored here, so a coin change
			// redraws the car that is actually shown.
			UpdatePanel(carSwitcher.currentCarProps);
		}
		private void UpdatePanel(CarProperties carProperties)
		{
			DataController dataController = DataController.Instance;

			if (dataController == null)
			{
				return;
			}

			// Slots hidden by this switch are still filled below, so they are current when the car
			// later unlocks.
			switch (dataController.GetCarData().Access)
			{
				case VehicleAccess.Unlocked:
					SetButtonsActive(true);
					break;
				case VehicleAccess.Locked:
				case VehicleAccess.Rented:
				default:
					SetButtonsActive(false);
					break;
			}

			currentCarProps = carProperties;
			var componentsList = carProperties.GetComponentList();
			if (componentsList == null || componentsList.Count == 0)
			{
				Debug.LogError("Please setup " + carProperties.type.ToString() + " CarProperties.scriptableObj");
			}

			// Slots are filled by index, so the component list needs at least as many entries as
			// there are slots.
			for (int i = 0; i < upgradeButtons.Length; i++)
			{
				upgradeButtons[i].UpdateButton(componentsList[i]);
			}
		}

		public void VehicleUpgraded(CarComponentsEnum component)
		{
			// The animation is optional; the switcher notification and redraw run even without the
			// helper.
			var animationHelper = carSwitcher.GetComponent<VehicleAnimationHelper>();
			if (animationHelper != null)
			{
				animationHelper.VehicleUpgraded();
			}

			carSwitcher.CarUpgraded();
			UpdatePanel(currentCarProps);
		}

		public void ToggleDowngradePanel()
		{
			downgradePanelVisible = !downgradePanelVisible;
			for (int i = 0; i < upgradeButtons.Length; i++)
			{
				if (downgradePanelVisible)
				{
					upgradeButtons[i].ShowDowngrade();
				}
				else
				{
					upgradeButtons[i].HideDowngrade();
				}
			}
		}

		public void OnClickUpgradeButton(int buttonIndex, GameObject button, CarComponentsEnum component, bool enoughCoins)
		{
			selectedComponent = component;
			GradeLevelData gradeData = DataController.Instance.GetCarComponentGrade(selectedComponent);
			int level = gradeData.CurrentLevel;
			int purchasedLevel = gradeData.PurchasedLevel;
			// Example: current 1 and purchased 3 reapplies level 2 with no coin check or dialog.
			if (level + 1 <= purchasedLevel)
			{
				UpgradePurchasedLevels();
				return;
			}

			if (enoughCoins)
			{
				// Kept so OnDialogAnimOutFinish can reactivate this slot when the dialog closes.
				selectedButton = button;
				selectedComponent = component;
				upgradeDialog.ShowDialog(buttonIndex, component);
			}
			else
			{
				coinDisplay.OnNotEnoughCoins();
			}
		}

		public bool SpendMoneyForUpgrade()
		{
			GradeLevelData gradeData = DataController.Instance.GetCarComponentGrade(selectedComponent);
			CarProperties car = DataController.Instance.GetCurrentCarProperties();
			// The purchased level is passed as the level being bought, and only a true result lets
			// OnClickUpgradeAccept raise any level.
			bool enoughMoney = EconomicsManager.Instance.BuyUpgrade(gradeData.PurchasedLevel, selectedComponent);
			return enoughMoney;
		}

		public void IncreseGradeByValue(int value)
		{
			// Stops only a drop below zero; for example, current 0 with value -1 returns. No upper
			// bound is checked here.
			if (DataController.Instance.GetCarComponentGrade(selectedComponent).CurrentLevel + value < 0)
			{
				return;
			}
			CarsEnum type = DataController.Instance.ActiveVehicle;
			DataController.Instance.UpdateCarDataGrade(type, selectedComponent, value);
			VehicleUpgraded(selectedComponent);
		}

		public void OnClickUpgradeAccept()
		{
			if (!SpendMoneyForUpgrade())
			{
				return;
			}
			var gradeData = DataController.Instance.GetCarComponentGrade(selectedComponent);
			// Purchased is raised before current, so a buy moves both together; for example, 2/2
			// becomes 3/3.
			gradeData.PurchasedLevel++;
			IncreseGradeByValue(1);
			
			// Quest progress is reported only after a successful charge.
			QuestManager.Instance.OnCarUpgraded(selectedComponent, gradeData);
		}

		public void UpgradePurchasedLevels()
		{
			var gradeData = DataController.Instance.GetCarComponentGrade(selectedComponent);
			// Equal levels mean nothing above the current level has been bought, so there is no
			// free step to apply.
			if (gradeData.PurchasedLevel == gradeData.CurrentLevel)
			{
				return;
			}
			IncreseGradeByValue(1);
		}

		public void OnCarPurchased()
		{
			UpdatePanel(currentCarProps);
		}

		public void OnCarRented()
		{
			UpdatePanel(currentCarProps);
		}

		public void OnClickDowngrade(CarComponentsEnum component)
		{
			selectedComponent = component;
			// PurchasedLevel is left alone, so the lowered level can later be reapplied for free
			// through UpgradePurchasedLevels.
			IncreseGradeByValue(-1);
		}

		public void OnClickUpgradeReject()
		{
		}

		internal void OnDialogAnimOutFinish()
		{
			selectedButton.SetActive(true);
		}

		void SetButtonsActive(bool active)
		{
			for (int i = 0; i < upgradeButtons.Length; i++)
			{
				upgradeButtons[i].gameObject.SetActive(active);
			}
		}
	}
}
