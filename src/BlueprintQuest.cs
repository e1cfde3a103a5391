/// <summary>
/// Adds up picked-up blueprints. Completes once the total reaches or passes Max.
/// </summary>
public class BlueprintQuest : AbstractQuest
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
        QuestManager.Instance.BlueprintPickedUp -= OnBlueprintPickedUp;
    }

    protected override void SpecificInit()
    {
        QuestManager.Instance.BlueprintPickedUp += OnBlueprintPickedUp;
    }

    /// <summary>
    /// Each pickup adds its count to the running total.
    /// </summary>
    private void OnBlueprintPickedUp(int count)
    {
        Progress.Current += count;
        Evaluate();
    }
}
