/*
 * Runs the player's combat. It turns InputManager attack events into class-specific attacks, takes
 * damage from trigger colliders tagged EnemyWeapon, and reports health, hits, death, class changes
 * and danger through static events. Player state, class, the danger flag and the weapons-hidden
 * flag are static, so every instance shares them. Awake subscribes the handlers and OnDestroy
 * removes them. ChangeWeapon is subscribed before the class is assigned, so the right weapon
 * objects show at once. Timed steps use coroutines and Invoke by method name, and the CancelInvoke
 * calls in the fighter chain can drop pending ones.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerManager : MonoBehaviour {

    public static PlayerState CurrPlayerState;

    public float AttackDamage;


    #region Player Status
    [Header("Player Attributes")]
    public PlayerClass _currplayerclass;
    /// <summary>
    /// This static default is replaced in Awake by the inspector value _currplayerclass, set
    /// through the CurrPlayerClass property.
    /// </summary>
    static PlayerClass currPlayerClass = PlayerClass.Archer;

    float health = 10;
    public float Health { get { return health; } set { health = value; } }

    public float Defense = 0;
    public float Speed = 0;
    #endregion

    public Xft.XWeaponTrail swordTrailer1;

    #region Knight Weapons
    [Header("Knight Weapons")]
    public AttackObject mainAttackObject;
    public GameObject KnightShieldObj;
    public GameObject ShockWaveObj;
    public GameObject knightShieldKbObj;
    public GameObject SwordAttack1Par;
    public GameObject SwordAttack2Par;
    #endregion

    #region Archer Weapons
    [Header("Arhcer weapons")]
    public GameObject ArcherBow;
    public GameObject ArcherArrowSpwonPos;
    public GameObject ArcherStunSpwonPos;
    public GameObject archerArrowObj;
    public GameObject archerStunObj;

    #endregion



    /// <summary>
    /// Starts true, so Raise_PlayerInDanager returns early until Raise_DangerCleared or
    /// Raise_DangerOnStart sets it to false.
    /// </summary>
    public static bool isInDanger = true;


    float currHealth;
    public float CurrHealth
    {
        get { return currHealth; }
        set
        {
            // The value is clamped to 0..Health before listeners get the ratio: with Health 10,
            // setting 12 stores 10 and sends 1. OnTriggerEnter writes the field directly, so
            // damage skips this clamp and this event.
            currHealth = Mathf.Clamp(value, 0, Health);
            Raise_PlayerGetHealth(currHealth / health);
        }
    }

    GameObject nearestEnemy;

    public static bool isLocking = false;
    public static bool isAttacking = false;

    float timeForNextRotation = 0;

    #region Event Hanlding 
    public static PlayerClass CurrPlayerClass
    {
        get { return currPlayerClass; }
        set
        {
            currPlayerClass = value;
            Raise_PlayerClassChanged();
        }
    }

    public static bool WeaponsHidden { get; set; }

    public static event Action Event_PlayerClassChanged;

    public static event Action Event_PlayerTakeLightHit;
    public static event Action<float> Event_PlayerTakeHit;

    public static event Action<float> Event_PLayerGetHealth;

    public static event Action<float> Event_PlayerTakeHeavytHit;

    public static event Action Event_PlayerInDanger;
    public static event Action Event_DangerCleared;

    public static event Action Event_PlayerDied;
    #endregion

    void Awake()
    {
        InputManager.Event_LightAttack += InputManager_Event_LightAttack;
        InputManager.Event_HeavyAttack += InputManager_Event_HeavyAttack;
        InputManager.Event_UtilityBtn += InputManager_Event_UtilityBtn;
        InputManager.Event_utilityBtnHold += InputManager_Event_utilityBtnHold;
        Event_PlayerClassChanged += ChangeWeapon;
        // Set through the field, so no health event fires during Awake.
        currHealth = health;
        // Going through the property raises the class-change event, and ChangeWeapon, subscribed
        // just above, turns on this class's weapon objects.
        CurrPlayerClass = _currplayerclass;
        // One second later EnableDangerZone activates the DangerZone and NearstEnemyFinder
        // children; the true argument lets GetComponentInChildren find them while they are
        // inactive.
        Invoke("EnableDangerZone", 1);

    }

    void Start()
    {
        swordTrailer1.Init();
    }

    void EnableDangerZone()
    {
        gameObject.GetComponentInChildren<DangerZone>(true).gameObject.SetActive(true);
        gameObject.GetComponentInChildren<NearstEnemyFinder>(true).gameObject.SetActive(true);
    }
    void FixedUpdate()
    {
        // Turns only around the vertical axis, by using the player's own height as the look
        // target, on every physics step while the static isLocking flag is set.
        if (isLocking && nearestEnemy)
        {
            Debug.Log("Locking");
            transform.LookAt(new Vector3(nearestEnemy.transform.position.x, transform.position.y, nearestEnemy.transform.position.z));
        }
    }

    void InputManager_Event_LightAttack()
    {
        // Light attacks are ignored while a knockback has the player InAction.
        if (CurrPlayerState == PlayerState.InAction)
            return;

        // The first attack after danger hid the weapons shows the current class's weapons again.
        if (WeaponsHidden)
        {
            ChangeWeapon();
            WeaponsHidden = false;
        }
        var angel = NearstEnemyFinder.FindNearstEnemy(out nearestEnemy);
        // FindNearstEnemy fills nearestEnemy, and the player snaps to face it only when the
        // returned angle is strictly between -180 and 180.
        if (angel > -180 && angel < 180 && nearestEnemy)
        {
            transform.LookAt(new Vector3(nearestEnemy.transform.position.x, transform.position.y, nearestEnemy.transform.position.z));
        }

        switch (currPlayerClass)
        {
            // The fighter has a three-hit chain. After a hit, COChainWindow sets canChain after
            // 0.1 s and clears it after a further 0.7 s for hit one or 1 s for hit two. Example: a
            // press at 0 is hit one with a window of 0.1 to 0.8. A press at 0.3 is hit two with a
            // new window of 0.4 to 1.4. A press at 0.9 is the knockback finisher.
            case PlayerClass.Fighter:

                if (!canChain)
                {
                    // This ends the running chain window; a pending BackToNormalState still runs.
                    // CancelInvoke() drops every pending Invoke on this component, including
                    // slash, arrow and weapon-hiding calls.
                    if (chainWindow != null) StopCoroutine(chainWindow);
                    CancelInvoke();
                    mainAttackObject.DoesKnockBack = false;
                    mainAttackObject.KnockBackDistance = 0;
                    mainAttackObject.AttackDamage = AttackDamage;

                    chainWindow = StartCoroutine(COChainWindow(0.1f, 0.7f));
                    chain1 = true;
                    chain2 = false;


                    // Clears any pending trail shut-off so the trail stays lit from one slash into
                    // the next.
                    CancelInvoke("DeactiveateTrailer");
                    Invoke("SwordSlashEffect", 0.3f);


                }
                else if (chain1)
                {
                    if (chainWindow != null) StopCoroutine(chainWindow);
                    CancelInvoke();
                    mainAttackObject.DoesKnockBack = false;
                    mainAttackObject.KnockBackDistance = 0;
                    mainAttackObject.AttackDamage = AttackDamage;
                    chainWindow = StartCoroutine(COChainWindow(0.1f, 1f));
                    chain1 = false;
                    chain2 = true;

                    CancelInvoke("DeactiveateTrailer");
                    Invoke("SwordSlashEffect", 0.1f);
                }
                else if (chain2)
                {
                    // The finisher leaves the window coroutine running but clears canChain and
                    // both chain flags, so the next press starts at hit one.
                    mainAttackObject.DoesKnockBack = true;
                    mainAttackObject.KnockBackDistance = 1.5f;
                    mainAttackObject.AttackDamage = AttackDamage;

                    canChain = false;
                    chain1 = false;
                    chain2 = false;

                    CancelInvoke("DeactiveateTrailer");
                    Invoke("SwordSlashEffect", 0.1f);
                }

                break;

            case PlayerClass.Archer:
                Debug.Log("bydarb");
                // The arrow leaves 0.3 s after the press, from wherever the spawn point is then.
                Invoke("ShotTheArrow", 0.3f);
                break;

            case PlayerClass.Tank:

                // The tank only sets damage values here, with no spawn or effect.
                mainAttackObject.DoesKnockBack = false;
                mainAttackObject.AttackDamage = AttackDamage;

                break;
        }

    }

    public void ShotTheArrow()
    {
        // ProjectileObjectMoition reads Shooter's forward when no ShootDirection is set, so the
        // player's facing when the projectile starts moving sets its direction.
        GameObject _Go = Instantiate(archerArrowObj);
        _Go.transform.position = ArcherArrowSpwonPos.transform.position;
        _Go.GetComponent<ProjectileObjectMoition>().Shooter = this.gameObject;
        GetComponent<SFXsCtrl>().playSound(SFXsClip.attackArrow);
    }


    #region FighterValues

    bool canChain = false;
    bool chain1 = false;
    bool chain2 = false;
    Coroutine chainWindow;

    /// <summary>
    /// Chaining is allowed only from timeToWindow after the call until timeToWindow plus
    /// chainLength; stopping this coroutine early leaves canChain at whatever it last held.
    /// </summary>
    public IEnumerator COChainWindow(float timeToWindow, float chainLength)
    {

        yield return new WaitForSeconds(timeToWindow);
        canChain = true;
        yield return new WaitForSeconds(chainLength);
        canChain = false;

    }
    #endregion

    void InputManager_Event_HeavyAttack()
    {

        if (WeaponsHidden)
        {
            ChangeWeapon();
            WeaponsHidden = false;
        }
        switch (currPlayerClass)
        {
            case PlayerClass.Fighter:

                // The stun wave launches after 0.1 s and the visual effect appears at 0.6 s; the
                // archer and tank do nothing on a heavy attack.
                Invoke("StartShockWave", 0.1f);
                Invoke("ShockWaveEffect", 0.6f);

                break;

            case PlayerClass.Archer:
                break;

            case PlayerClass.Tank:
                break;
        }
    }

    IEnumerator ArcherHeavyAttackChain()
    {
        // Fires five arrows: the first after 0.3 s, then one every 0.1 s, so the last leaves at
        // 0.7 s.
        yield return new WaitForSeconds(0.3f);
        ShotTheArrow();
        yield return new WaitForSeconds(0.1f);
        ShotTheArrow();
        yield return new WaitForSeconds(0.1f);
        ShotTheArrow();
        yield return new WaitForSeconds(0.1f);
        ShotTheArrow();
        yield return new WaitForSeconds(0.1f);
        ShotTheArrow();
    }

    void StartShockWave()
    {

        // An impulse of 4 along the player's facing pushes the wave, which stuns for 5 and deals 0
        // damage; KnockBackDistance is set while DoesKnockBack is false.
        GameObject _shockwaveObj = Instantiate(knightShieldKbObj, transform.position, Quaternion.identity);
        _shockwaveObj.GetComponent<Rigidbody>().AddForce(transform.forward * 4, ForceMode.Impulse);
        _shockwaveObj.GetComponent<AttackObject>().DoesKnockBack = false;
        _shockwaveObj.GetComponent<AttackObject>().KnockBackDistance = 1;
        _shockwaveObj.GetComponent<AttackObject>().DoesStun = true;
        _shockwaveObj.GetComponent<AttackObject>().StunDuration = 5;
        _shockwaveObj.GetComponent<AttackObject>().AttackDamage = 0;
    }

    void ShockWaveEffect()
    {
        GameObject _shockwaveEffectObj = Instantiate(ShockWaveObj, transform.position, Quaternion.identity);
        // Points the effect's right axis along the player's facing.
        _shockwaveEffectObj.transform.right = transform.forward.normalized;
    }

    void SwordSlashEffect()
    {
        // The trail stays on for 0.6 s, with the static isAttacking flag true for that time.
        swordTrailer1.Activate();
        isAttacking = true;
        Invoke("DeactiveateTrailer", 0.6f);
    }

    void SecondSlash()
    {
        GameObject _SlashEffect = Instantiate(SwordAttack2Par, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        _SlashEffect.transform.parent = transform;
    }

    void DeactiveateTrailer()
    {
        swordTrailer1.Deactivate();
        isAttacking = false;

        Debug.Log("LP::");
    }

    void InputManager_Event_UtilityBtn()
    {

        switch (currPlayerClass)
        {
            case PlayerClass.Fighter:
            case PlayerClass.Archer:
                // Fighter and archer get 0.3 s of immunity, during which OnTriggerEnter returns at
                // once; afterwards the state is set to Normal whatever it became meanwhile.
                CurrPlayerState = PlayerState.Immune;
                StartCoroutine(BackToNormalState(0.3f));
                break;

            case PlayerClass.Tank:
                break;
        }
    }

    void ShotTheStun()
    {
        GameObject _Go = Instantiate(archerStunObj);
        _Go.transform.position = ArcherStunSpwonPos.transform.position;
    }


    void InputManager_Event_utilityBtnHold()
    {

    }

    public void setChatracterClassToFighter()
    {
        CurrPlayerClass = PlayerClass.Fighter;
    }

    public void setChatracterClassToArcher()
    {
        CurrPlayerClass = PlayerClass.Archer;
    }
    public void setChatracterClassToTank()
    {
        CurrPlayerClass = PlayerClass.Tank;
    }



    public static void Raise_PlayerClassChanged()
    {

        if (Event_PlayerClassChanged != null)
        {
            Event_PlayerClassChanged();
        }
    }

    void ChangeWeapon()
    {


        // Hides every weapon object and then shows the current class's set; the tank shows none.
        mainAttackObject.gameObject.SetActive(false);
        KnightShieldObj.SetActive(false);
        ArcherBow.SetActive(false);

        switch (CurrPlayerClass)
        {
            case PlayerClass.Fighter:

                mainAttackObject.gameObject.SetActive(true);
                KnightShieldObj.SetActive(true);
                break;

            case PlayerClass.Archer:

                ArcherBow.SetActive(true);
                break;

            case PlayerClass.Tank:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (CurrPlayerState == PlayerState.Immune)
            return;

        if (other.tag == "EnemyWeapon")
        {
            // Disabling the hitting collider makes one enemy weapon object count once, until
            // something re-enables it.
            other.enabled = false;
            AttackObject atk = other.gameObject.GetComponent<AttackObject>();
            currHealth -= atk.AttackDamage;
            // Listeners get the remaining fraction, for example 7 / 10 = 0.7 after a 3-damage hit
            // on 10 health; currHealth is not clamped here, so the fraction can go below 0.
            Raise_playerTakeHit(currHealth / Health);

            // Every further hit at or below 0 health raises the death event again.
            if (currHealth <= 0)
            {
                Raise_PlayerDied();
            }

            if (atk.DoesKnockBack || atk.DoesStun)
            {
                // A stun takes precedence over knockback and only raises the heavy-hit event.
                // Knockback sets InAction, stops movement, tweens the player back by
                // KnockBackDistance over 0.3 s and restores Normal after 0.5 s.
                if (atk.DoesStun)
                {
                    Raise_PlayerTakeHeavyHit(atk.StunDuration);
                }
                else if (atk.DoesKnockBack)
                {
                    CurrPlayerState = PlayerState.InAction;
                    InputManager.Raise_EndMoving();
                    LeanTween.move(gameObject, gameObject.transform.position - gameObject.transform.forward * atk.KnockBackDistance, 0.3f).setEase(LeanTweenType.easeOutExpo);
                    StartCoroutine(BackToNormalState(0.5f));
                }
            }

        }
    }

    IEnumerator BackToNormalState(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        CurrPlayerState = PlayerState.Normal;
    }

    public static void Raise_PlayerTakeLightHit()
    {

        if (Event_PlayerTakeLightHit != null)
        {
            Event_PlayerTakeLightHit();
        }
    }

    public static void Raise_PlayerTakeHeavyHit(float StunDuration)
    {
        if (Event_PlayerTakeHeavytHit != null)
        {
            Event_PlayerTakeHeavytHit(StunDuration);
        }
    }

    public static void Raise_playerTakeHit(float ratio)
    {
        if (Event_PlayerTakeHit != null)
        {
            Event_PlayerTakeHit(ratio);
        }
    }

    public static void Raise_PlayerDied()
    {
        if (Event_PlayerDied != null)
        {
            Event_PlayerDied();
        }
    }

    void Raise_PlayerGetHealth(float ratio)
    {
        if (Event_PLayerGetHealth != null)
        {
            Event_PLayerGetHealth(ratio);
        }
    }

    public static void Raise_PlayerInDanager(PlayerManager pm)
    {
        // The static guard keeps the fight music from being started twice. A non-null pm only sets
        // WeaponsHidden, so the next attack re-shows weapons.
        if (isInDanger)
        {
            Debug.Log("Already in Danger");
            return;
        }
        isInDanger = true;
        if (BGMusicManager.Instance != null) BGMusicManager.Instance.PlayFightMusic(true);
        if (pm != null) WeaponsHidden = true;
        if (Event_PlayerInDanger != null)
        {
            Event_PlayerInDanger();
        }
    }

    public static void Raise_DangerCleared(PlayerManager pm)
    {
        // Does nothing unless danger was active. It switches the music off and hides the given
        // player's weapons 0.3 s later.
        if (!isInDanger) return;

        isInDanger = false;
        if (BGMusicManager.Instance != null) BGMusicManager.Instance.PlayFightMusic(false);
        if (pm != null)
            pm.Invoke("HideAllWeapon", 0.3f);
        WeaponsHidden = false;
        if (Event_DangerCleared != null)
        {
            Event_DangerCleared();
        }
    }

    public static void Raise_DangerOnStart(PlayerManager pm)
    {
        // Unlike Raise_DangerCleared, this has no guard, leaves the music and WeaponsHidden alone,
        // and still raises the cleared event.
        isInDanger = false;
        if (pm != null)
        pm.Invoke("HideAllWeapon", 0.3f);
        if (Event_DangerCleared != null)
        {
            Event_DangerCleared();
        }
    }

    void HideAllWeapon()
    {
        mainAttackObject.gameObject.SetActive(false);
        KnightShieldObj.SetActive(false);
        ArcherBow.SetActive(false);
    }

    public void EnableSwordCloider()
    {
        // Both methods expect a BoxCollider on mainAttackObject's game object.
        mainAttackObject.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    public void DisableSwordCloider()
    {
        mainAttackObject.gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    void OnDestroy()
    {
        // The events are static and hold delegates bound to this instance, so they must be removed
        // before it is gone.
        InputManager.Event_LightAttack -= InputManager_Event_LightAttack;
        InputManager.Event_HeavyAttack -= InputManager_Event_HeavyAttack;
        InputManager.Event_UtilityBtn -= InputManager_Event_UtilityBtn;
        InputManager.Event_utilityBtnHold -= InputManager_Event_utilityBtnHold;
        Event_PlayerClassChanged -= ChangeWeapon;
    }


}
