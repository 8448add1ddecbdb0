/*
 * Base behaviour for enemies. Each Update counts the attack cooldown down, forces the Dead state
 * once HitPoints reach 0, and then runs the virtual method for the current state, which subclasses
 * override. A Seeker path arrives through OnPathComplete, and GetDirection walks its waypoints on
 * the ground plane to give a velocity. The KnockBack coroutine, ClearStun and RaiseOnEnemyDead are
 * helpers for subclasses; they share CurrentState and the isDead, isStunned and isKnockedBack
 * flags. OnPathComplete needs EnemyManager.instance to exist.
 */
using UnityEngine;
using System;
using System.Collections;
using Pathfinding;

public enum EnemyCode { charger, stabber, archer, MediumCharger, bigGuy, MediumStabber, BigCharger, MediumArcher, MediumBigGuy }

public enum EnemyState { Idle, Chasing, Attacking, Fleeing, Staggered, Dead }

public class EnemyAI : MonoBehaviour
{
    /// <summary>
    /// Static, so one subscription hears every enemy's death; the handler receives the dying
    /// GameObject.
    /// </summary>
    public static event Action<GameObject> OnEnemyDead;

    public float maxChaceDistance = 20;
    public float maxAttackDistance = 2;
    public float nextWaypointDistance = 1;
    public float moveSpeed = 4;
    public float rotationSpeed = 10;
    public float attackInterval = 2;
    public float attackSpeed = 1;
    public float HitPoints = 10;
    public GameObject Weapon;
    public HealthRingUI HealthBar;
    public GameObject FlyingText;

    protected Seeker seeker;
    protected Path path;
    protected int currentWaypoint;
    protected EnemyState CurrentState;
    protected Transform targetTransform;
    protected Vector3 pathPlayerPosition;
    protected Animator anim;
    protected CharacterController controller;
    protected float attackCooldown, TotalHitPoints;
    protected bool TargetReached, CanAttack, isDead, isStunned, isKnockedBack;

    /// <summary>
    /// Engine finds the first Start walking up from the concrete class, so a subclass that declares
    /// its own Start replaces this one unless it calls base.Start. HitPoints must be set before
    /// Start runs, because it is copied into TotalHitPoints here.
    /// </summary>
    protected void Start()
    {
        seeker = GetComponent<Seeker>();
        controller = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        TotalHitPoints = HitPoints;
        CurrentState = EnemyState.Idle;
        CanAttack = true;
    }

    protected void Update()
    {
        // The cooldown keeps going below zero; this class only ever sets CanAttack to true, so
        // clearing it and reloading attackCooldown is up to the subclass.
        attackCooldown -= Time.deltaTime;
        if (attackCooldown <= 0)
            CanAttack = true;
        if (HitPoints <= 0 && !isDead)
            CurrentState = EnemyState.Dead;
        // Staggered has no case, so an enemy in that state does nothing here until other code
        // changes CurrentState.
        switch (CurrentState)
        {
            case EnemyState.Idle: IdleState(); break;
            case EnemyState.Chasing: ChaceState(); break;
            case EnemyState.Attacking: AttackState(); break;
            case EnemyState.Fleeing: FleeState(); break;
            case EnemyState.Dead: DeadState(); break;
        }
    }

    protected virtual void IdleState() { }
    protected virtual void ChaceState() { }
    protected virtual void AttackState() { }
    protected virtual void FleeState() { }
    protected virtual void DeadState() { }

    /// <summary>
    /// Stores the player's position at the moment the path arrives, so later code can tell how far
    /// the player has moved since the path was planned.
    /// </summary>
    protected void OnPathComplete(Path p)
    {
        path = p;
        currentWaypoint = 0;
        TargetReached = false;
        pathPlayerPosition = EnemyManager.instance.PlayerObject.transform.position;
    }

    protected Vector3 GetDirection()
    {
        if (path == null)
            return Vector3.zero;
        // Skips every waypoint already within nextWaypointDistance on the ground plane; with the
        // default of 1, a waypoint 0.6 units away is passed over in the same call.
        while (currentWaypoint < path.vectorPath.Count && GetXZVector(path.vectorPath[currentWaypoint] - transform.position).magnitude < nextWaypointDistance)
            currentWaypoint++;
        if (currentWaypoint >= path.vectorPath.Count)
        {
            TargetReached = true;
            return Vector3.zero;
        }
        // Returns a velocity of length moveSpeed, not a per-frame step, and ignores height
        // differences.
        return GetXZVector(path.vectorPath[currentWaypoint] - transform.position).normalized * moveSpeed;
    }

    protected Vector3 GetXZVector(Vector3 v) { return new Vector3(v.x, 0, v.z); }

    protected void RotateTowards(Vector3 dir)
    {
        dir = GetXZVector(dir);
        if (dir == Vector3.zero)
            return;
        // With rotationSpeed 10 and a 0.02 s frame, t is 0.2, so each frame closes a fifth of the
        // remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Pushes the enemy KnockBackDistance units along the ground, away from the attacker, over 0.2
    /// s. At 0.02 s frames each step is a tenth of push, and Min trims the last step so the total
    /// never exceeds push. The caller sets isKnockedBack; afterwards the given state is restored
    /// unless the enemy has died.
    /// </summary>
    protected IEnumerator KnockBack(EnemyState state, AttackObject attack)
    {
        const float duration = 0.2f;
        // With no attacker, the push goes straight backwards from the enemy's facing.
        Vector3 away = attack.Attacker != null ? transform.position - attack.Attacker.transform.position : -transform.forward;
        Vector3 push = GetXZVector(away).normalized * attack.KnockBackDistance;
        for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
        {
            yield return null;
            controller.Move(push * (Mathf.Min(Time.deltaTime, duration - elapsed) / duration));
        }
        isKnockedBack = false;
        if (!isDead)
            CurrentState = state;
    }

    protected void ClearStun()
    {
        anim.SetBool("IsStunned", false);
        isStunned = false;
        // A dead enemy keeps the Dead state even when its stun ends.
        if (!isDead)
            CurrentState = EnemyState.Idle;
    }

    protected void RaiseOnEnemyDead()
    {
        if (OnEnemyDead != null)
            OnEnemyDead(gameObject);
        QuestTrigger questTrigger = GetComponent<QuestTrigger>();
        if (questTrigger != null)
            questTrigger.UpdateQuestItemStates();
        // The object stays for 3 seconds after the event and the quest update fire.
        Destroy(gameObject, 3f);
    }
}
