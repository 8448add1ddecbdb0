/*
 * Reads on-screen controls through CnControls each frame, moves the CharacterController relative
 * to the camera, and turns presses into static events that other components subscribe to. While
 * PlayerManager.isInDanger, the Attack button is timed from press to release to choose a heavy or
 * light attack, and Utility raises UtilityBtn. Outside danger, the same buttons raise interaction
 * and eagle-eye events. In the Stund state the whole update is skipped. The static isMoving flag
 * is shared with AnimationManager, which clears it on EndMoving.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour
{

    #region Player Movement
    private Transform _mainCameraTransform;
    private Transform _transform;
    private PlayerManager _playerManager;
    private float _verticalSpeed;
    private float MovementSpeed = 1f;
    private CharacterController _characterController;

    public static bool isMoving = false;

    #endregion

    #region Player Attack

    private bool isHoldingAttackBtn;
    private bool isHoldingUtilityBtn;
    public float HeavyAttackTime = 1.5f;
    private float attackBtnDeltaTime;

    #endregion
    #region Player Events
    public static event Action Event_StartMoving;
    public static event Action Event_EndMoving;
    public static event Action Event_HeavyAttack;
    public static event Action Event_HeavyAttackFinished;
    public static event Action Event_LightAttack;
    public static event Action Event_UtilityBtn;
    public static event Action Event_utilityBtnHold;
    public static event Action Event_InteractionBtn;
    public static event Action Event_EagelEyeBtnPressed;
    public static event Action Event_EagelEyeBtnReleased;

    #endregion

    // Use this for initialization
    void Start()
    {
        // The speed is read once here, so later changes to PlayerManager.Speed are not picked up.
        MovementSpeed = GetComponent<PlayerManager>().Speed;
        _mainCameraTransform = Camera.main.GetComponent<Transform>();
        _characterController = GetComponent<CharacterController>();
        _transform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerManager.CurrPlayerState == PlayerState.Stund)
            return;// do nothing
        #region Player Movement

        if (PlayerManager.CurrPlayerState != PlayerState.Stund)
        { 
        // Stick axes go into x and y. The camera transform turns them into a world direction, and
        // removing y and normalizing gives a flat unit direction. Any tilt past the dead zone
        // therefore moves at full MovementSpeed.
        Vector3 moveDirection = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"));
        Vector3 newDirection = Vector3.zero;

        // A squared threshold of 0.001 means a stick deflection of about 0.03.
        if (moveDirection.sqrMagnitude > 0.001)
        {
            newDirection = _mainCameraTransform.TransformDirection(moveDirection);
            newDirection.y = 0;
            newDirection.Normalize();
            // The character keeps its facing while an attack is in progress.
            if (!PlayerManager.isAttacking)
                _transform.forward = newDirection;

            if (!isMoving)
            {
                Raise_StartMoving();
                isMoving = true;
            }

        }
        else if (isMoving)
        {
            isMoving = false;
            Raise_EndMoving();

            
        }
        _characterController.Move(newDirection * MovementSpeed * Time.deltaTime);
        }
        #endregion
        if (PlayerManager.isInDanger)
        {
            #region attack
            // The press sets the lock and starts the hold timer, which grows each frame until
            // release.
            if (CnControls.CnInputManager.GetButtonDown("Attack"))
            {
                isHoldingAttackBtn = true;
                PlayerManager.isLocking = true;
            }
            if (isHoldingAttackBtn)
            {
                attackBtnDeltaTime += Time.deltaTime;
            }
            if (CnControls.CnInputManager.GetButtonUp("Attack"))
            {
                PlayerManager.isLocking = false;
                // With the default HeavyAttackTime of 1.5 s, a 1.6 s hold raises a heavy attack
                // and a 0.4 s hold raises a light one.
                if (attackBtnDeltaTime >= HeavyAttackTime)
                {
                    Raise_HeavyAttack();

                }
                else
                {
                    Raise_LightAttack();
                }
                // Clearing isMoving without raising EndMoving makes the next frame with stick
                // input raise StartMoving again.
                isMoving = false;
                isHoldingAttackBtn = false;
                attackBtnDeltaTime = 0;
            }
            #endregion

            #region utility btn
            // Utility acts on release only.
            if (CnControls.CnInputManager.GetButtonUp("Utility"))
            {
                Raise_UtilityBtn();
            }
            #endregion
        }
        else
        {
            if (CnControls.CnInputManager.GetButtonUp("Attack"))
            {
                // A press held through leaving danger ends here, with its lock and hold time.
                PlayerManager.isLocking = false;
                isHoldingAttackBtn = false;
                attackBtnDeltaTime = 0;
                Raise_interactionBtn();
            }
            // The press and release of Utility start and end eagle eye.
            if (CnControls.CnInputManager.GetButtonDown("Utility"))
            {
                Raise_EagelEyeBtnPressed();
            }
            if (CnControls.CnInputManager.GetButtonUp("Utility"))
            {
                Raise_EagleEyeBtnReleased();
            }
        }
    }

    #region Raise events
    /// <summary>
    /// Each Raise method checks for null, because an event with no subscribers is null.
    /// </summary>
    public static void Raise_StartMoving()
    {
        if (Event_StartMoving != null)
            Event_StartMoving();
    }
    public static void Raise_EndMoving()
    {
        if (Event_EndMoving != null)
            Event_EndMoving();
    }
    public static void Raise_HeavyAttack()
    {
        if (Event_HeavyAttack != null)
            Event_HeavyAttack();
    }
    public static void Raise_HeavyAttacFinished()
    {
        if (Event_HeavyAttackFinished != null)
            Event_HeavyAttackFinished();
    }
    public static void Raise_LightAttack()
    {
        if (Event_LightAttack != null)
            Event_LightAttack();
    }
    public static void Raise_UtilityBtn()
    {
        if (Event_UtilityBtn != null)
            Event_UtilityBtn();
    }
    public static void Raise_UtilityBtnHold()
    {
        if (Event_utilityBtnHold != null)
            Event_utilityBtnHold();
    }
    public static void Raise_interactionBtn()
    {
        if (Event_InteractionBtn != null)
            Event_InteractionBtn();
    }
    public static void Raise_EagelEyeBtnPressed()
    {
        if (Event_EagelEyeBtnPressed != null)
            Event_EagelEyeBtnPressed();
    }
    public static void Raise_EagleEyeBtnReleased()
    {
        if (Event_EagelEyeBtnReleased != null)
            Event_EagelEyeBtnReleased();
    }
    #endregion

}
