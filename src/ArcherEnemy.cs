/*
 * Drives a ranged enemy through idle, chase, attack, death and stagger on top of EnemyAI. Idle
 * paths toward the player and switches to chasing once a path within maxChaceDistance exists.
 * Chasing takes a ranged target from EnemyManager, follows the path until within maxAttackDistance
 * and then attacks, or hands the target back and idles if the player gets too far. Attacks fire an
 * arrow 0.2 s after the animation trigger, and a player weapon hit cancels that pending arrow,
 * drops the target, staggers the enemy and subtracts damage.
 */
using UnityEngine;

public class ArcherEnemy : EnemyAI
{
    public GameObject ArrowPrefab;
    /// <summary>
    /// Counts shots so that every third one gets a longer cooldown; it wraps back to 0 at 3.
    /// </summary>
    private int arrowCounter = 0;

    //Function Declarations
    public void Start()
    {
        base.Start();
    }

    public void Update()
    {
        base.Update();
    }

    #region Enemy States
    //----------------ENEMY STATES--------------
    protected override void IdleState()
    {
        // Paths are only requested when the seeker is idle, so an unfinished path request is never
        // replaced.
        if(Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) <= maxChaceDistance)
            if (seeker.IsDone())
                seeker.StartPath(transform.position, EnemyManager.instance.PlayerObject.transform.position, OnPathComplete);
        //if there is a path, and path is within chase distance, aggro the player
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
            targetTransform = EnemyManager.instance.GetRangedTarget(targetTransform);
        }
        //if last player position is different from player position
        if (targetTransform != null)
        {
            // Re-paths when the player has moved more than three waypoint distances from where the
            // last path was aimed, e.g. with nextWaypointDistance 2 that is over 6 units, or once
            // the path end was reached.
            if (Vector3.Distance(pathPlayerPosition, EnemyManager.instance.PlayerObject.transform.position) > nextWaypointDistance * 3 || TargetReached)
                if (seeker.IsDone())
                    seeker.StartPath(transform.position, EnemyManager.instance.PlayerObject.transform.position, OnPathComplete);
        }

        if (path != null && targetTransform != null)
        {
            //Move the character
            Vector3 movement;
            //if close, don't stay too close
            if (Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) > maxAttackDistance)
                movement = GetDirection();
            else
                movement = EnemyManager.instance.PlayerObject.transform.position - transform.position;

            anim.SetBool("Moving", true);
            anim.SetBool("Running", true);
            anim.SetFloat("Input X", movement.normalized.x);
            anim.SetFloat("Input Z", movement.normalized.z);
            controller.SimpleMove(movement);

            RotateTowards(movement);
        }


        if (targetTransform != null && Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) <= maxAttackDistance)        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            TargetReached = false;
            CurrentState = EnemyState.Attacking;
        }
        else if (Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) > maxChaceDistance)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            // The target taken from EnemyManager is handed back whenever the enemy stops chasing
            // it: here, on death and when hit.
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;
            CurrentState = EnemyState.Idle;
        }
    }

    protected override void AttackState()
    {
        // Attack range has slack: chasing switches to attacking at maxAttackDistance, but
        // attacking continues until 1.5 times that, e.g. 10 and 15 units.
        if (Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) < maxAttackDistance * 1.5f)
        {
            RotateTowards(EnemyManager.instance.PlayerObject.transform.position - transform.position);
            if (CanAttack)
            {
                // With attackInterval 2 and attackSpeed 1 the cooldown is 2; the third shot adds 1
                // for 3, then the counter restarts.
                attackCooldown = attackInterval / attackSpeed;
                ++arrowCounter; //for formating
                if (arrowCounter >= 3) { arrowCounter = 0; attackCooldown++; } //for formating
                CanAttack = false;
                anim.SetLayerWeight(1, 1f);
                anim.SetTrigger("RangeAttack1Trigger");
                //Attack Logic Here
                Invoke("ShootArrow", 0.2f);
            }
        }
        if (Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) >= maxAttackDistance * 1.5f)
        {
            CurrentState = EnemyState.Chasing;
        }
    }

    protected override void DeadState()
    {
        // isDead makes this body run once even though the state keeps being entered; disabling the
        // collider also stops further weapon triggers.
        if (!isDead)
        {
            GetComponent<Collider>().enabled = false;
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;
            anim.SetTrigger("DeathTrigger");
            isDead = true;//triggerr event
            RaiseOnEnemyDead();
        }
    }
    #endregion

    //-------------------------------OTHERS-------------------------------

    private void OnTriggerEnter(Collider other)
    {
        if (!isDead && other.gameObject.tag == "PlayerWeapon")
        {
            AttackObject attackObj = other.GetComponent<AttackObject>();
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.15f, 0.15f);//shake camera
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().PauseFrameCall(0.05f);//Camera pause shake
            // Turning off the weapon's collider keeps one swing from hitting several times.
            other.enabled = false;//disable the trigger of the weapon until the next attack
            CancelInvoke("ShootArrow");
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;
            CurrentState = EnemyState.Staggered;
            anim.SetBool("IsStunned", true);
            isStunned = true;
            // The stun is cleared 0.5 s after the weapon's StunDuration ends.
            Invoke("ClearStun", attackObj.StunDuration + 0.5f);
            anim.SetTrigger("LightHitTrigger");
            if (attackObj.DoesKnockBack && !isKnockedBack)
            {
                isKnockedBack = true;
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.1f, 0.3f);//shake camera
                // This also ends any other coroutine running on this component; KnockBack gets
                // CurrentState, which at this point is already Staggered.
                StopAllCoroutines();//stop all the coroutine (only 1 allowed, in this if loops)
                StartCoroutine(KnockBack(CurrentState, attackObj));
                CurrentState = EnemyState.Staggered;
                anim.SetTrigger("LightHitTrigger");
            }
            // The text is hidden, moved 10 units above the enemy and shown again with the damage
            // number.
            FlyingText.SetActive(false);
            FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
            FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
            FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.red;
            FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().text = "" + attackObj.AttackDamage;//inflict damage
            FlyingText.SetActive(true);
            //healthbar
            HitPoints -= attackObj.AttackDamage;
            if (HealthBar != null)
                HealthBar.UpdateHealthBar(TotalHitPoints, HitPoints);
        }
    }

    private void ShootArrow()
    {
        // Spawns at the weapon position with no rotation and records this enemy as the shooter.
        GameObject arrow = Instantiate(ArrowPrefab, Weapon.transform.position, Quaternion.identity);
        arrow.GetComponent<ProjectileObjectMoition>().Shooter = gameObject;
        GetComponent<SFXsCtrl>().playSound(SFXsClip.attackArrow);
    }
}
