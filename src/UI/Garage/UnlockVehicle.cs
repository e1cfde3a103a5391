/*
 * Runs the garage unlock panel for the car the switcher shows. On each spawn event it reads the
 * active car's access state from DataController and shows the buy price, plus either the rent
 * price or a localized rented label. It then tints both price backgrounds by whether the player's
 * coins cover each price. The buy and rent handlers ask EconomicsManager to charge the player,
 * then refresh the switcher, the upgrade panel and quests, or flash the coin display when the
 * charge fails. Subscriptions follow OnEnable/OnDisable, so while disabled the panel ignores
 * spawns and upgrades.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UI.Garage
{
	public class UnlockVehicle : MonoBehaviour
	{
		public global::Garage.CarSwitcher carSwitcher;
		public UpgradePanel upgradePanel;
		public GameObject UnlockPanel;
		public Text PriceTxt;
		public Image priceBackground;
		public Text RentTxt;
		public Image priceBackgroundRent;
		public Button rentButton;
		[SerializeField] CoinDisplay coinDisplay;
		/// <summary>
		/// Stored on each spawn so RentVehicle can pass it back into OnCarSpawn to redraw the panel
		/// in its rented layout.
		/// </summary>
		private ScriptableObjects.CarProperties currentCarProps;
		[SerializeField] GameToolkit.Localization.LocalizedText rentTextLocalization;
		void OnEnable()
		{
			carSwitcher.CarSpawnEvent += OnCarSpawn;
			carSwitcher.CarUpgradedEvent += OnCarUpgrade;
		}
		void OnDisable()
		{
			carSwitcher.CarSpawnEvent -= OnCarSpawn;
			carSwitcher.CarUpgradedEvent -= OnCarUpgrade;
		}

		private void OnCarUpgrade()
		{
			this.UpdatePriceColor();
		}

		void UpdatePriceColor()
		{
			DataController dataController = DataController.Instance;
			if (dataController == null)
			{
				return;
			}
			// The rent background turns positive only when coins reach RentPrice and the car is
			// not already rented; for example, 300 coins with a RentPrice of 250 is positive while
			// locked and inactive once rented. The buy background ignores access state.
			bool vehicleIsRented = dataController.GetCarData().Access == VehicleAccess.Rented;
			this.priceBackgroundRent.color =
				((dataController.CoinsProperty >=
				  dataController.GetCurrentCarProperties().RentPrice) && !vehicleIsRented)
					? SingletonScriptableObject<Grim.Style>.Instance.colors.buttonColorPositive
					: SingletonScriptableObject<Grim.Style>.Instance.colors.buttonColorInactive;
			this.priceBackground.color = (dataController.CoinsProperty >= dataController.GetCurrentCarProperties().Price)
				? SingletonScriptableObject<Grim.Style>.Instance.colors.buttonColorPositive
				: SingletonScriptableObject<Grim.Style>.Instance.colors.buttonColorInactive;
			// OnCarSpawn calls this last, so this value, not the one set in its switch, is what
			// the rent button keeps after a spawn.
			this.rentButton.interactable = !vehicleIsRented;
		}

		private void OnCarSpawn(ScriptableObjects.CarProperties props)
		{
			currentCarProps = props;

			DataController dataController = DataController.Instance;
			if (dataController == null)
			{
				return;
			}

			// Access comes from DataController's current car data; the props argument is only
			// stored.
			switch (dataController.GetCarData().Access)
			{
				case VehicleAccess.Locked:
					UnlockPanel.SetActive(true);
					rentButton.interactable = true;
					PriceTxt.text = dataController.GetCurrentCarProperties().Price.ToString();
					RentTxt.text = dataController.GetCurrentCarProperties().RentPrice.ToString();
					// The image under the rent text is shown only beside a numeric rent price and
					// is hidden in the Rented layout, where the text is a label.
					RentTxt.GetComponentInChildren<Image>().enabled = true;
					break;
				case VehicleAccess.Unlocked:
					rentButton.interactable = false;
					UnlockPanel.SetActive(false);
					break;
				case VehicleAccess.Rented:
					UnlockPanel.SetActive(true);
					PriceTxt.text = dataController.GetCurrentCarProperties().Price.ToString();
					RentTxt.text = rentTextLocalization.Value;
					rentButton.interactable = false;
					RentTxt.GetComponentInChildren<Image>().enabled = false;
					break;
				// Hidden leaves the panel in whatever state it was in, while unknown states hide
				// it.
				case VehicleAccess.Hidden:
					break;
				default:
					UnlockPanel.SetActive(false);
					break;
			}

			UpdatePriceColor();
		}

		public void BuyVehicle()
		{
			if (EconomicsManager.Instance.BuyCurrentVehicle())
			{
				UnlockPanel.SetActive(false);
				carSwitcher.CarStateUpdate();
				upgradePanel.OnCarPurchased();

				// The car type is read after the purchase, so it is still the active car.
				QuestManager.Instance.OnBuyCar(DataController.Instance.GetCarData().CarType);
			}
			else
			{
				coinDisplay.OnNotEnoughCoins();
			}

            // Runs on success and failure alike, so the tint follows the coin balance either way.
            UpdatePriceColor();
		}

		public void RentVehicle()
		{
			if (DataController.Instance != null)
			{
				// Renting is only possible from Locked; in any other state the call does nothing,
				// including no not-enough-coins feedback.
				if (DataController.Instance.GetCarData().Access == VehicleAccess.Locked)
				{
					if (EconomicsManager.Instance.RentCurrentVehicle())
					{
					  OnCarSpawn(currentCarProps);
					  carSwitcher.CarStateUpdate();
					  upgradePanel.OnCarRented();
					  QuestManager.Instance.OnRentCar();
					}
					else
					{
						coinDisplay.OnNotEnoughCoins();
					}

					UpdatePriceColor();
				}
			}
		}

	}
}
