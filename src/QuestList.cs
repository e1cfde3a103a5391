using System.Linq;
using GameToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The active car's quests, a row each (description, progress, state and reward), with a claim
/// button that takes taps only while the quest's reward waits.
/// </summary>
public class QuestList : MonoBehaviour
{
    [Tooltip("A row: {0} description, {1} progress, {2} target, {3} state, {4} rewards.")]
    [SerializeField] LocalizedText rowFormat;
    [Tooltip("One per TaskState, in its order.")]
    [SerializeField] LocalizedText[] stateTexts;
    [Tooltip("One per DummyCurrencyType, in its order: {0} amount.")]
    [SerializeField] LocalizedText[] rewardTexts;
    [SerializeField] TextMeshProUGUI[] rows;
    [SerializeField] Button[] claimButtons;
    AbstractQuest[] quests;

    /// <summary>
    /// Shown again on each opening, since the level raises no InitFinishedEvent; while open, a
    /// quest whose reward starts waiting (MainQuestTriggerEvent) gets a live claim button.
    /// </summary>
    void OnEnable()
    {
        QuestManager.Instance.InitFinishedEvent += Refresh;
        QuestManager.Instance.MainQuestTriggerEvent += OnMainQuestTrigger;
        Refresh();
    }

    void OnDisable()
    {
        QuestManager.Instance.InitFinishedEvent -= Refresh;
        QuestManager.Instance.MainQuestTriggerEvent -= OnMainQuestTrigger;
    }

    void OnMainQuestTrigger(AbstractQuest quest)
    {
        Refresh();
    }

    /// <summary>
    /// Rows past the car's quests are hidden.
    /// </summary>
    void Refresh()
    {
        quests = QuestManager.Instance.GetQuestCollectionData();
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].gameObject.SetActive(i < quests.Length);
            if (i < quests.Length)
            {
                var quest = quests[i];
                var rewards = string.Join(", ", quest.Rewards.Select(r => string.Format(rewardTexts[(int)r.currency].Value, r.value)));
                rows[i].text = string.Format(rowFormat.Value, quest.Description.Value, quest.Progress.Current, quest.Progress.Max, stateTexts[(int)quest.State].Value, rewards);
                claimButtons[i].interactable = quest.State == TaskState.RewardAwaits;
            }
        }
    }

    /// <summary>
    /// The row's claim button calls this; paying ends the quest, so its button takes no more taps.
    /// </summary>
    public void OnClickClaim(int row)
    {
        quests[row].PayReward();
        Refresh();
    }
}
