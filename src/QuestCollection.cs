/*
 * Groups the quests for one vehicle type. Init calls Init on each quest in array order.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class QuestCollection : ScriptableObject
{ 
    public CarsEnum CarTypeName;
    public AbstractQuest[] Quests = new AbstractQuest[0]; 
   

    public void Init()
    {
        for (int i = 0; i < Quests.Length; i++)
        { 
            Quests[i].Init();
        }
    }
     
}
