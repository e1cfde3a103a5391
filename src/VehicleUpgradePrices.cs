/*
 * Serializable data pairing one car component with a list of prices, each a currency and an
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VehicleUpgradePrices
{
    public CarComponentsEnum CarComponent;
    public List<CurrencyPrice> Prices;
}

[System.Serializable]
public class CurrencyPrice
{
    public CurrencyEnum Currency;
    public int Price;
}
