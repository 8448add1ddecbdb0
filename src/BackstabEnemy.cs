/*
 * Drives a melee enemy that closes in on a "back" target from EnemyManager, attacks at short range
 * and blocks after being hit. Idle and chase follow the same pattern as other EnemyAI subclasses,
 * but the path is aimed at the held target instead of the player, and attacks start only once the
 * enemy is closer than maxAttackDistance minus 1. A normal hit puts it into the Fleeing state,
 * where it blocks for BlockInterval seconds; while blocking, hits that do not stun deal no damage.
 * Stunning hits cancel the block and stagger it; any hit that lands reduces HitPoints and updates
 * the health bar.
 */
using UnityEngine;

public class BackstabEnemy : EnemyAI
{
    /// <summary>
    /// True from the first hit that lands until the block timer runs out or a stun cancels it; hits
    /// arriving meanwhile without stun are blocked.
    /// </summary>
    private bool IsBlocking;
    /// <summary>
    /// Block length in seconds; BlockCounter is reset to it each time a block starts.
    /// </summary>
    private float BlockInterval = 3;
    private float BlockCounter = 3;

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
        if (Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) <= maxChaceDistance)
            if (seeker.IsDone())
                seeker.StartPath(transform.position, EnemyManager.instance.PlayerObject.transform.position, OnPathComplete);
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
            // GetBackTarget supplies the point this enemy paths to; it is returned through
            // ReturnTarget when the chase, the enemy or a hit ends it.
            targetTransform = EnemyManager.instance.GetBackTarget(targetTransform);
        }
        if (targetTransform != null)
        { 
            // The re-path trigger watches the player's movement, but the new path is aimed at
            // targetTransform.
            if (Vector3.Distance(pathPlayerPosition, EnemyManager.instance.PlayerObject.transform.position) > nextWaypointDistance * 3 || TargetReached)
                if (seeker.IsDone())
                    seeker.StartPath(transform.position, targetTransform.position, OnPathComplete);
        }
        if (path != null && targetTransform != null)
        {
            Vector3 movement;
            //if the player is close, stop at stab range
            if (Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) > maxAttackDistance + 0.5f)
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
        //if the player is close, stop
        if (targetTransform != null && Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) <  maxAttackDistance - 1)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            TargetReached = false;
            CurrentState = EnemyState.Attacking;
        }
        else if (Vector3.Distance(EnemyManager.instance.PlayerObject.transform.position, transform.position) > maxChaceDistance)
        {
            anim.SetBool("Moving", false);
            anim.SetBool("Running", false);
            EnemyManager.instance.ReturnTarget(targetTransform);
            path = null;
            targetTransform = null;
            CurrentState = EnemyState.Idle;
        }
    }

    protected override void FleeState()
    {
        // Fleeing only holds the block: the counter drops each frame, taking BlockInterval seconds
        // at timeScale 1, and the state then returns to Idle, which starts pathing again.
        if (IsBlocking)
        {
            anim.SetBool("Block", true);
            BlockCounter -= Time.deltaTime * Time.timeScale;
            if (BlockCounter <= 0)
                IsBlocking = false;
        }

        // Also runs on the frame the counter expires, so the block animation ends without a
        // frame's delay.
        if (!IsBlocking)
        {
            anim.SetBool("Block", false);
            CurrentState = EnemyState.Idle;
        }
    }

    protected override void AttackState()
    {
        // Leaves the attack at maxAttackDistance, so with 3 it attacks from under 2 up to 3 units
        // and chases again beyond that.
        if (Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) < maxAttackDistance)
        {
            RotateTowards(EnemyManager.instance.PlayerObject.transform.position - transform.position);
            if (CanAttack)
            {
                // Random.Range on floats covers both ends; with interval 2 and speed 1 the
                // cooldown falls between 1.5 and 3 seconds.
                attackCooldown = attackInterval / attackSpeed * Random.Range(0.75f,1.5f);
                CanAttack = false;
                anim.SetTrigger("Attack1Trigger");
                //Attack Logic Here
                AttackObject atkObj = Weapon.GetComponent<AttackObject>();
                atkObj.AttackDamage = 2f;
                atkObj.Attacker = gameObject;
            }
        }
        if (Vector3.Distance(GetXZVector(EnemyManager.instance.PlayerObject.transform.position), GetXZVector(transform.position)) >= maxAttackDistance)
        {
            CurrentState = EnemyState.Chasing;
        }
    }

    protected override void DeadState()
    {
        // isDead keeps this from running again, and the disabled collider ends further weapon
        // triggers.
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
            // A hit lands when no block is up or when it stuns; a stunning attack gets through a
            // block.
            if (!IsBlocking || attackObj.DoesStun) //not successful block or attack stuns us
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.15f, 0.15f);//shake camera
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().PauseFrameCall(0.05f);//Camera pause shake
                other.enabled = false;
                // A normal hit on an enemy that is not stunned starts a fresh block of
                // BlockInterval seconds, so the next normal hit is blocked.
                if (!isStunned && !attackObj.DoesStun) //if not stunned or staggered
                {
                    EnemyManager.instance.ReturnTarget(targetTransform);
                    path = null;
                    targetTransform = null;
                    CurrentState = EnemyState.Fleeing;
                    IsBlocking = true;
                    BlockCounter = BlockInterval;
                }
                // Stun clears any block and staggers the enemy until ClearStun runs after
                // StunDuration.
                if (attackObj.DoesStun && !isStunned) //if the attack object inflicts stun
                {
                    anim.SetBool("Moving", false);
                    anim.SetBool("Running", false);
                    EnemyManager.instance.ReturnTarget(targetTransform);
                    path = null;
                    targetTransform = null;
                    CurrentState = EnemyState.Staggered;
                    anim.SetBool("IsStunned", true);
                    isStunned = true;
                    IsBlocking = false;
                    anim.SetBool("Block", false);
                    Invoke("ClearStun", attackObj.StunDuration);
                    anim.SetTrigger("LightHitTrigger");
                    FlyingText.SetActive(false);
                    FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
                    FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
                    FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.yellow;
                    FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().text = "Zz";//inflict damage
                    FlyingText.SetActive(true);
                }
                else //if it does not stun us
                {
                    FlyingText.SetActive(false);
                    FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
                    FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
                    FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.red;
                    FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().text = "" + 10;//inflict damage
                    FlyingText.SetActive(true);
                }

                if (attackObj.DoesKnockBack && !isKnockedBack)
                {
                    isKnockedBack = true;
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Shake(0.1f, 0.3f);//shake camera
                    // Any other coroutine on this component ends as well, and KnockBack receives
                    // the state as it stands after the branches above.
                    StopAllCoroutines();//stop all the coroutine (only 1 allowed, in this if loops)
                    StartCoroutine(KnockBack(CurrentState, attackObj));
                    CurrentState = EnemyState.Staggered;
                    anim.SetTrigger("LightHitTrigger");
                    }
                // Damage applies to every hit that gets past the block, including stunning ones.
                HitPoints -= attackObj.AttackDamage;
                if (HealthBar != null)
                    HealthBar.UpdateHealthBar(TotalHitPoints, HitPoints);
            }
            else //successful block
            {
                // A blocked hit shows a white 0, plays the block reaction and changes no hit
                // points.
                FlyingText.SetActive(false);
                FlyingText.transform.position = new Vector3(transform.position.x, transform.position.y + 10, transform.position.z);
                FlyingText.transform.rotation = Quaternion.Euler(260, 0, 0);
                FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.white;
                FlyingText.GetComponentInChildren<UnityEngine.UI.Text>().text = "" + 0;//inflict damage
                FlyingText.SetActive(true);
                anim.SetTrigger("BlockHitReactTrigger");
            }
        }
    }
}
