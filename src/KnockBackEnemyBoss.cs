/*
 * A boss enemy built on EnemyAI's state machine that chases the player, attacks with a stunning
 * swing, and can be damaged only after spikes have stunned it. When its enabled weapon collider
 * touches a Spikes-tagged trigger and DamageCooldown has expired, it enters an open-ended stun.
 * The next player weapon hit deals damage, ends the stun, restarts the one-second cooldown and
 * sends it back to chasing. HitSpikes and DamageCooldown are the state shared by the two trigger
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class KnockBackEnemyBoss : EnemyAI
{
    protected bool HitSpikes;
    /// <summary>
    /// Counted down every frame in Update and allowed to go negative; both trigger handlers require
    /// it to be at or below zero.
    /// </summary>
    protected float DamageCooldown = 1;

    public void Start ()
    {
        base.Start();
    }
    public void Update ()
    {
        DamageCooldown -= Time.deltaTime;
        base.Update();
    }
    protected override void IdleState()
    {
        if ((EnemyManager.instance.PlayerObject.transform.position - transform.position).magnitude <= maxChaceDistance && seeker.IsDone())
        {
            seeker.StartPath(transform.position, EnemyManager.instance.PlayerObject.transform.position, OnPathComplete);
        }

        // Chasing starts only once path is set and its length is within maxChaceDistance, so
        // straight-line range alone is not enough.
        if (path != null && path.GetTotalLength() <= maxChaceDistance)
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
            targetTransform = EnemyManager.instance.GetFrontTarget(targetTransform);
        }

        if (targetTransform != null)
        {
            // Repaths when pathPlayerPosition is more than three nextWaypointDistance from the
            // player or the target was reached, and only while the seeker has no request in
            // progress.
            if ((pathPlayerPosition - EnemyManager.instance.PlayerObject.transform.position).magnitude > nextWaypointDistance * 3 || TargetReached)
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
            // Distances are measured on the XZ plane. Beyond maxAttackDistance + 0.5 it follows
            // the path; closer in, it heads straight at the player with an unnormalized vector, so
            // SimpleMove's speed equals that distance. With maxAttackDistance 4, between 3.5 and
            // 4.5 it closes in without attacking.
            if ((GetXZVector(EnemyManager.instance.PlayerObject.transform.position) - GetXZVector(transform.position)).magnitude > maxAttackDistance + 0.5F)
            {
                _dir = GetDirection();
            }
            else
            {
                _dir = EnemyManager.instance.PlayerObject.transform.position - transform.position;
            }


            anim.SetBool("Moving", true);
            anim.SetBool("Running", true);
            anim.SetFloat("Input X", _dir.normalized.x);
            anim.SetFloat("Input Z", _dir.normalized.z);
            controller.SimpleMove(_dir);
            RotateTowards(_dir);

        }

        if (targetTransform != null && (GetXZVector(EnemyManager.instance.PlayerObject.transform.position) - GetXZVector(transform.position)).magnitude < maxAttackDistance - 0.5F)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);

            TargetReached = false;
            CurrentState = EnemyState.Attacking;
        }
        else if ((EnemyManager.instance.PlayerObject.transform.position - transform.position).magnitude > maxChaceDistance)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);

            // Giving up hands the target slot from GetFrontTarget back and clears the path, so
            // IdleState has to find a new one.
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;

            CurrentState = EnemyState.Idle;
        }
    }
    protected override void AttackState()
    {
        // Attacking is gated on the distance to targetTransform, but leaving the attack uses the
        // player's distance; ChaceState only switches here with a non-null target.
        if ((targetTransform.position - transform.position).magnitude < maxAttackDistance)
        {
            RotateTowards(EnemyManager.instance.PlayerObject.transform.position - transform.position);

            if (CanAttack == true)
            {
                // The cooldown is randomized: interval 2 and speed 1 give between 1.5 and 3
                // seconds.
                attackCooldown = attackInterval / attackSpeed * Random.Range(0.75F, 1.5F);
                CanAttack = false;
                anim.SetTrigger("Attack1Trigger");
                AttackObject _attackObject = Weapon.GetComponent<AttackObject>();
                // Each swing sets the weapon's AttackObject to 3 damage and a 3-second stun.
                _attackObject.AttackDamage = 3;
                _attackObject.DoesStun = true;
                _attackObject.StunDuration = 3;
                _attackObject.Attacker = gameObject;
            }
        }

        if ((EnemyManager.instance.PlayerObject.transform.position - transform.position).magnitude >= maxAttackDistance)
        {
            CurrentState = EnemyState.Chasing;
        }
    }
    protected override void DeadState()
    {

        // isDead makes the teardown run once, and the switch to Staggered moves the machine out of
        // the dead state.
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

            CurrentState = EnemyState.Staggered;
        }

    }

    void OnTriggerStay(Collider other)
    {
        if (HitSpikes == false)
        {
            // Contact counts only while the weapon collider is enabled and the damage cooldown has
            // expired.
            if (other.gameObject.tag == "Spikes" && Weapon.GetComponent<Collider>().enabled == true && DamageCooldown <= 0)
            {
                HitSpikes = true;

                anim.SetBool("Moving", false);
                anim.SetBool("Running", false);

                EnemyManager.instance.ReturnTarget(targetTransform);
                path = null;
                targetTransform = null;

                CurrentState = EnemyState.Staggered;

                anim.SetBool("IsStunned", true);
                isStunned = true;
                // Cancelling first leaves a single pending ClearStun; with int.MaxValue seconds
                // the timer never ends the stun in practice, so only a damaging hit does.
                CancelInvoke("ClearStun");
                Invoke("ClearStun", int.MaxValue);

                // FlyingText is switched off, moved 10 units above the boss and switched back on,
                // so anything it does on enable restarts for this popup.
                FlyingText.SetActive(false);
                FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
                FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
                FlyingText.GetComponentInChildren<Text>().color = Color.white;
                FlyingText.GetComponentInChildren<Text>().text = "Zz";
                FlyingText.SetActive(true);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isDead == false)
        {
            // Damage lands only during a spikes stun with the cooldown expired; the hit resets
            // HitSpikes, so another spikes contact is needed before the next damaging hit.
            if (other.gameObject.tag == "PlayerWeapon" && HitSpikes == true && DamageCooldown <= 0)
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.15F, 0.15F);
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().PauseFrameCall(0.05F);
                DamageCooldown = 1;

                anim.SetBool("IsStunned", false);
                isStunned = false;
                CurrentState = EnemyState.Chasing;

                AttackObject _attackObject = other.GetComponent<AttackObject>();

                // Damage comes from the hitting weapon's AttackObject; HealthBar is optional.
                HitPoints -= _attackObject.AttackDamage;

                if (HealthBar != null)
                {
                    HealthBar.UpdateHealthBar(TotalHitPoints, HitPoints);
                }

                FlowManager.instance.TriggerQuest(FlowManager.instance.MainQuest);
                anim.SetTrigger("LightHitTrigger");
                HitSpikes = false;

                FlyingText.SetActive(false);
                FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
                FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
                FlyingText.GetComponentInChildren<Text>().color = Color.red;
                FlyingText.GetComponentInChildren<Text>().text = "10";
                FlyingText.SetActive(true);

            }
        }
    }

}
