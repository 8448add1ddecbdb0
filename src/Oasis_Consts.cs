/*
 * Constants for the Oasis planting feature: UI strings, stored status codes, a resource folder
 * path, PlayerPrefs key names and numeric settings.
 */
using UnityEngine;

public class Oasis_Consts : MonoBehaviour
{
   
    #region Checks

    public const string _00 = "00";
    public const string Ready = "Ready";
    public const string Claim = "Claim";
    public const string Plant = "Plant";
    public const string PlantHere = "Plant Here";
    public const string Seeds = "Seeds";
    public const string getReward = "Get Reward";
    public const string Oasis_Status_Planting = "P";
    public const string Oasis_Status_Collecting = "C";
    public const string Oasis_UIFolderPath = "UI/Oasis/Places/";
    #endregion Checks

    #region Keys
    /// <summary>
    /// These strings are PlayerPrefs keys, so changing one makes values saved under the old key
    /// unreachable.
    /// </summary>
    public const string OasisKey_EndDate = "Oasis_EndDate";
    public const string OasisKey_StartDate = "Oasis_StartDate";
    public const string OasisKey_datesCollected = "Oasis_datesCollected";
    public const string OasisKey_maxDates = "Oasis_maxDates";
    public const string OasisKey_timesPlanted = "Oasis_timesPlanted";
    public const string OasisKey_PlantingStatus = "Oasis_PlantingStatus";
    public const string OasisKey_RewardsTaken = "key_RewardsTaken";
    public const string OasisKey_nDates = "key_nDates";
    public const string OasisKey_nSeeds = "key_nSeeds";
    #endregion Keys

    #region bytes
    public const byte _2 = 2;
    public const byte _60 = 60;

    /// <summary>
    /// Declared as byte, so each value must stay within 0 to 255.
    /// </summary>
    public const byte OasisPlantingStartedSeeds = 1;
    public const byte OasisPlantingNeededSeedsMultiplyer = 2;
    public const byte OasisPlantingStartedDates = 5;
    public const byte OasisCollectingStartedHrs = 3;
    public const byte OasisRewardStartDates = 5;
    #endregion bytes

    #region Shorts
    /// <summary>
    /// An int, though it sits in the Shorts region.
    /// </summary>
    public const int _3600 = 3600;
    #endregion Shorts


    #region Bools
    public const bool True = true;
    public const bool False = false;
    #endregion Bools
}
