/*
 * Counts game overs of one configured kind and completes once the count reaches Max.
 */
using System;
using UnityEngine;

public class GameOverQuest : AbstractQuest
{
    /// <summary>
    /// Only GameOverEvent cases equal to this value add to progress, one per event.
    /// </summary>
    public GameOverCasesEnum GameOverState;

    protected override TaskState Evaluate()
    {
        if (Progress.Current >= Progress.Max && State == TaskState.Ready)
        {
            State = TaskState.RewardAwaits;
            SaveTaskData();

            QuestManager.Instance.OnMainQuestTrigger(this);

            return State;
        }

        return State;
    }

    protected override void SpecificClear()
    {
        QuestManager.Instance.GameOverEvent -= OnGameOverEvent;
    }

    private void OnGameOverEvent(GameOverCasesEnum state)
    {
        if (GameOverState == state)
        {
            Progress.Current += 1;
            Evaluate();
        }
    }

    protected override void SpecificInit()
    {
        QuestManager.Instance.GameOverEvent += OnGameOverEvent;
    }
}
