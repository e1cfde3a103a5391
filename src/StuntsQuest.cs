/*
 * Tracks one stunt type chosen by StuntType. Flips add up their reported counts, while jumps,
 * wheelies and stoppies keep the longest distance seen. Either way, Evaluate completes a Ready
 * quest once progress reaches Max. SpecificInit and SpecificClear both pick the QuestManager event
 * from StuntType, so they subscribe and unsubscribe the same handler.
 */
using UnityEngine;

public class StuntsQuest : AbstractQuest
{
    /// <summary>
    /// Selects which event is subscribed and, for flips, which flip reports count.
    /// </summary>
    public StuntEnum StuntType;
    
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
        // This must mirror SpecificInit. If StuntType changes between Init and Clear, the handler
        // attached at Init stays attached. Values not listed attach and detach nothing.
        switch (StuntType)
        {
            case StuntEnum.FrontFlip:
                QuestManager.Instance.FlipDoneEvent -= OnFlipDone;
                break;
            case StuntEnum.BackFlip:
                QuestManager.Instance.FlipDoneEvent -= OnFlipDone;
                break;
            case StuntEnum.Jump:
                QuestManager.Instance.JumpDetectEvent -= OnJumpDetect;
                break;
            case StuntEnum.Wheelie:
                QuestManager.Instance.WheelieDetectEvent -= OnWheelieDetect;
                break;
            case StuntEnum.Stoppie:
                QuestManager.Instance.StoppieDetectEvent -= OnStoppieDetect;
                break;
        }
    }

    protected override void SpecificInit()
    {
        switch (StuntType)
        {
            // Front and back flips share FlipDoneEvent; OnFlipDone filters reports by StuntName.
            case StuntEnum.FrontFlip:
                QuestManager.Instance.FlipDoneEvent += OnFlipDone;
                break;
            case StuntEnum.BackFlip:
                QuestManager.Instance.FlipDoneEvent += OnFlipDone;
                break;
            case StuntEnum.Jump:
                QuestManager.Instance.JumpDetectEvent += OnJumpDetect;
                break;
            case StuntEnum.Wheelie:
                QuestManager.Instance.WheelieDetectEvent += OnWheelieDetect;
                break;
            case StuntEnum.Stoppie:
                QuestManager.Instance.StoppieDetectEvent += OnStoppieDetect;
                break;
        }
    }

    private void OnStoppieDetect(StuntDetector.DistanceDependsStunts obj)
    {
        // Distance stunts keep the best result. With Max 20, stoppies of 12, 8 and 21 give 12, 12
        // and 21, and only the last completes the quest.
        if (Progress.Current < obj.MaxDistance)
        {
            Progress.Current = obj.MaxDistance;
            Evaluate();
        }
    }

    private void OnWheelieDetect(StuntDetector.DistanceDependsStunts obj)
    {
        // Same best-distance rule as stoppies.
        if (Progress.Current < obj.MaxDistance)
        {
            Progress.Current = obj.MaxDistance;
            Evaluate();
        }
    }

    private void OnJumpDetect(StuntDetector.DistanceDependsStunts obj)
    {
        if (Progress.Current < obj.MaxDistance)
        {
            Progress.Current = obj.MaxDistance;
            Evaluate();
        }
    }

    private void OnFlipDone(StuntDetector.Flip obj)
    {
        // One report may carry several flips: Count 2 on progress 3 of 5 gives 5 and completes.
        if (StuntType == obj.StuntName)
        {
            Progress.Current += obj.Count;
            Evaluate();
        }
    }

    /// <summary>
    /// Copies StuntType after the base copy; the cast throws unless newQuest is a StuntsQuest.
    /// </summary>
    public override AbstractQuest Duplicate(AbstractQuest newQuest)
    {
        StuntsQuest stunt = (StuntsQuest) base.Duplicate(newQuest);
        stunt.StuntType = this.StuntType;
        
        return stunt;
    }
}
