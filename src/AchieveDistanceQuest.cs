/*
 * Uses the furthest distance reported by QuestManager as progress and completes once it reaches
 * Max.
 */
using UnityEngine;

[System.Serializable]
public class AchieveDistanceQuest  : AbstractQuest
{
    
    protected override TaskState Evaluate()
    {
        // The quest completes once progress reaches Max, and only from the Ready state.
        if (Progress.Current >= Progress.Max && State == TaskState.Ready)
        {
            State = TaskState.RewardAwaits;     
            QuestManager.Instance.OnMainQuestTrigger(this);
            SaveTaskData();
            return State;
        }

        return State;
    }

    protected override void SpecificInit()
    {
        QuestManager.Instance.AchieveDistanceEvent += OnAchieveDistance;
    }

    protected override void SpecificClear()
    {
        QuestManager.Instance.AchieveDistanceEvent -= OnAchieveDistance;
    }

    private void OnAchieveDistance(int distance)
    {
        // Progress keeps the best distance rather than a sum. With Max 500, reports of 300, 200
        // and 520 give 300, 300 and 520, and only the last one completes the quest.
        if (Progress.Current < distance)
        {
            Progress.Current = distance;
            Evaluate();
        }
    }
}
