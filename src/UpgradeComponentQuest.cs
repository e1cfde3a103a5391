/// <summary>
/// Sets progress to the CurrentLevel reported for one car component, so progress follows the level
/// instead of counting events. It completes a Ready quest once that level reaches Max. Unlike most
/// quests, it notifies QuestManager before saving. Duplicate copies Component after the base copy
/// and needs newQuest to be an UpgradeComponentQuest.
/// </summary>
public class UpgradeComponentQuest : AbstractQuest
{
    public CarComponentsEnum Component;

    protected override TaskState Evaluate()
    {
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
        QuestManager.Instance.CarUpgradedEvent += OnCarUpgraded;
    }

    protected override void SpecificClear()
    {
        QuestManager.Instance.CarUpgradedEvent -= OnCarUpgraded;
    }

    private void OnCarUpgraded(CarComponentsEnum obj, GradeLevelData grade)
    {
        if (obj == Component)
        {
            Progress.Current = grade.CurrentLevel;
            Evaluate();
        }
    }

    public override AbstractQuest Duplicate(AbstractQuest newQuest)
    {
        UpgradeComponentQuest upgradeComponent = (UpgradeComponentQuest) base.Duplicate(newQuest);
        upgradeComponent.Component = this.Component;

        return upgradeComponent;
    }
}
