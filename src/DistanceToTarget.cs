/*
 * Shows how many meters remain to the current distance quest's target. When the car passes the
 * target, it switches to the next ready distance quest, and it hides itself when none is left.
 */
using GameToolkit.Localization;
using System.Linq;
using TMPro;
using UnityEngine;

public class DistanceToTarget : MonoBehaviour
{
    private AbstractQuest quest;
    TextMeshProUGUI text;
    [SerializeField]
    private LocalizedText meter;

    void Start() {
        text = GetComponent<TextMeshProUGUI>();
        UpdateQuest();
    }

    void Update()
    {
        if (text != null && quest != null) {
            // The remainder is clamped to 0–Max. Example: Max 500 and distance 620 shows 0, then
            // the next check finds the quest passed and looks for a new one.
            text.text = string.Format(meter.Value, Mathf.Clamp(quest.Progress.Max - GameManager.Instance.distance, 0, quest.Progress.Max).ToString());

            if (quest.Progress.Max - GameManager.Instance.distance < 0) {
                UpdateQuest();
            }
        }
    }

    public void UpdateQuest() {
        // Without a QuestManager, quest stays null and Update never writes the text.
        if (QuestManager.Instance == null) {
            return;
        }

        var collection = QuestManager.Instance.GetQuestCollectionData();
        // Matches the exact AchieveDistanceQuest type only, so subclasses are not picked.
        quest = collection.FirstOrDefault(q => q.GetType().Equals(typeof(AchieveDistanceQuest)) && q.State == TaskState.Ready);

        if (quest == null) {
            gameObject.SetActive(false);
        }
    }
}
