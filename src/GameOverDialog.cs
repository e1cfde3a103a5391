using System.Collections.Generic;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// The game-over view; shows why the run ended and the run's results, and pays the stunt bonus.
/// </summary>
public class GameOverDialog : MonoBehaviour
{
    [System.Serializable]
    public class CaseText
    {
        public GameOverCasesEnum gameOverCase;
        public LocalizedText text;
    }

    [SerializeField] TextMeshProUGUI reason;
    [SerializeField] TextMeshProUGUI distance;
    [SerializeField] TextMeshProUGUI coins;
    [SerializeField] TextMeshProUGUI blueprints;
    [SerializeField] TextMeshProUGUI stuntsBonus;

    [Tooltip("The reason shown for each case; a case left out shows its name.")]
    [SerializeField] List<CaseText> caseTexts = new List<CaseText>();

    /// <summary>
    /// Stunt bonus paid at this run's earlier game overs; one after a revive pays only the bonus
    /// earned since.
    /// </summary>
    int paidStuntsBonus;

    /// <summary>
    /// Coins picked up are the coins held now less those held at the level's start and the bonus
    /// already paid.
    /// </summary>
    public void UpdateGameOver(GameOverCasesEnum gameOverCase, int startCoinsCount)
    {
        CaseText caseText = caseTexts.Find(c => c.gameOverCase == gameOverCase);
        reason.text = caseText != null ? caseText.text.Value : gameOverCase.ToString();
        int bonus = EconomicsManager.Instance.GetStuntsBonus() - paidStuntsBonus;
        distance.text = GameManager.Instance.distance.ToString();
        coins.text = (EconomicsManager.Instance.CoinsCount - startCoinsCount - paidStuntsBonus).ToString();
        blueprints.text = GameManager.Instance.BlueprintsPickedUp.ToString();
        stuntsBonus.text = bonus.ToString();
        paidStuntsBonus += bonus;
        EconomicsManager.Instance.CoinsCount += bonus;
    }
}
