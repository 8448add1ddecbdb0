/*
 * Keeps one persistent object that stores player progress in PlayerPrefs: currency and item
 * counts, per-level scores, the chosen player class and which weapons are owned and equipped.
 * Awake makes the first instance the static gameManager, seeds first-run values and keeps it
 * across scene loads, while any later instance destroys itself. The count and class getters read
 * PlayerPrefs on every call, and their setters write straight through to it. Start then copies the
 * saved owned and equipped flags onto each WeaponManager in weapons. Weapon keys are the object's
 * name plus a suffix, so two weapons with the same name share saved state.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {


    //singleTone
    public static GameManager gameManager;

    [Header("Weapons")]
    public WeaponManager[] weapons;

    [Header("Potions")]
    public Potions healthPotion;


    #region  Saves
    int goldCoins;
    int silverCoins;
    int potions;
    int dates;
    int seeds;

    public int GoldCoins
    {
        get
        {
            // The getter reads PlayerPrefs rather than goldCoins, so the field the setter writes
            // has no effect on what is returned; an absent key reads as 0.
            return PlayerPrefs.GetInt("GoldCoins", 0);
        }
        set
        {
            goldCoins = value;
            PlayerPrefs.SetInt("GoldCoins", goldCoins);
        }
    }
    
    public int SilverCoins
    {
        get
        {
            return PlayerPrefs.GetInt("SilverCoins", 0);
        }
        set
        {
            silverCoins = value;
            PlayerPrefs.SetInt("SilverCoins", silverCoins);
        }
    }

    public int Potions
    {
        get
        {
            // An unsaved Potions value reads as 2, while Dates and Seeds default to 1; first-run
            // setup then saves Dates as 5.
            return PlayerPrefs.GetInt("Potions",2);
        }
        set
        {
            potions = value;
            PlayerPrefs.SetInt("Potions", potions);
        }
    }

    public int Dates
    {
        get
        {
            return PlayerPrefs.GetInt("dates", 1);
        }
        set
        {
            dates = value;
            PlayerPrefs.SetInt("dates", dates);
        }
    }

    public int Seeds
    {
        get
        {
            return PlayerPrefs.GetInt("Seeds", 1);
        }
        set
        {
            seeds = value;
            PlayerPrefs.SetInt("Seeds", seeds);
        }
    }

    int[] levelsScore;

    public int[] LevelsScore
    {
        get
        {
            // The array is created once with 20 entries and refilled from PlayerPrefs on every
            // get, so writes into it are not saved and are overwritten on the next read. An
            // unsaved level reads as -1: after SetLevelScore(3, 120), index 3 is 120 and an
            // unsaved index 4 is -1.
            if(levelsScore == null)
            {
                levelsScore = new int[20];
            }
            for (int i = 0; i < levelsScore.Length; i++)
            {
                levelsScore[i] = PlayerPrefs.GetInt("LevelsScore" + i, -1);
            }
            return levelsScore;
        }
    }

    public void SetLevelScore(int levelnum, int score)
    {
        // There is no range check, so a levelnum of 20 or more is saved but never read back by
        // LevelsScore.
        PlayerPrefs.SetInt("LevelsScore" + levelnum , score);
    }

    PlayerClass currentPlayerClass;

    public PlayerClass CurrentPlayerClass
    {
        get
        {
            // The class is stored as the enum's integer, and a missing key gives the PlayerClass
            // member whose value is 0.
            return (PlayerClass)PlayerPrefs.GetInt("CurrentPlayerClass", 0);
        }
        set
        {
            currentPlayerClass = value;
            PlayerPrefs.SetInt("CurrentPlayerClass", (int)currentPlayerClass);
        }
    }

    WeaponManager currentEquipedWeapon;
    public WeaponManager CurrentEquipedWeapon
    {
        get
        {
            // Returns the first weapon flagged isEquiped and falls back to weapons[0] when none
            // is; an empty array makes that fallback throw.
            foreach (var item in weapons)
            {
                if (item.isEquiped)
                {
                    return item;
                }
            }
            return weapons[0];
        }
    }
    #endregion

    void Awake()
    {
        if (!gameManager)
        {
            gameManager = this;
            // This runs before DontDestroyOnLoad and before any Start, so the flags it saves are
            // already in PlayerPrefs when InitWeapons reads them.
            FirstTimeSettings();
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
	// Use this for initialization
	void Start () {
        InitWeapons();
	}

    void InitWeapons()
    {
        foreach (WeaponManager item in weapons)
        {

            // Any nonzero saved value counts as owned, and a missing key reads as 0, which means
            // not owned.
            if (PlayerPrefs.GetInt(item.name + "owned", 0) == 0)
            {
                item.isOwned = false;
            }
            else
            {
                item.isOwned = true;
            }

            if (PlayerPrefs.GetInt(item.name + "equpied", 0) == 0)
            {
                item.isEquiped = false;
            }
            else
            {
                item.isEquiped = true;
            }

        }
    }
    void FirstTimeSettings()
    {
        // The IsFirstTime flag is set first, so this block runs once per saved profile. The
        // starting weapon is seeded only when there are at least two weapons.
        if (PlayerPrefs.GetInt("IsFirstTime", 0) == 0)
        {
            PlayerPrefs.SetInt("IsFirstTime", 1);
            gameManager.SetLevelScore(0, 0);
            if (weapons.Length > 1)
            {
                EquipWeapon(weapons[0]);
                BuyWeapon(weapons[0]);
            }
            PlayerPrefs.SetInt("Language", 1);
            Dates = 5;
        }
    }


    public void BuyWeapon(WeaponManager weapon)
    {

        // Weapons are matched by reference, so a weapon that is not in the array is neither
        // flagged nor saved.
        foreach (WeaponManager item in weapons)
        {
            if (item == weapon)
            {
                item.isOwned = true;
                PlayerPrefs.SetInt(item.name + "owned", 1);
            }
        }
    }

    public void EquipWeapon(WeaponManager weapon)
    {
        // Equipping is exclusive: every other weapon is unflagged and its key is saved as 0.
        // Passing a weapon that is not in the array leaves none equipped.
        foreach (WeaponManager item in weapons)
        {
            if (item == weapon)
            {
                item.isEquiped = true;
                PlayerPrefs.SetInt(item.name + "equpied", 1);
            }
            else
            {
                item.isEquiped = false;
                PlayerPrefs.SetInt(item.name + "equpied", 0);
            }
        }
    }

}
