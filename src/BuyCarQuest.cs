/*
 * Counts vehicle purchases reported through QuestManager.BuyCarDelegate and completes when the
 * count equals Max.
 */
using UnityEngine;

public class BuyCarQuest : AbstractQuest
{
    private void OnBuyCar(CarsEnum type)
    {
        Progress.Current += 1;

        Evaluate();
    }

    protected override TaskState Evaluate()
    {
        // This uses equality, not >=, and steps of +1 land on Max exactly. From 2 of 3, one
        // purchase gives 3 and completes.
        if (Progress.Current == Progress.Max && State == TaskState.Ready)
        {
            State = TaskState.RewardAwaits;
            SaveTaskData();
            QuestManager.Instance.OnMainQuestTrigger(this);
            return State;
        }

        return State;
    }

    protected override void SpecificInit()
    {
        // Attaches only when the delegate is empty, so repeated Init calls don't stack handlers.
        if (QuestManager.Instance.BuyCarDelegate == null)
        {
            QuestManager.Instance.BuyCarDelegate += OnBuyCar;
        }
    }

    protected override void SpecificClear()
    {
        // The handler stays attached through Clear until the quest has Ended.
        if (State == TaskState.Ended)
        {
            QuestManager.Instance.BuyCarDelegate -= OnBuyCar;
        }
    }
}
