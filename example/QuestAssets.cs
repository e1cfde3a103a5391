// Makes in code each car's quest collection (what the quest asset files held), and places the game's
// quest list, which a player opens to see the active car's quests and claim a finished one's reward.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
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

    /// <summary>The quest list's commands: `quests` opens or closes it, `claim n` taps quest n's claim button.</summary>
    public static void Register(Host host)
    {
        host.Command("quests", "quests", a => host.Tap("QuestsButton"));
        host.Command("claim", "claim <n>", a => host.Tap("Claim" + string.Concat(a)));
    }

    /// <summary>The quest list a scene holds, closed, with a row and a claim button per quest, and the toggle that opens and closes it.</summary>
    public static void PlaceList(Transform canvas)
    {
        var panel = Ui.Node(canvas, "QuestListPanel");
        panel.SetActive(false);
        var list = panel.AddComponent<QuestList>();
        var rows = new TextMeshProUGUI[QuestManager.Instance.QuestCollections.Max(c => c.Quests.Length)];
        var claims = new Button[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            int row = i;
            rows[i] = Ui.Tmp(panel.transform, $"Quest{i + 1}");
            claims[i] = Ui.Button(rows[i].transform, $"Claim{i + 1}", () => list.OnClickClaim(row));
        }
        list.Set("rowFormat", GameAssets.Text("{0}: {1}/{2}, {3}, reward {4}")).Set("rows", rows).Set("claimButtons", claims)
            .Set("stateTexts", new[] { "in progress", "in progress", "reward waiting", "claimed" }.Select(GameAssets.Text).ToArray())
            .Set("rewardTexts", new[] { "{0} coins", "{0} blueprints", "{0} gems" }.Select(GameAssets.Text).ToArray());
        Ui.Button(canvas, "QuestsButton", () => panel.SetActive(!panel.activeSelf));
    }
}
