/*
 * Checks quest progress, claiming and saving through QuestManager and the save data, using garage
 * commands, direct event calls and relaunches on the same save folder. Quests reads a car's quest
 * collection (the Tractor's by default), Quest<T> picks the single quest of one kind, and Saved<T>
 * looks up that quest's saved record by its Hash. Persistence is checked by quitting and calling
 * Play.Launch again on the kept folder; plain Launch is enough there, because the intro already
 * played on the first launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static AbstractQuest[] Quests(CarsEnum car = CarsEnum.Tractor) => QuestManager.Instance.GetQuestCollectionData(car);

    /// <summary>
    /// Single throws if the car has none or several quests of that kind.
    /// </summary>
    static T Quest<T>(CarsEnum car = CarsEnum.Tractor) where T : AbstractQuest => Quests(car).OfType<T>().Single();

    static QuestData Saved<T>(CarsEnum car = CarsEnum.Tractor) where T : AbstractQuest => DataController.Instance.GetTasksData(Quest<T>(car).Hash);

    [Fact]
    public void QuestsAdvanceInARunAreClaimedInTheGarageAndKeptOnTheNextLaunch()
    {
        // The folder is kept so that the final Launch reopens the same save.
        var dir = Play.NewDataDir();
        var host = Play.InGarage(dir);
        host.Execute("play");
        host.Execute("gas 10");
        host.Execute("pause");
        host.Execute("garage");
        // The quests command lists the panel rows; 10 s of gas must have completed the 200 m
        // quest.
        Assert.Contains("GarageCanvas/QuestListPanel/Quest1: Drive 200 m: 200/200, reward waiting, reward 100 coins", host.Execute("quests"));
        int coins = DataController.Instance.CoinsProperty;

        Assert.Contains("GarageCanvas/QuestListPanel/Quest1: Drive 200 m: 200/200, claimed, reward 100 coins", host.Execute("claim 1"));
        Assert.Equal(coins + 100, DataController.Instance.CoinsProperty);
        host.Execute("quit");

        Play.Launch(dir);
        Assert.Equal(coins + 100, DataController.Instance.CoinsProperty);
        // Once claimed, the quest is Ended and is sorted to the end of the list.
        Assert.IsType<AchieveDistanceQuest>(Quests().Last());
        Assert.Equal(TaskState.Ended, Quests().Last().State);
    }

    [Fact]
    public void AnUnlockedCarsQuestsLoadWithTheirSavedStateSortedAndALockedCarsDoNot()
    {
        var dir = Play.NewDataDir();
        Play.InGarage(dir).Execute("quit");
        // Quest hashes are built as 100 × (car enum value + 1) + quest number; a car whose value
        // is 1 gets base 200, and its fourth quest is 204.
        int hash = 100 * ((int)CarsEnum.Tractor + 1);
        DataController.Instance.SetTasksData(new QuestData { Hash = hash + 1, State = TaskState.Ended, Progress = 200 });
        DataController.Instance.SetTasksData(new QuestData { Hash = hash + 4, State = TaskState.Ready, Progress = 40 });
        DataController.Instance.SetTasksData(new QuestData { Hash = hash + 6, State = TaskState.RewardAwaits, Progress = 3 });
        // This record belongs to the Jeep, which is locked on this save, so it must not be loaded.
        DataController.Instance.SetTasksData(new QuestData { Hash = 100 * ((int)CarsEnum.Jeep + 1) + 4, State = TaskState.Ready, Progress = 70 });
        DataController.Instance.SaveGameData();

        var host = Play.Launch(dir);
        // Loaded quests sort RewardAwaits first, Ended last, and the rest in hash order: 6, then 2
        // to 10 without 1 and 6, then 1.
        Assert.Equal(new[] { 6, 2, 3, 4, 5, 7, 8, 9, 10, 1 }, Quests().Select(q => q.Hash - hash));
        Assert.Equal(new[] { TaskState.RewardAwaits, TaskState.Ended }, new[] { Quests()[0].State, Quests()[9].State });
        Assert.Equal(40, Quest<CoinsCollectQuest>().Progress.Current);
        Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains(nameof(QuestManager)));

        // After switching to the Jeep, its coin quest shows 0 instead of the saved 70, and the
        // Tractor's keeps its loaded 40.
        host.Execute("next");
        QuestManager.Instance.OnCoinPickedUp(5);
        Assert.Equal(CarsEnum.Jeep, DataController.Instance.ActiveVehicle);
        Assert.Equal(0, Quest<CoinsCollectQuest>(CarsEnum.Jeep).Progress.Current);
        Assert.Equal(40, Quest<CoinsCollectQuest>().Progress.Current);
    }

    [Fact]
    public void PlayAndGarageEventsAdvanceEachKindUntilItsRewardWaits()
    {
        Play.InGarage();
        var m = QuestManager.Instance;
        // Distance keeps the best single run, not the sum: 150 and then 120 leave 150 and the
        // quest still Ready.
        m.OnAchieveDistance(150);
        m.OnAchieveDistance(120);
        Assert.Equal((150, TaskState.Ready), (Quest<AchieveDistanceQuest>().Progress.Current, Quest<AchieveDistanceQuest>().State));
        // A run that ends past the goal reaches it too.
        m.OnAchieveDistance(230);
        m.OnBlueprintPickedUp(1);
        m.OnBlueprintPickedUp(1);
        // 60 coins leave the coin quest Ready; the next 50 bring it to 110 and finish it.
        m.OnCoinPickedUp(60);
        Assert.Equal(TaskState.Ready, Quest<CoinsCollectQuest>().State);
        m.OnCoinPickedUp(50);
        // Only the OutOfFuel ending counts for the game-over quest; RolledOver leaves it at 0.
        m.OnGameOver(GameOverCasesEnum.RolledOver);
        Assert.Equal(0, Quest<GameOverQuest>().Progress.Current);
        m.OnGameOver(GameOverCasesEnum.OutOfFuel);
        // Interactable kind 1 is ignored; three hits of the default kind finish the quest.
        m.OnHitInteractable((InteractableObjectsEnum)1);
        Assert.Equal(0, Quest<HitInteractableQuest>().Progress.Current);
        for (int i = 0; i < 3; i++)
        {
            m.OnHitInteractable(default);
        }
        // A 30 m wheelie does not advance the stunts quest; jumps set it to their distance, so 4 m
        // shows 4 and 12 m finishes it.
        m.OnWheelieDetect(new StuntDetector.DistanceDependsStunts { MaxDistance = 30 });
        m.OnJumpDetect(new StuntDetector.DistanceDependsStunts { MaxDistance = 4 });
        Assert.Equal(4, Quest<StuntsQuest>().Progress.Current);
        m.OnJumpDetect(new StuntDetector.DistanceDependsStunts { MaxDistance = 12 });
        // A suspension upgrade is ignored; an engine upgrade counts.
        m.OnCarUpgraded(CarComponentsEnum.Suspension, new GradeLevelData { CurrentLevel = 3 });
        Assert.Equal(0, Quest<UpgradeComponentQuest>().Progress.Current);
        m.OnCarUpgraded(CarComponentsEnum.Engine, new GradeLevelData { CurrentLevel = 2 });
        // The magnet upgrade and the Wings equip count as 2 and leave the quest Ready; equipping
        // the Magnet finishes it.
        m.OnEquipmentUpgraded(EquipmentEnum.Magnet, new DataContainerJson.EquipmentData { TypeName = EquipmentEnum.Magnet, level = 2 });
        m.OnEquipmentEquipped(EquipmentEnum.Wings, true);
        Assert.Equal((2, TaskState.Ready), (Quest<UpgradeEquipmentQuest>().Progress.Current, Quest<UpgradeEquipmentQuest>().State));
        m.OnEquipmentEquipped(EquipmentEnum.Magnet, true);
        m.OnRentCar();
        m.OnBuyCar(CarsEnum.Jeep);

        Assert.All(Quests(), q => Assert.Equal(TaskState.RewardAwaits, q.State));
        // Every quest must wait for its reward both in memory and in the saved record.
        Assert.All(Quests(), q => Assert.Equal(TaskState.RewardAwaits, DataController.Instance.GetTasksData(q.Hash).State));
    }

    [Fact]
    public void ClaimingPaysCoinsOrBlueprintsIntoTheSaveAndEndsTheQuestOnce()
    {
        var dir = Play.NewDataDir();
        var host = Play.InGarage(dir);
        // The host's reply when there is no Claim1 button to tap.
        var refused = new[] { "no 'Claim1' button to tap here; usage: claim <n>" };
        host.Execute("quests");
        Assert.Equal(refused, host.Execute("claim 1"));
        QuestManager.Instance.OnAchieveDistance(200);
        QuestManager.Instance.OnCoinPickedUp(100);
        int parts() => DataController.Instance.GetCarData().InventoryEquipment.Sum(e => e.Stuck);

        // On a fresh save these two claims give exactly 100 coins, one blueprint and one part;
        // claiming quest 1 a second time is refused because it has already Ended.
        host.Execute("claim 1");
        host.Execute("claim 4");
        Assert.Equal(refused, host.Execute("claim 1"));
        Assert.Equal((100, 1, 1), (DataController.Instance.CoinsProperty, DataController.Instance.BlueprintsProperty, parts()));
        Assert.Equal(TaskState.Ended, Saved<CoinsCollectQuest>().State);
        host.Execute("quit");

        Play.Launch(dir);
        Assert.Equal((100, 1, 1), (DataController.Instance.CoinsProperty, DataController.Instance.BlueprintsProperty, parts()));
        // The two claimed quests are sorted last, at positions 8 and 9.
        Assert.Equal(new[] { TaskState.Ended, TaskState.Ended }, Quests().Skip(8).Select(q => q.State));
    }

    [Fact]
    public void ProgressIsSavedOnSwitchingCarsOnLeavingTheGarageAndAtGameOver()
    {
        var dir = Play.NewDataDir();
        var host = Play.InGarage(dir);
        QuestManager.Instance.OnCoinPickedUp(30);
        // Switching cars saves the 30 picked coins before quitting.
        host.Execute("next");
        host.Execute("quit");

        host = Play.Launch(dir);
        Assert.Equal(30, Saved<CoinsCollectQuest>().Progress);
        host.Execute("prev");
        Assert.Equal(30, Quest<CoinsCollectQuest>().Progress.Current);
        QuestManager.Instance.OnCoinPickedUp(10);
        // Leaving the garage for a run saves the 40.
        host.Execute("play");
        Assert.Equal(40, Saved<CoinsCollectQuest>().Progress);
        QuestManager.Instance.OnCoinPickedUp(5);
        int progress = Quest<CoinsCollectQuest>().Progress.Current;
        GameManager.Instance.GameOver(GameOverCasesEnum.RolledOver);
        host.Execute("quit");

        Play.Launch(dir);
        // 5 more coins during the run give at least 45, still below the 100 that would finish the
        // quest, and the game over must have saved exactly that value.
        Assert.InRange(progress, 45, 99);
        Assert.Equal(progress, Saved<CoinsCollectQuest>().Progress);
        Assert.Equal(progress, Quest<CoinsCollectQuest>().Progress.Current);
    }
}
