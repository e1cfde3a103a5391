/*
 * Completes when one piece of equipment reaches the Max level and is also equipped. Upgrade events
 * set progress to the reported level and equip events set a flag. Both re-run Evaluate, so the
 * quest completes whichever condition is met last.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using EquipmentData = DataContainerJson.EquipmentData;

public class UpgradeEquipmentQuest : AbstractQuest
{
    public EquipmentEnum Equipment;
    /// <summary>
    /// This isn't part of the saved quest data, and as a private field it isn't serialized. It
    /// starts false when the asset loads and changes only on equip events.
    /// </summary>
    private bool equipped;

    protected override TaskState Evaluate()
    {
        // With Max 3, upgrading to level 3 while unequipped leaves the quest Ready; a later equip
        // event then completes it.
        if (Progress.Current >= Progress.Max && State == TaskState.Ready && equipped)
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
        QuestManager.Instance.EquipmentUpgradedEvent -= OnEquipmentUpgraded;
        QuestManager.Instance.EquipmentQuippedEvent -= OnEquipmentEquippedEvent;
    }

    protected override void SpecificInit()
    {
        QuestManager.Instance.EquipmentUpgradedEvent += OnEquipmentUpgraded;
        QuestManager.Instance.EquipmentQuippedEvent += OnEquipmentEquippedEvent;
    }

    private void OnEquipmentEquippedEvent(EquipmentEnum obj, bool equipped)
    {
        if (obj == Equipment)
        {
            this.equipped = equipped;
            Evaluate();
        }
    }

    private void OnEquipmentUpgraded(EquipmentEnum obj, DataContainerJson.EquipmentData data)
    {
        if (obj == Equipment)
        {
            // Progress is set to the level, not incremented, so a report of level 2 after level 3
            // lowers it.
            Progress.Current = data.level;
            Evaluate();
        }
    }

    public override AbstractQuest Duplicate(AbstractQuest newQuest)
    {
        UpgradeEquipmentQuest upgradeEquipment = (UpgradeEquipmentQuest) base.Duplicate(newQuest);
        upgradeEquipment.Equipment = this.Equipment;

        return upgradeEquipment;
    }
}
