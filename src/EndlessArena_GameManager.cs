/*
 * Provides shared animation and text keys, plus a scene-wide singleton that exposes the player's
 * current health and the maximum cached at Awake.
 */
using UnityEngine;

public class ArenaConsts
{
    public const string langkey_wave = "Wave";
    public const string anim_enter = "Enter";
    public const string anim_exit = "Exit";
}

public class EndlessArena_GameManager : MonoBehaviour {
	private static EndlessArena_GameManager myInstance;

    [Header("Player")]
    [SerializeField]
    private PlayerManager player;
    private float maxHealth;

    public static EndlessArena_GameManager Instance {
		get{ return myInstance; }
	}


    public float PlayerHealth
	{
		get{ return player.CurrHealth; }
		// Assigning adds instead of replacing: with 40 of 100 health, assigning 50 gives 90,
		// assigning 80 clamps to 100, and a negative value subtracts down to 0.
		set{ player.CurrHealth = Mathf.Clamp(player.CurrHealth + value, 0, player.Health); }
	}

    public float MaxPlayerHealth
    {
        get { return maxHealth; }
    }

    void Awake()
    {
        myInstance = this;
        maxHealth = player.Health;
    }
}
