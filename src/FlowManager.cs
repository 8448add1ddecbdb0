/*
 * Advances a quest's step counter and shows the new step's text through UIFlowManager.instance,
 * which must exist when a text is shown.
 */
using UnityEngine;

[System.Serializable]
public class FlowQuest
{
    public int CurrentStep;
    public string[] StepTexts;
}

public class FlowManager : MonoBehaviour
{
    public static FlowManager instance;
    public FlowQuest MainQuest = new FlowQuest();

    void Awake() { instance = this; }

    public void TriggerQuest(FlowQuest quest)
    {
        // The counter rises even past the last text: with 3 texts, step 2 becomes 3 and nothing is
        // shown.
        quest.CurrentStep++;
        if (quest.StepTexts != null && quest.CurrentStep < quest.StepTexts.Length)
            UIFlowManager.instance.UpdateMainQuest(quest.StepTexts[quest.CurrentStep]);
    }
}
