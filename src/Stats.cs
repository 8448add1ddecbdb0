/*
 * Unity data object holding four public integer stats, all zero until set.
 */
using UnityEngine;

public class Stats : ScriptableObject
{
    public int attackDamage;
    public int health;
    public int Defense;
    public int speed;
}
