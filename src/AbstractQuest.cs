/*
 * Base for quest assets (ScriptableObjects) that listen to QuestManager events and store their
 * state through DataController, keyed by Hash. Init loads the saved State and Progress.Current,
 * then lets the subclass attach its handlers; Clear detaches them. A subclass raises progress in
 * its handlers and calls Evaluate, which moves a Ready quest to RewardAwaits and saves it.
 * PayReward then marks the quest Ended, saves it and pays the rewards.
 */
using GameToolkit.Localization;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class AbstractQuest : ScriptableObject
{
    [ReadOnly] public int Hash;
    public TaskState State;
    public LocalizedText Description;
    public Sprite Image;
    public QuestProgress Progress = new QuestProgress();
    public TaskReward[] Rewards = new TaskReward[1];

    protected abstract void SpecificInit();
    protected abstract void SpecificClear();


    protected abstract TaskState Evaluate();

    public void Init()
    { 
        // Loading comes before SpecificInit so that handlers start from the saved progress, not
        // the asset's serialized values.
        LoadTaskData();
        SpecificInit();
    }

    public void Clear()
    {
        SpecificClear();
    }

    public bool LoadTaskData()
    {
        var task = DataController.Instance.GetTasksData(Hash);
        // If there is no saved record for this Hash, the asset keeps its serialized State and
        // Progress, and the method returns false.
        if (task == null)
        {
            return false;
        }

        State = task.State;
        Progress.Current = task.Progress;
        return true;
    }

    public void SaveTaskData()
    {
        QuestData questData = new QuestData();
        questData.Hash = Hash;
        questData.State = State;
        questData.Progress = Progress.Current;
        DataController.Instance.SetTasksData(questData);
    }

    public void PayReward()
    {
        // Ended is set before saving, so the stored record already has the final state when the
        // rewards are paid.
        State = TaskState.Ended;
        SaveTaskData();
        EconomicsManager.Instance.PayRewards(Rewards);
    }

    /// <summary>
    /// Copies the image, description, State, Max and each reward's currency and value into
    /// newQuest, and gives it a new QuestProgress. Subclasses override this to copy their own
    /// fields.
    /// </summary>
    public virtual AbstractQuest Duplicate(AbstractQuest newQuest)
    {
        newQuest.Image = this.Image;
        newQuest.State = this.State;
        newQuest.Description = this.Description;
        newQuest.Progress = new QuestProgress();
        newQuest.Progress.Max = this.Progress.Max;
        newQuest.Rewards = new TaskReward[this.Rewards.Length];

        for (int i = 0; i < newQuest.Rewards.Length; i++)
        {
            newQuest.Rewards[i].currency = Rewards[i].currency;
            newQuest.Rewards[i].value = Rewards[i].value;
        }

        return newQuest;
    }
}
