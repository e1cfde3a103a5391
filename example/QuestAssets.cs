// Makes in code each car's quest collection (what the quest asset files held), and the quest list
// that a player opens to see the active car's quests and claim a finished one's reward.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class QuestAssets
{
    /// <summary>One collection per car, a quest of each kind; targets grow with the car's place in the list.</summary>
    public static QuestCollection[] Build()
    {
        var cars = GameAssets.Cars.carProperties;
        var collections = new QuestCollection[cars.Count];
        for (int i = 0; i < cars.Count; i++)
        {
            var collection = ScriptableObject.CreateInstance<QuestCollection>();
            collection.CarTypeName = cars[i].type;
            int h = 100 * ((int)cars[i].type + 1), distance = 200 + 100 * i, coins = 100 + 50 * i;
            var gameOver = (GameOverCasesEnum)(i % 3);
            var stunt = new[] { StuntEnum.Jump, StuntEnum.BackFlip, StuntEnum.Wheelie }[i % 3];
            collection.Quests = new AbstractQuest[]
            {
                Quest<AchieveDistanceQuest>(h + 1, $"Drive {distance} m", distance, DummyCurrencyType.Soft, 100),
                Quest<BlueprintQuest>(h + 2, "Pick up 2 blueprints", 2, DummyCurrencyType.Soft, 150),
                Quest<BuyCarQuest>(h + 3, "Buy a car", 1, DummyCurrencyType.Blueprint, 2),
                Quest<CoinsCollectQuest>(h + 4, $"Collect {coins} coins", coins, DummyCurrencyType.Blueprint, 1),
                Quest<GameOverQuest>(h + 5, gameOver == GameOverCasesEnum.OutOfFuel ? "Run out of fuel" : gameOver == GameOverCasesEnum.RolledOver ? "Roll the car over" : "Crash into a hazard", 1, DummyCurrencyType.Soft, 50, q => q.GameOverState = gameOver),
                Quest<HitInteractableQuest>(h + 6, "Smash 3 props", 3, DummyCurrencyType.Soft, 100),
                Quest<RentCarQuest>(h + 7, "Rent a car", 1, DummyCurrencyType.Soft, 50),
                Quest<StuntsQuest>(h + 8, stunt == StuntEnum.BackFlip ? "Do a back flip" : $"Do a {stunt.ToString().ToLower()} of 10 m", stunt == StuntEnum.BackFlip ? 1 : 10, DummyCurrencyType.Soft, 150, q => q.StuntType = stunt),
                Quest<UpgradeComponentQuest>(h + 9, "Upgrade the engine to level 2", 2, DummyCurrencyType.Soft, 150, q => q.Component = CarComponentsEnum.Engine),
                Quest<UpgradeEquipmentQuest>(h + 10, "Improve the magnet to level 2 and equip it", 2, DummyCurrencyType.Blueprint, 3, q => q.Equipment = EquipmentEnum.Magnet),
            };
            collections[i] = collection;
        }
        return collections;
    }

    static T Quest<T>(int hash, string text, int max, DummyCurrencyType currency, int value, Action<T> set = null) where T : AbstractQuest
    {
        var quest = ScriptableObject.CreateInstance<T>();
        quest.Hash = hash;
        quest.Description = GameAssets.Text(text);
        quest.Progress.Max = max;
        quest.Rewards = new[] { new TaskReward { currency = currency, value = value } };
        set?.Invoke(quest);
        return quest;
    }

    /// <summary>The quest list's commands: `quests` shows it, `claim n` taps quest n's claim button.</summary>
    public static void Register(Host host)
    {
        host.Command("quests", "quests", a =>
        {
            var quests = ShowList();
            host.Print($"{DataController.Instance.ActiveVehicle} ({DataController.Instance.GetCarData().Access}) quests:");
            for (int i = 0; i < quests.Length; i++)
            {
                host.Print(Row(quests, i));
            }
        });
        host.Command("claim", "claim <n>", a =>
        {
            var quests = ShowList();
            if (a.Length != 1 || !int.TryParse(a[0], out var n) || n < 1 || n > quests.Length)
            {
                throw new UsageException($"give a quest number from 1 to {quests.Length}");
            }
            if (quests[n - 1].State != TaskState.RewardAwaits)
            {
                throw new UsageException($"quest {n} has no reward waiting");
            }
            host.Tap($"Claim{n}");
            host.Print(Row(quests, n - 1));
        });
    }

    static string Row(AbstractQuest[] quests, int i)
    {
        var q = quests[i];
        var reward = string.Join(", ", Array.ConvertAll(q.Rewards, r => $"{r.value} {(r.currency == DummyCurrencyType.Soft ? "coin" : r.currency.ToString().ToLower())}{(r.value == 1 ? "" : "s")}"));
        return $"{i + 1}. {q.Description.Value}: {q.Progress.Current}/{q.Progress.Max}, {(q.State == TaskState.RewardAwaits ? "reward waiting" : q.State == TaskState.Ended ? "claimed" : "in progress")}, reward {reward}";
    }

    /// <summary>The active car's quests, in the quest list on screen (opened when not yet there): a claim button each, live while its reward waits.</summary>
    static AbstractQuest[] ShowList()
    {
        if (QuestManager.Instance == null || SceneManager.GetActiveScene().name == nameof(SceneNamesEnum.IntroScene))
        {
            throw new UsageException("no quest list here");
        }
        var quests = QuestManager.Instance.GetQuestCollectionData();
        if (Host.Find<RectTransform>("QuestListPanel") == null)
        {
            var panel = Ui.Node(null, "QuestListPanel").transform;
            for (int i = 0; i < quests.Length; i++)
            {
                int n = i;
                Ui.Button(panel, $"Claim{i + 1}", () => QuestManager.Instance.GetQuestCollectionData()[n].PayReward());
            }
        }
        for (int i = 0; i < quests.Length; i++)
        {
            Host.Find<Button>($"Claim{i + 1}").interactable = quests[i].State == TaskState.RewardAwaits;
        }
        return quests;
    }
}
