/*
 * Drives the character's Animator from the static events of InputManager and PlayerManager. It
 * swaps the animator controller by player class, sets the movement bools, and plays the attack,
 * dash, hit and sheath triggers. Light attacks for non-archers form a three-step combo: canChain,
 * chain1 and chain2 track it, and COChainWindow opens a short window in which the next press moves
 * the combo on. COStunPause sets the player to InAction for a given time, and light presses are
 * ignored until it ends. Handlers are added in Start and removed in OnDestroy, because the events
 * are static.
 */
using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {

    [Header("Archer controller")]
    public RuntimeAnimatorController ArcherController;
    [Header("Fighter controller")]
    public RuntimeAnimatorController FighterController;
    [Header("Tank controller")]
    public RuntimeAnimatorController TankController;

    private Animator _characterAnimator;
    /// <summary>
    /// canChain is true only while a window opened by COChainWindow is open. chain1 and chain2
    /// record which combo step played last, so the next light press in the window picks step 2 or
    /// step 3.
    /// </summary>
    private bool canChain = false;
    private bool chain1 = false;
    private bool chain2 = false;

    // Use this for initialization
    void Start()
    {
        _characterAnimator = gameObject.GetComponent<Animator>();
        // Runs before subscribing, so the controller matches a class that was already set before
        // this component started.
        ChangeType();

        InputManager.Event_StartMoving += InputManager_Event_StartMoving;
        InputManager.Event_EndMoving += InputManager_Event_EndMoving;
        InputManager.Event_HeavyAttack += InputManager_Event_HeavyAttack;
        InputManager.Event_LightAttack += InputManager_Event_LightAttack;
        InputManager.Event_UtilityBtn += InputManager_Event_UtilityBtn;
        InputManager.Event_utilityBtnHold += InputManager_Event_utilityBtnHold;

        PlayerManager.Event_PlayerClassChanged += ChangeType;
        PlayerManager.Event_PlayerTakeLightHit += PlayerManager_Event_PlayerLightHit;
        PlayerManager.Event_PlayerTakeHeavytHit += PlayerManager_Event_PlayerTakeHeavytHit;
        PlayerManager.Event_DangerCleared += PlayerManager_Event_DangerCleared;
        PlayerManager.Event_PlayerInDanger += PlayerManager_Event_PlayerInDanger;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Picks the controller for PlayerManager.CurrPlayerClass. A class other than the three listed
    /// leaves the current controller in place. It also runs on each Event_PlayerClassChanged.
    /// </summary>
    public void ChangeType()
    {
        if (PlayerManager.CurrPlayerClass == PlayerClass.Archer)
            _characterAnimator.runtimeAnimatorController = ArcherController;
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Fighter)
            _characterAnimator.runtimeAnimatorController = FighterController;
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Tank)
            _characterAnimator.runtimeAnimatorController = TankController;
    }

    #region Inputs Events Functions
    void InputManager_Event_EndMoving()
    {
        // Clearing the static InputManager.isMoving makes InputManager raise StartMoving again on
        // the next frame with stick input, which sets Moving and Running back on.
        InputManager.isMoving = false;
        _characterAnimator.SetBool("Moving", false);
        _characterAnimator.SetBool("Running", false);
    }
    void InputManager_Event_StartMoving()
    {
        // If setting the bools throws, the Animator is fetched again and both bools are set once
        // more. A second failure inside the catch is not caught.
        try
        {
            _characterAnimator.SetBool("Moving", true);
            _characterAnimator.SetBool("Running", true);
        }
        catch (System.Exception)
        {
            _characterAnimator = GetComponent<Animator>();
            _characterAnimator.SetBool("Moving", true);
            _characterAnimator.SetBool("Running", true);
        }


    }
    void InputManager_Event_LightAttack()
    {
        // Presses that arrive while a stun pause holds InAction are dropped.
        if (PlayerManager.CurrPlayerState == PlayerState.InAction)
            return;
        // Stops any running chain window, stun pause or layer fade, so the coroutines started
        // below time from this press.
        StopAllCoroutines();
        if (PlayerManager.CurrPlayerClass == PlayerClass.Archer)
        {
            _characterAnimator.SetTrigger("RangeAttack1Trigger");
            // For the archer, layer 1 is held at full weight for 0.6 s and then faded out by
            // COSetLayerWeight.
            StartCoroutine(COSetLayerWeight(0.6f));
            StartCoroutine(COStunPause(0.6f));
        }
        else
        {
            // Trace: the first press plays Attack1, and 0.1 s later a 0.7 s window opens. A press
            // in that window, with chain1 set, plays Attack2 and opens a new window. A third press
            // in that window, with chain2 set, plays Attack3 and resets the combo. A press after a
            // window closes starts again at Attack1.
            if (!canChain)
            {
                _characterAnimator.SetTrigger("Attack1Trigger");
                StartCoroutine(COChainWindow(0.1f, 0.7f));
                StartCoroutine(COStunPause(0.1f));
                chain1 = true;
                chain2 = false;
            }
            else if (chain1)
            {
                _characterAnimator.SetTrigger("Attack2Trigger");
                StartCoroutine(COChainWindow(0.1f, 0.7f));
                StartCoroutine(COStunPause(0.1f));
                chain1 = false;
                chain2 = true;
            }
            else if (chain2)
            {
                // The chain window from step 2 is stopped here, so canChain is cleared by hand
                // below instead of by that coroutine.
                StopAllCoroutines();
                _characterAnimator.SetTrigger("Attack3Trigger");
                StartCoroutine(COStunPause(1));
                canChain = false;
                chain1 = false;
                chain2 = false;
            }
        }
    }
    /// <summary>
    /// Unlike a light attack, there is no InAction check, so a heavy attack can cut into any pause.
    /// It cancels the combo and the archer layer, then plays the class's trigger with a longer
    /// pause: 1.7 s for the archer and 1.2 s for the others.
    /// </summary>
    void InputManager_Event_HeavyAttack()
    {
        StopAllCoroutines();
        // The chain window and the layer fade stopped here end as they would have.
        canChain = false;
        _characterAnimator.SetBool("CanChainBool", false);
        _characterAnimator.SetLayerWeight(1, 0);
        if (PlayerManager.CurrPlayerClass == PlayerClass.Archer)
        {
            _characterAnimator.SetTrigger("SpecialAttack1Trigger");
            StartCoroutine(COStunPause(1.7f));
        }
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Fighter)
        {
            _characterAnimator.SetTrigger("RangeAttack1Trigger");
            StartCoroutine(COStunPause(1.2f));
        }
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Tank)
        {
            _characterAnimator.SetTrigger("MoveAttack1Trigger");
            StartCoroutine(COStunPause(1.2f));
        }
    }
    /// <summary>
    /// Fighter and Archer dash using different Animator bools. The Tank plays its special attack
    /// with a 1.2 s pause. Nothing here stops running coroutines, so these run alongside any that
    /// already exist.
    /// </summary>
    void InputManager_Event_UtilityBtn()
    {
        if (PlayerManager.CurrPlayerClass == PlayerClass.Fighter)
        {
                StartCoroutine(CODash("DashForward2Bool"));
        }
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Archer)
        {
            
                StartCoroutine(CODash("DashForwardBool"));

        }
        else if (PlayerManager.CurrPlayerClass == PlayerClass.Tank)
        {
            _characterAnimator.SetTrigger("SpecialAttack1Trigger");
            StartCoroutine(COStunPause(1.2f));
        }
    }
    void InputManager_Event_utilityBtnHold()
    {

    }

    #endregion

    #region coroutines
    /// <summary>
    /// Zeroes the movement parameters and holds InAction for pauseTime. It then returns to Normal
    /// and calls the EndMoving handler, so Moving, Running and isMoving are reset once the action
    /// is over.
    /// </summary>
    public IEnumerator COStunPause(float pauseTime)
    {
        _characterAnimator.SetFloat("Input X", 0f);
        _characterAnimator.SetFloat("Input Z", 0f);
        _characterAnimator.SetBool("Moving", false);
        PlayerManager.CurrPlayerState = PlayerState.InAction;
        yield return new WaitForSeconds(pauseTime);
        PlayerManager.CurrPlayerState = PlayerState.Normal;
        InputManager_Event_EndMoving();
    }
    /// <summary>
    /// Ends movement first and then sets Stund, which makes InputManager.Update skip all input
    /// until the state returns to Normal after pauseTime.
    /// </summary>
    public IEnumerator COStunPause2(float pauseTime)
    {
        _characterAnimator.SetFloat("Input X", 0f);
        _characterAnimator.SetFloat("Input Z", 0f);
        _characterAnimator.SetBool("Moving", false);
        InputManager_Event_EndMoving();
        PlayerManager.CurrPlayerState = PlayerState.Stund;
        yield return new WaitForSeconds(pauseTime);
        PlayerManager.CurrPlayerState = PlayerState.Normal;
    }
    /// <summary>
    /// With (0.1, 0.7), chaining is allowed from 0.1 s to 0.8 s after the press. CanChainBool
    /// mirrors canChain for the Animator.
    /// </summary>
    public IEnumerator COChainWindow(float timeToWindow, float chainLength)
    {
        yield return new WaitForSeconds(timeToWindow);
        _characterAnimator.SetBool("CanChainBool", true);
        canChain = true;
        yield return new WaitForSeconds(chainLength);
        canChain = false;
        _characterAnimator.SetBool("CanChainBool", false);
    }
    /// <summary>
    /// Sets the bool true for one frame only, so the Animator sees it as a single pulse.
    /// </summary>
    public IEnumerator CODash(string direction)
    {
        _characterAnimator.SetBool(direction, true);
        yield return new WaitForEndOfFrame();
        _characterAnimator.SetBool(direction, false);
    }
    /// <summary>
    /// Layer 1 stays at full weight for the given time, then loses 0.05 per frame over 20 frames.
    /// The explicit 0 afterwards removes any rounding left after the 20 float subtractions.
    /// </summary>
    public IEnumerator COSetLayerWeight(float time)
    {
        _characterAnimator.SetLayerWeight(1, 1);
        yield return new WaitForSeconds(time);
        float weight = 1f;
        for (int i = 0; i < 20; i++)
        {
            weight -= 0.05f;
            _characterAnimator.SetLayerWeight(1, weight);
            yield return new WaitForEndOfFrame();

        }
        _characterAnimator.SetLayerWeight(1, 0);
    }
    #endregion

    #region PlayerManager API Events
    /// <summary>
    /// Light and heavy hits share LightHitTrigger and differ only in IsStunned and the pause: a
    /// fixed 0.5 s here, and the duration sent with the event for a heavy hit.
    /// </summary>
    void PlayerManager_Event_PlayerLightHit()
    {
        _characterAnimator.SetBool("IsStunned", false);
        _characterAnimator.SetTrigger("LightHitTrigger");
        StartCoroutine(COStunPause(0.5f));

    }
    void PlayerManager_Event_PlayerTakeHeavytHit(float StunDuration)
    {
        _characterAnimator.SetBool("IsStunned", true);
        _characterAnimator.SetTrigger("LightHitTrigger");
        StartCoroutine(COStunPause(StunDuration));

    }
    /// <summary>
    /// Holds Stund for 1.2 s while the sheath plays, so InputManager ignores input for that time.
    /// </summary>
    void PlayerManager_Event_DangerCleared()
    {
        _characterAnimator.SetTrigger("WeaponSheathTrigger");
        StartCoroutine(COStunPause2(1.2f));
    }
    void PlayerManager_Event_PlayerInDanger()
    {
        _characterAnimator.SetTrigger("WeaponUnsheathTrigger");
    }
    #endregion

    #region Destroy Events
    /// <summary>
    /// Removes each handler added in Start, because the static events would otherwise keep calling
    /// this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        InputManager.Event_StartMoving -= InputManager_Event_StartMoving;
        InputManager.Event_EndMoving -= InputManager_Event_EndMoving;
        InputManager.Event_HeavyAttack -= InputManager_Event_HeavyAttack;
        InputManager.Event_LightAttack -= InputManager_Event_LightAttack;
        InputManager.Event_UtilityBtn -= InputManager_Event_UtilityBtn;
        InputManager.Event_utilityBtnHold -= InputManager_Event_utilityBtnHold;

        PlayerManager.Event_PlayerClassChanged -= ChangeType;
        PlayerManager.Event_PlayerTakeLightHit -= PlayerManager_Event_PlayerLightHit;
        PlayerManager.Event_PlayerTakeHeavytHit -= PlayerManager_Event_PlayerTakeHeavytHit;
        PlayerManager.Event_DangerCleared -= PlayerManager_Event_DangerCleared;
        PlayerManager.Event_PlayerInDanger -= PlayerManager_Event_PlayerInDanger;
    }
    #endregion
}
