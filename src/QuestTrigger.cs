/*
 * Forwards an update for its quest name to QuestManager, which updates each matching quest's item.
 */
using UnityEngine;

public class QuestTrigger : MonoBehaviour {

    public string QuestName;

    public void UpdateQuestItemStates()
    {
        QuestManager.UpdateQuestItemStates(QuestName);
    }
}
