/*
 * Shows the coin balance in a TextMeshPro label and plays a shake animation when a purchase lacks
 * coins. Handlers are added in OnEnable and removed in OnDisable, and Start writes the starting
 * balance.
 */
using UnityEngine;
using TMPro;

public class CoinDisplay : MonoBehaviour
{
    public TextMeshProUGUI CoinText; //Text of gui

    void OnEnable()
    {
        if (EconomicsManager.Instance != null)
        {
            EconomicsManager.Instance.CoinsAmountChangedEvent += OnCoinsAmountChanged;
            EconomicsManager.Instance.DelegateNotEnoughCoins += OnNotEnoughCoins;
        }
    }

    private void OnCoinsAmountChanged(int amount)
    {
        CoinText.text = amount.ToString();
    }

    Animator animator;

    void Start()
    {
        // The Animator is assigned only here, so a not-enough-coins call that arrives before Start
        // finds it unset.
        animator = GetComponent<Animator>();
        if (EconomicsManager.Instance != null)
        {
            CoinText.text = EconomicsManager.Instance.CoinsCount.ToString();
        }
    }

    private void OnDisable()
    {
        if (EconomicsManager.Instance != null)
        {
            EconomicsManager.Instance.CoinsAmountChangedEvent -= OnCoinsAmountChanged;
            EconomicsManager.Instance.DelegateNotEnoughCoins -= OnNotEnoughCoins;
        }
    }
    public void OnNotEnoughCoins()
    {
        animator.SetTrigger("shake");
    }
}
