/*
 * Holds the quest list and lets other scripts read and change quests by name through static
 * methods. QuestGiver, QuestItem and QuestTrigger all go through these methods.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Quest
{
    public string QuestName = string.Empty;

    public enum QuestState
    {
        Unassigned = 0,
        Assigned = 1,
        Finished = 2,
    }
    public QuestState CurrQuestState;

    public enum QuestType
    {
        FreeSlaves = 0,
        Defend = 1,
        BringItem = 2,
    }
    public QuestType CurrQuestType;

    public QuestItem questItem;
}


public class QuestManager : MonoBehaviour {

    public List<Quest> Questes = new List<Quest>();
    private static QuestManager instance = null;

    /// <summary>
    /// Creates an empty manager on first access if none exists.
    /// </summary>
    public static QuestManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("QuestManager");
                instance = go.AddComponent<QuestManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first manager to wake keeps the slot; later ones destroy their own GameObject.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }


    /// <summary>
    /// The static methods use the instance field, not the Instance property, so a manager must
    /// already have woken or they throw.
    /// </summary>
    public static Quest.QuestState GetQuestStates(string QuestName)
    {
        foreach (Quest quest in instance.Questes)
        {
            if (quest.QuestName == QuestName)
            {
                return quest.CurrQuestState;
            }
        }
        // A name with no quest reads as Unassigned, so it looks like a new quest.
        return Quest.QuestState.Unassigned;
    }

    /// <summary>
    /// Only the first quest with the name changes; an unknown name changes nothing.
    /// </summary>
    public static void SetQuestStates(string QuestName, Quest.QuestState newQuestStates)
    {
        foreach (Quest quest in instance.Questes)
        {
            if (quest.QuestName == QuestName)
            {
                quest.CurrQuestState = newQuestStates;
                return;
            }
        }
    }

    public static Quest.QuestType GetQuestType(string QuestName)
    {
        foreach (Quest quest in instance.Questes)
        {
            if (quest.QuestName == QuestName)
            {
                return quest.CurrQuestType;
            }
        }
        // A name with no quest reads as FreeSlaves.
        return Quest.QuestType.FreeSlaves;
    }

    /// <summary>
    /// Unlike the other lookups, this one goes on past the first match and updates every quest with
    /// the name; each needs a questItem set.
    /// </summary>
    public static void UpdateQuestItemStates(string QuestName)
    {
        foreach (Quest quest in instance.Questes)
        {
            if (quest.QuestName == QuestName)
            {
                quest.questItem.UpdateQuestItemStates();
            }
        }
    }
}
