/*
 * Adds each coin pickup value to progress and completes a Ready quest once the total reaches Max.
 */
using Garage;
using UnityEngine;
using UnityEngine.UI;

public class CoinsCollectQuest : AbstractQuest
{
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
        QuestManager.Instance.CoinPickedUp -= OnCoinPickedUp;
    }

    protected override void SpecificInit()
    {
        QuestManager.Instance.CoinPickedUp += OnCoinPickedUp;
    }

    /// <summary>
    /// Values add up. With Max 100, pickups of 40, 40 and 30 give 110 and complete on the third.
    /// </summary>
    private void OnCoinPickedUp(int coin)
    {
        Progress.Current += coin;
        Evaluate();
    }
}
