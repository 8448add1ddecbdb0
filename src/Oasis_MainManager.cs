/*
 * Menu actions for the Oasis scene: quit, return to the main menu, and reset all plants. Reset
 * deletes the saved date and seed counts and refreshes each planting position and the rewards UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class Oasis_MainManager : MonoBehaviour
{
	#region reset
	[SerializeField] Transform plantingPosisions;

    public void Exit()
    {
        Application.Quit();
    }

    public void BackToMainMenu()
    {
        Application.LoadLevel("Test_MainMenu");
    }

    public void resetPlants()
    {
        PlayerPrefs.DeleteKey(Oasis_Consts.OasisKey_nDates);
        PlayerPrefs.DeleteKey(Oasis_Consts.OasisKey_nSeeds);
        // Every child of plantingPosisions needs an Oasis_PlantCtrl, or GetComponent returns null
        // and the call throws.
        for (int i = 0; i < plantingPosisions.childCount; i++)
        {
            plantingPosisions.GetChild(i).GetComponent<Oasis_PlantCtrl>().resetPlantInfo();
            plantingPosisions.GetChild(i).GetComponent<Oasis_PlantCtrl>().updateValues();
            plantingPosisions.GetChild(i).GetComponent<Oasis_PlantCtrl>().updateStatus();
        }
        // The rewards UI refreshes only after every plant has been reset.
        Oasis_RewardsManager.instance.updateUI();
    }

    public static void printMessage(string message)
    {
        print(message);
    }

}
#endregion reset
