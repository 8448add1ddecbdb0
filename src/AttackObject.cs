/*
 * Holds one attack's damage, knockback, stun and attacker settings; EnemyAI.KnockBack reads the
 * distance and the attacker.
 */
using UnityEngine;

public class AttackObject : MonoBehaviour
{
    public float AttackDamage;
    public bool DoesKnockBack;
    public float KnockBackDistance;
    public bool DoesStun;
    public float StunDuration;
    public GameObject Attacker;
}
