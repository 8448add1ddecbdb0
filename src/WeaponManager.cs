/*
 * ScriptableObject data asset holding a cost, owned and equipped flags, a player class, a sprite
 * and four integer stat increases.
 */
using UnityEngine;

public class WeaponManager : ScriptableObject {

    [Header("General")]
    public int cost;
    public bool isOwned;
    public bool isEquiped;
    public PlayerClass weaponClass;
    public Sprite img;

    [Header("Stats")]
    public int IncreaseAttackBy;
    public int IncreaseDefenseBy;
    public int IncreaseHealthBy;
    public int IncreaseSpeedBy;
}
