/*
 * Singleton that shows the saved counts of dates and seeds from PlayerPrefs, with 0 when a count
 * is unsaved.
 */
using UnityEngine;
using UnityEngine.UI;

public class Oasis_RewardsManager : MonoBehaviour
{
    public static Oasis_RewardsManager instance;
    public Text datesText, seedsText;

    void Awake() { instance = this; }

    public void updateUI()
    {
        datesText.text = PlayerPrefs.GetInt(Oasis_Consts.OasisKey_nDates, 0).ToString();
        seedsText.text = PlayerPrefs.GetInt(Oasis_Consts.OasisKey_nSeeds, 0).ToString();
    }
}
