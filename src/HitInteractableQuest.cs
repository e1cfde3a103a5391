/*
 * Counts hits on one interactable type; each matching hit reported by QuestManager adds one to
 * progress.
 */
using UnityEngine;

public class HitInteractableQuest : AbstractQuest
{
    public InteractableObjectsEnum InteractableType;


    protected override TaskState Evaluate()
    {
        // Evaluate adds the step itself. It must therefore run once per matching hit and from
        // nowhere else, or progress over-counts.
        Progress.Current++;
        if (Progress.Current >= Progress.Max && State == TaskState.Ready)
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
        QuestManager.Instance.HitInteractableEvent += OnHitInteractable;
    }

    protected override void SpecificClear()
    {
        QuestManager.Instance.HitInteractableEvent -= OnHitInteractable;
    }

    private void OnHitInteractable(InteractableObjectsEnum interactable)
    {
        if (interactable == InteractableType)
        {
            Evaluate();
        }
    }

    /// <summary>
    /// Copies InteractableType after the base copy; the cast throws unless newQuest is a
    /// HitInteractableQuest.
    /// </summary>
    public override AbstractQuest Duplicate(AbstractQuest newQuest)
    {
        HitInteractableQuest hitInteractableQuest = (HitInteractableQuest) base.Duplicate(newQuest);
        hitInteractableQuest.InteractableType = this.InteractableType;
        
        return hitInteractableQuest;
    }
}
