/*
 * Counts car rentals reported through QuestManager.RentCarDelegate and completes when the count
 * equals Max.
 */
using UnityEngine;

public class RentCarQuest : AbstractQuest
{
    protected override TaskState Evaluate()
    {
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
        // Attaches only while the delegate is empty, so repeated Init calls don't stack handlers.
        if (QuestManager.Instance.RentCarDelegate == null)
        {
            QuestManager.Instance.RentCarDelegate += OnRentCar;
        }
    }

    private void OnRentCar()
    {
        Progress.Current += 1;
        Evaluate();
    }

    protected override void SpecificClear()
    {
        // The handler stays attached while the quest is Ready and is removed once it is
        // RewardAwaits or Ended.
        if (State != TaskState.Ready)
        {
            QuestManager.Instance.RentCarDelegate -= OnRentCar;
        }
    }
}
