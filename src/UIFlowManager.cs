/*
 * Singleton, set in Awake, that writes the main quest text into a UI Text; FlowManager calls it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlowManager : MonoBehaviour
{
    public static UIFlowManager instance;
    public Text MainQuestText;

    void Awake() { instance = this; }

    public void UpdateMainQuest(string text)
    {
        MainQuestText.text = text;
    }
}
