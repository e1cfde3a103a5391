/*
 * One upgrade slot in the garage upgrade panel, bound to a car component that the panel assigns
 * through UpdateButton. It reads the component's current level, purchased level and price table
 * from DataController and switches among three layouts: maximum reached, next level must be bought
 * (price shown, tinted by affordability), or an already bought level can be reapplied (upgrade
 * icon, no price). Clicks are passed to the parent UpgradePanel, which owns the purchase dialog
 * and every level change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Grim;

namespace UI.Garage
{
	public class UpgradeButton : MonoBehaviour
	{
		[SerializeField] public CarComponentsEnum component;
		[SerializeField] public Image icon;
		[SerializeField] public Text gradeProgress;
		[SerializeField] public TextMeshProUGUI price;
		[SerializeField] public Image coinIcon;
		[SerializeField] public Image priceBackground;
		[SerializeField] public Button button;
		[SerializeField] public Image overlay;

		[SerializeField] GameObject downgradeButton;
		[SerializeField] GameObject upgradeIcon;
		[SerializeField] GameObject upgradeContainer;
		[SerializeField] GameObject priceContainer;
		[SerializeField] GameObject maximumText;

		UpgradePanel upgradePanel;


		/// <summary>
		/// Finds the first price entry for this component in the current car's table and compares
		/// coins with the price at index CurrentLevel; for example, level 2 compares with
		/// Prices[2]. It returns false if the component has no entry, and it expects CurrentLevel
		/// to be a valid index into that list.
		/// </summary>
		bool enoughCoins
		{
			get
			{
				var componentsPrices = DataController.Instance.GetCurrentCarProperties().ComponentsPrices;
				int currentLevel = DataController.Instance.GetCarComponentGrade(component).CurrentLevel;
				for (int i = 0; i < componentsPrices.Count; i++)
				{
					if (componentsPrices[i].CarComponent == component)
					{
						return DataController.Instance.CoinsProperty >= componentsPrices[i].Prices[currentLevel].Price;
					}
				}

				return false;
			}
		}
		private void Awake()
		{
			// The search starts at the parent, so the panel must sit above this slot in the
			// hierarchy.
			upgradePanel = transform.parent.GetComponentInParent<UpgradePanel>();
			button.onClick.AddListener(HandleUnityAction);
			// Starts hidden, matching the panel's downgrade toggle, which starts off.
			HideDowngrade();
		}

		private void HandleUnityAction()
		{
		}

		private void OnCarInstanced(ScriptableObjects.CarProperties props)
		{
			UpdateGrade();
			UpdatePrice();
		}

		public void UpdateButton(CarComponentsEnum comp)
		{
			component = comp;
			UpdateGrade();
			UpdatePrice();
		}

		private void UpdatePrice()
		{
			CarsEnum carType = DataController.Instance.ActiveVehicle;
			GradeLevelData gradeData = DataController.Instance.GetCarComponentGrade(component);
			int level = gradeData.CurrentLevel;
			int purchasedLevel = gradeData.PurchasedLevel;
			var componentsPrices = DataController.Instance.GetCurrentCarProperties().ComponentsPrices;
			// The loop does not stop at a match, so if a component appears twice in the table, the
			// last entry decides the layout.
			for (int i = 0; i < componentsPrices.Count; i++)
			{
				if (componentsPrices[i].CarComponent == component)
				{
					// A level past the last price entry means the component is maxed; for example,
					// 3 prices (indices 0 to 2) and level 3 gives the maximum layout.
					if (componentsPrices[i].Prices.Count - 1 < level)
					{
						// current level is max
						button.interactable = false;
						overlay.raycastTarget = false;
						priceContainer.SetActive(false);
						upgradeIcon.SetActive(false);
						priceBackground.color = SingletonScriptableObject<Style>.Instance.colors.buttonColorInactive;
						maximumText.SetActive(true);
					} else
					{
						// Equal levels mean the next step has not been bought, so Prices[level] is
						// shown as the cost of going from level to level+1.
						if (level == purchasedLevel)
						{
							coinIcon.enabled = true;
							upgradeIcon.SetActive(false);
							priceContainer.SetActive(true);
							price.text = componentsPrices[i].Prices[level].Price.ToString();
							priceBackground.color = enoughCoins
								? SingletonScriptableObject<Style>.Instance.colors.buttonColorPositive
								: SingletonScriptableObject<Style>.Instance.colors.buttonColorInactive;
						} else
						{
							upgradeIcon.SetActive(true);
							priceContainer.SetActive(false);
							priceBackground.color = SingletonScriptableObject<Style>.Instance.colors.buttonColorPositive;
						}
						maximumText.SetActive(false);
				  
						upgradeContainer.SetActive(true);
						button.interactable = true;
						overlay.raycastTarget = true;
					}

					// The tint matches the level > 0 guard in OnClickDowngrade.
					downgradeButton.GetComponent<Image>().color = (level > 0)
						? SingletonScriptableObject<Style>.Instance.colors.buttonColorPositive
						: SingletonScriptableObject<Style>.Instance.colors.buttonColorInactive;
				}
			}
		}

		void UpdateGrade()
		{
			CarsEnum carType = DataController.Instance.ActiveVehicle;
			GradeLevelData gradeData = DataController.Instance.GetCarComponentGrade(component);
			int level = gradeData.CurrentLevel;
			// The icon comes from the panel's preferences entry whose component matches this slot.
			icon.sprite = upgradePanel.upgradeComponentsPreferences.upgradeComponents.Find(c => c.component == component).image;
			gradeProgress.text = level.ToString();
		}

		public void OnClick(int buttonIndex)
		{
			// Affordability is sampled at click time and passed on; the panel uses it only when
			// the next level is not already bought.
			upgradePanel.OnClickUpgradeButton(buttonIndex, this.gameObject, component, enoughCoins);
		}

		public void OnClickDowngrade()
		{
			if (DataController.Instance.GetCarComponentGrade(component).CurrentLevel > 0)
			{
				upgradePanel.OnClickDowngrade(component);
			}
		}

		public void ShowDowngrade()
		{
			downgradeButton.SetActive(true);
		}

		public void HideDowngrade()
		{
			downgradeButton.SetActive(false);
		}
	}
}
