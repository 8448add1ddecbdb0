/*
 * When the player enters this trigger, turns off player input and shows the dialogue for the
 * quest's current state. Input comes back in the dialogue callback, which also moves an unassigned
 * quest to Assigned. Quest state is read and written through QuestManager by quest name.
 */
using UnityEngine;

public class QuestGiver : MonoBehaviour {

    public string QuestGiverName;
    public string QuestGiverName_Arabic;

    [Header("Quest")]
    public string QuestName;
    /// <summary>
    /// Kept from the moment of entry, so the callback acts on the state whose dialogue was shown.
    /// </summary>
    Quest.QuestState currQuestState;

    [Header("Quest Script")]
    public string QuestUnassignedScript;
    public string QuestAssignedScript;
    public string QuestFinishedScript;
    public string QuestUnassignedScript_Arabic;
    public string QuestAssignedScript_Arabic;
    public string QuestFinishedScript_Arabic;

    InputManager _inputManager;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Assumes the Player-tagged collider carries an InputManager.
            _inputManager = other.GetComponent<InputManager>();
            _inputManager.enabled = false;

            InputManager.Raise_EndMoving();

            // A quest name missing from QuestManager reads as Unassigned.
            currQuestState = QuestManager.GetQuestStates(QuestName);
            switch (currQuestState)
            {
                case Quest.QuestState.Unassigned:
                    TextManager.ShowTextFirstTime(new MyTextFormater(QuestUnassignedScript_Arabic, QuestUnassignedScript, QuestGiverName, QuestGiverName_Arabic), ChangeCurrQuestStates);
                    break;
                case Quest.QuestState.Assigned:
                    TextManager.ShowTextFirstTime(new MyTextFormater(QuestAssignedScript_Arabic, QuestAssignedScript, QuestGiverName, QuestGiverName_Arabic), ChangeCurrQuestStates);
                    break;
                case Quest.QuestState.Finished:
                    TextManager.ShowTextFirstTime(new MyTextFormater(QuestFinishedScript_Arabic, QuestFinishedScript, QuestGiverName, QuestGiverName_Arabic), ChangeCurrQuestStates);
                    break;
                default:
                    break;

            }
            
        }
    }

    /// <summary>
    /// Relies on _inputManager from the last trigger entry; called before any entry, it throws.
    /// </summary>
    public void ChangeCurrQuestStates()
    {
        _inputManager.enabled = true;

        // Assigned and Finished quests keep their state here; QuestItem sets Finished.
        if (currQuestState == Quest.QuestState.Unassigned)
        {
            QuestManager.SetQuestStates(QuestName, Quest.QuestState.Assigned);
        }
    }

}
