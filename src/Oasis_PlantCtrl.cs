/*
 * For the plot named by this GameObject, reads a planting status and an end date from PlayerPrefs
 * and sets the status label from them. updateValues must run before updateStatus, because
 * updateStatus works only from the cached strings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Oasis_PlantCtrl : MonoBehaviour
{
    public Text statusText;

    private string plantingStatus, endDate;

    public void resetPlantInfo()
    {
        string plot = gameObject.name;
        PlayerPrefs.SetString(Oasis_Consts.OasisKey_PlantingStatus + plot, "");
        PlayerPrefs.SetString(Oasis_Consts.OasisKey_EndDate + plot, "");
    }

    public void updateValues()
    {
        string plot = gameObject.name;
        plantingStatus = PlayerPrefs.GetString(Oasis_Consts.OasisKey_PlantingStatus + plot, "");
        endDate = PlayerPrefs.GetString(Oasis_Consts.OasisKey_EndDate + plot, "");
    }

    public void updateStatus()
    {
        if (plantingStatus == Oasis_Consts.Oasis_Status_Planting)
            statusText.text = HasEnded() ? Oasis_Consts.Ready : Oasis_Consts.Plant;
        else if (plantingStatus == Oasis_Consts.Oasis_Status_Collecting)
            statusText.text = Oasis_Consts.Claim;
        else
            statusText.text = Oasis_Consts.PlantHere;
    }

    bool HasEnded()
    {
        DateTime end;
        // An end date that does not parse counts as not ended; the comparison uses local time.
        return DateTime.TryParse(endDate, out end) && DateTime.Now >= end;
    }
}
