/*
 * Checks what the game saves in PlayerPrefs and reads back: first-launch defaults, restored
 * values, weapon buy and equip keys, level score progress, the oasis reset and exit, and the
 * skills manager lookup. Game builds and activates a GameManager with one WeaponManager per given
 * name. Level registers a scene factory under "Level_n", loads that scene and returns the
 * LevelManager the factory created. Tests read PlayerPrefs keys directly to show what each call
 * stores.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : SceneTest
{
    static GameManager Game(params string[] weapons)
    {
        GameObject go = Go("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        gm.weapons = Array.ConvertAll(weapons, n => new WeaponManager { name = n });
        go.SetActive(true);
        return gm;
    }

    static LevelManager Level(int n)
    {
        LevelManager lm = null;
        // lm is set only when the scene factory runs during the load, so the short Run is needed
        // before it is returned.
        Engine.Scenes["Level_" + n] = () => { GameObject go = Go("LevelManager"); lm = go.AddComponent<LevelManager>(); go.SetActive(true); };
        Application.LoadLevel("Level_" + n);
        Run(0.04f);
        return lm;
    }

    [Fact]
    public void FirstLaunchSavesDefaultsAndSurvivesSceneLoads()
    {
        GameManager gm = Game("Sword", "Bow"), copy = null;
        Engine.Scenes["Level_1"] = () => copy = Game("Sword", "Bow");
        Engine.Step();
        // A first launch writes IsFirstTime and Language as 1 and starts with 5 dates.
        Assert.Equal((1, 1, 5), (PlayerPrefs.GetInt("IsFirstTime"), PlayerPrefs.GetInt("Language"), gm.Dates));
        // 20 level scores, the first open at 0 and the next locked at -1.
        Assert.Equal(new[] { 0, -1 }, gm.LevelsScore.Take(2));
        Assert.Equal(20, gm.LevelsScore.Length);
        Assert.Equal((2, 1, 0, 0), (gm.Potions, gm.Seeds, gm.GoldCoins, gm.SilverCoins));
        // Only the first weapon is owned and equipped at first.
        Assert.True(gm.weapons[0].isOwned && gm.weapons[0].isEquiped && !gm.weapons[1].isOwned);
        Assert.Same(gm.weapons[0], gm.CurrentEquipedWeapon);
        // Loading a level makes a second GameManager, which does not survive; the first remains
        // and stays the static instance.
        Application.LoadLevel("Level_1");
        Run(0.04f);
        Assert.True(gm && !copy);
        Assert.Same(gm, GameManager.gameManager);
    }

    [Fact]
    public void LaterLaunchesKeepSavesAndOneWeaponIsNotGiven()
    {
        // With a single weapon, that weapon is not owned or equipped at first but is still
        // returned as the current one.
        GameManager lone = Game("Sword");
        Engine.Step();
        Assert.False(lone.weapons[0].isOwned || lone.weapons[0].isEquiped);
        Assert.Same(lone.weapons[0], lone.CurrentEquipedWeapon);
        Engine.Reset();
        // A set IsFirstTime marks this as a later launch, so saved values are loaded instead of
        // defaults.
        PlayerPrefs.SetInt("IsFirstTime", 1);
        PlayerPrefs.SetInt("dates", 2);
        PlayerPrefs.SetInt("GoldCoins", 12);
        GameManager gm = Game("Sword", "Bow");
        Engine.Step();
        // No scores are saved here, so the first level reads -1, and Language is not written.
        Assert.Equal((2, -1, 12), (gm.Dates, gm.LevelsScore[0], gm.GoldCoins));
        Assert.False(PlayerPrefs.GetInt("Language", -1) != -1 || gm.weapons[0].isOwned);
        gm.SilverCoins = 7;
        gm.CurrentPlayerClass = PlayerClass.Tank;
        // Setting the class saves it as an integer, 2 for Tank.
        Assert.Equal((7, 2), (gm.SilverCoins, PlayerPrefs.GetInt("CurrentPlayerClass")));
        Assert.Equal(PlayerClass.Tank, gm.CurrentPlayerClass);
        // With its key deleted, Dates is expected to read 1.
        PlayerPrefs.DeleteKey("dates");
        Assert.Equal(1, gm.Dates);
    }

    [Fact]
    public void BuyAndEquipSaveUnderTheWeaponName()
    {
        GameManager gm = Game("Sword", "Bow", "Spear");
        Engine.Step();
        WeaponManager bow = gm.weapons[1];
        gm.BuyWeapon(bow);
        gm.EquipWeapon(bow);
        Assert.True(bow.isOwned && bow.isEquiped && !gm.weapons[0].isEquiped);
        // Flags are saved as the weapon name plus "owned" or "equpied", and equipping the bow
        // clears the sword's flag to 0.
        Assert.Equal((1, 1, 0), (PlayerPrefs.GetInt("Bowowned"), PlayerPrefs.GetInt("Bowequpied"), PlayerPrefs.GetInt("Swordequpied")));
        Assert.Same(bow, gm.CurrentEquipedWeapon);
    }

    [Fact]
    public void StartRestoresSavedFlagsAndAnUnknownWeaponLeavesTheFirst()
    {
        PlayerPrefs.SetInt("IsFirstTime", 1);
        PlayerPrefs.SetInt("Bowowned", 1);
        PlayerPrefs.SetInt("Bowequpied", 1);
        GameManager gm = Game("Sword", "Bow");
        // These in-memory flags are overwritten from the saved values on start, so the sword ends
        // up neither owned nor equipped.
        gm.weapons[0].isOwned = gm.weapons[0].isEquiped = true;
        Engine.Step();
        Assert.True(gm.weapons[1].isOwned && gm.weapons[1].isEquiped);
        Assert.False(gm.weapons[0].isOwned || gm.weapons[0].isEquiped);
        // Equipping an unknown name unequips the bow and leaves the first weapon as current.
        gm.EquipWeapon(new WeaponManager { name = "Axe" });
        Assert.False(gm.weapons[1].isEquiped);
        Assert.Same(gm.weapons[0], gm.CurrentEquipedWeapon);
    }

    [Fact]
    public void LevelFinishMarksTheLevelDoneAndOpensTheNext()
    {
        GameManager gm = Game("Sword", "Bow");
        Level(3);
        LevelManager.Raise_LevelFinished();
        // Finishing level 3 sets its entry (index 2) to 1 and opens index 3 with 0; the other
        // entries are unchanged.
        Assert.Equal(new[] { 0, -1, 1, 0, -1 }, gm.LevelsScore.Take(5));
    }

    [Fact]
    public void FinishedLevelsStayDoneAndDestroyedManagersStopAnswering()
    {
        GameManager gm = Game("Sword", "Bow");
        // After this call the second entry reads 1, and finishing level 1 must not lower it back
        // to 0.
        gm.SetLevelScore(1, 1);
        Level(1);
        LevelManager.Raise_LevelFinished();
        Assert.Equal(new[] { 1, 1 }, gm.LevelsScore.Take(2));
        // Once its manager is destroyed, raising LevelFinished again leaves the entries after
        // level 4 locked at -1.
        UnityEngine.Object.Destroy(Level(4).gameObject);
        Engine.Step();
        LevelManager.Raise_LevelFinished();
        Assert.Equal(new[] { -1, -1 }, gm.LevelsScore.Skip(3).Take(2));
    }

    [Fact]
    public void OasisResetClearsSavesAndShowsEveryPlotEmpty()
    {
        GameObject root = Go("Oasis");
        Oasis_MainManager oasis = root.AddComponent<Oasis_MainManager>();
        GameObject plots = Go("Plots", root);
        // The private plantingPosisions field is pointed at the parent of the two plots.
        Engine.Set(oasis, "plantingPosisions", plots.transform);
        Text[] status = new Text[2];
        for (int i = 0; i < status.Length; i++)
        {
            GameObject plot = Go("Plot" + i, plots);
            status[i] = plot.AddComponent<Text>();
            status[i].text = "Claim";
            plot.AddComponent<Oasis_PlantCtrl>().statusText = status[i];
        }
        Oasis_RewardsManager rewards = root.AddComponent<Oasis_RewardsManager>();
        rewards.datesText = Go("Dates", root).AddComponent<Text>();
        rewards.seedsText = Go("Seeds", root).AddComponent<Text>();
        root.SetActive(true);
        PlayerPrefs.SetInt("GoldCoins", 9);
        PlayerPrefs.SetInt(Oasis_Consts.OasisKey_nDates, 7);
        PlayerPrefs.SetString(Oasis_Consts.OasisKey_PlantingStatus + "Plot1", Oasis_Consts.Oasis_Status_Collecting);
        // Every plot shows PlantHere and both reward texts show 0, while GoldCoins keeps its value
        // of 9.
        oasis.resetPlants();
        Assert.All(status, s => Assert.Equal(Oasis_Consts.PlantHere, s.text));
        Assert.Equal("0 0", rewards.datesText.text + " " + rewards.seedsText.text);
        Assert.Equal(9, PlayerPrefs.GetInt("GoldCoins", -1));
    }

    [Fact]
    public void OasisQuitsOrGoesBackToTheMainMenu()
    {
        GameObject root = Go("Oasis");
        Oasis_MainManager oasis = root.AddComponent<Oasis_MainManager>();
        root.SetActive(true);
        Engine.Scenes["Test_MainMenu"] = () => { };
        // After Exit, a second of stepping leaves Time.time at 0.
        oasis.Exit();
        Run(1);
        Assert.Equal(0, Time.time);
        // Going back loads Test_MainMenu, and the oasis root does not survive the load.
        oasis.BackToMainMenu();
        Engine.Step();
        Assert.Equal("Test_MainMenu", Application.loadedLevelName);
        Assert.False(root);
    }

    [Fact]
    public void StartSkillsFindsThePlayersManager()
    {
        Hero h = Player();
        GameObject go = Go("Skills");
        SkillsManager skills = go.AddComponent<SkillsManager>();
        go.SetActive(true);
        skills.StartSkills();
        // StartSkills stores the player's PlayerManager in the private field playermanager, read
        // here through reflection.
        Assert.Same(h.pm, typeof(SkillsManager).GetField("playermanager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(skills));
    }
}
