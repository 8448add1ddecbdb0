/*
 * An enemy built on EnemyAI's state machine that goes after the objective object instead of the
 * player: it paths to it, attacks it for 1 damage, and reacts to player weapon hits with damage,
 * an optional stun and an optional knockback. It takes an objective target slot from EnemyManager
 * while chasing and returns it when it gives up or dies.
 */
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class ObjectiveChargerEnemyAI : EnemyAI
{
    public void Start()
    {
        base.Start();
    }
    public void Update()
    {
        base.Update();
    }
    protected override void IdleState()
    {
        if ((EnemyManager.instance.ObjectiveObject.transform.position - transform.position).magnitude <= maxChaceDistance && seeker.IsDone())
        {
            seeker.StartPath(transform.position, EnemyManager.instance.ObjectiveObject.transform.position, OnPathComplete);
        }

        // A path within chase range starts the chase; with no path yet, a player within 6 units
        // also starts it, though ChaceState moves only once a path exists.
        if (path != null)
        {
            if (path.GetTotalLength() <= maxChaceDistance)
            {
                currentWaypoint = 0;
                TargetReached = false;
                CurrentState = EnemyState.Chasing;
            }
        }
        //Charge toward Player in case the heuristic of theta* is killing you
        else if ((EnemyManager.instance.PlayerObject.transform.position - transform.position).magnitude <= 6f)
        {
            currentWaypoint = 0;
            TargetReached = false;
            CurrentState = EnemyState.Chasing;
        }
    }
    protected override void ChaceState()
    {
        if (targetTransform == null)
        {
            targetTransform = EnemyManager.instance.GetObjectiveTarget(targetTransform);
        }

        if (targetTransform != null)
        {
            // Repaths when pathPlayerPosition is more than three nextWaypointDistance from the
            // objective or the target was reached, and only while the seeker is idle.
            if ((pathPlayerPosition - EnemyManager.instance.ObjectiveObject.transform.position).magnitude > nextWaypointDistance * 3 || TargetReached)
            {
                if (seeker.IsDone())
                {
                    seeker.StartPath(transform.position, targetTransform.position, OnPathComplete);
                }
            }
        }

        if (path != null && targetTransform != null)
        {
            Vector3 _dir;
            // On the XZ plane, it follows the path beyond maxAttackDistance + 0.5 and heads
            // straight at the objective inside it; it attacks below maxAttackDistance - 0.5.
            if ((GetXZVector(EnemyManager.instance.ObjectiveObject.transform.position) - GetXZVector(transform.position)).magnitude > maxAttackDistance + 0.5F)
            {
                _dir = GetDirection();
            }
            else
            {
                _dir = EnemyManager.instance.ObjectiveObject.transform.position - transform.position;
            }


            anim.SetBool("Moving", true);
            anim.SetBool("Running", true);
            anim.SetFloat("Input X", _dir.normalized.x);
            anim.SetFloat("Input Z", _dir.normalized.z);
            controller.SimpleMove(_dir);
            RotateTowards(_dir);
        }

        if (targetTransform != null && (GetXZVector(EnemyManager.instance.ObjectiveObject.transform.position) - GetXZVector(transform.position)).magnitude < maxAttackDistance - 0.5F)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);

            TargetReached = false;
            CurrentState = EnemyState.Attacking;
        }
        else if ((EnemyManager.instance.ObjectiveObject.transform.position - transform.position).magnitude > maxChaceDistance)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);

            // Giving up returns the objective slot and clears the path, so IdleState starts over.
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;

            CurrentState = EnemyState.Idle;
        }
    }
    protected override void AttackState()
    {
        if ((targetTransform.position - transform.position).magnitude < maxAttackDistance)
        {
            RotateTowards(EnemyManager.instance.ObjectiveObject.transform.position - transform.position);

            if (CanAttack == true)
            {
                // Randomized cooldown: interval 2 and speed 1 give 1.5 to 3 seconds.
                attackCooldown = attackInterval / attackSpeed * Random.Range(0.75F, 1.5F);
                CanAttack = false;
                anim.SetTrigger("Attack1Trigger");
                AttackObject _attackObject = Weapon.GetComponent<AttackObject>();
                _attackObject.AttackDamage = 1;
                _attackObject.Attacker = gameObject;
            }
        }

        if ((EnemyManager.instance.ObjectiveObject.transform.position - transform.position).magnitude >= maxAttackDistance)
        {
            CurrentState = EnemyState.Chasing;
        }
    }
    protected override void DeadState()
    {

        // isDead makes this teardown run once; the state is left unchanged here.
        if (isDead == false)
        {
            GetComponent<Collider>().enabled = false;
           
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);

            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;
           
            anim.SetTrigger("DeathTrigger");
            isDead = true;
            RaiseOnEnemyDead();
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (isDead == false)
        {
            if (other.gameObject.tag == "PlayerWeapon")
            {
                AttackObject _attackObject = other.GetComponent<AttackObject>();

                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.15F, 0.15F);
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().PauseFrameCall(0.05F);
                // Turning off the hitting collider keeps the same contact from registering again.
                other.enabled = false;

                // A stunning hit on an enemy that is already stunned neither restarts nor extends
                // the stun; ClearStun runs after the weapon's StunDuration.
                if (_attackObject.DoesStun == true && isStunned == false)
                {
                    anim.SetBool("Moving", false);
                    anim.SetBool("Running", false);

                    EnemyManager.instance.ReturnTarget(targetTransform);
                    path = null;
                    targetTransform = null;

                    CurrentState = EnemyState.Staggered;

                    anim.SetBool("IsStunned", true);
                    isStunned = true;
                    Invoke("ClearStun", _attackObject.StunDuration);
                    anim.SetTrigger("LightHitTrigger");
                }

                if (_attackObject.DoesKnockBack == true && isKnockedBack == false)
                {
                    isKnockedBack = true;                   
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.1F, 0.3F);

                    // Any running knockback is stopped before a new one starts; KnockBack gets the
                    // state from before this branch's Staggered assignment, which is already
                    // Staggered if the stun branch ran.
                    StopAllCoroutines();
                    StartCoroutine(KnockBack(CurrentState, _attackObject));

                    CurrentState = EnemyState.Staggered;
                    anim.SetTrigger("LightHitTrigger");

                }

                // Damage applies on every player weapon hit, whether or not it stunned or knocked
                // back.
                HitPoints -= _attackObject.AttackDamage;

                if (HealthBar != null)
                {
                    HealthBar.UpdateHealthBar(TotalHitPoints, HitPoints);
                }
            }
        }
    }
}
