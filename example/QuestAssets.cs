// Makes in code each car's quest collection (what the quest asset files held).
public static class QuestAssets
{
    public static QuestCollection[] Build() => new QuestCollection[0];
}
