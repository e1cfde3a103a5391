using System.Collections.Generic;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// The game-over view; shows why the run ended.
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

    [Tooltip("The reason shown for each case; a case left out shows its name.")]
    [SerializeField] List<CaseText> caseTexts = new List<CaseText>();

    public void UpdateGameOver(GameOverCasesEnum gameOverCase)
    {
        CaseText caseText = caseTexts.Find(c => c.gameOverCase == gameOverCase);
        reason.text = caseText != null ? caseText.text.Value : gameOverCase.ToString();
    }
}
