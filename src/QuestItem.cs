/*
 * Tracks one quest item's progress. For a FreeSlaves quest, each update lowers a kill counter.
 * When the player touches the item with the counter at zero or below, the quest is marked Finished
 * and a freed-slave line is shown. Defend and BringItem quests do nothing.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour {

    public string QuestName;
    public int SoilderToKill;
    public bool ItemAquierd;
    public int WavesCompleted;
    public string Script;
    public string Script_arabic;

    public void UpdateQuestItemStates()
    {
        Quest.QuestType questType = QuestManager.GetQuestType(QuestName);
        switch (questType)
        {
            case Quest.QuestType.FreeSlaves:
                // Example: starting at 3, three updates reach 0, after which touching the item
                // finishes the quest.
                SoilderToKill--;
            break;
            case Quest.QuestType.Defend:
            break;
            case Quest.QuestType.BringItem:
            break;
            default:
            break;
        }
    }

    public void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Player")
        {
            Quest.QuestType questType = QuestManager.GetQuestType(QuestName);
            switch (questType)
            {
                case Quest.QuestType.FreeSlaves:
                    if (SoilderToKill <= 0)
                    {
                        // Touching the item again repeats the finish and the text.
                        QuestManager.SetQuestStates(QuestName, Quest.QuestState.Finished);
                        TextManager.ShowTextFirstTime(new MyTextFormater(Script_arabic, Script, "Freed Slave", "عبد محرر"), null);
                    }
                break;
                case Quest.QuestType.Defend:
                break;
                case Quest.QuestType.BringItem:
                break;
                default:
                break;
            }
        }
    }
}
