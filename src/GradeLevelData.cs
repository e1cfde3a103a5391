/*
 * A pair of levels for one upgrade; quests read CurrentLevel as progress.
 */
using System;
using Sirenix.OdinInspector;

[Serializable]
public class GradeLevelData
{
    public int CurrentLevel;
    public int PurchasedLevel;
}
