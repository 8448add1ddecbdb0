/*
 * Gives tank-style control: the horizontal axis turns the player every frame and the vertical axis
 * drives it along its facing through CharacterController.SimpleMove, with backward speed scaled by
 * SpeedBacl. The isMoving flag makes InputManager's start and end movement events fire once per
 * change. All of this is skipped while the player state is Stund.
 */
using UnityEngine;

public class PlayerMovmentManager : MonoBehaviour {
    private CharacterController _characterController;

    [Header("Player Movment Variables")]
    public float Speed = 1f;
    public float SpeedBacl = 0.5f;
    public float RotateSpeed = 3;

    bool isMoving = false;
    void Start()
    {
        _characterController = GetComponent<CharacterController>();
    }

    void Update()
    {
        if (PlayerManager.CurrPlayerState == PlayerState.Stund) return;
        transform.Rotate(0, (CnControls.CnInputManager.GetAxis("Horizontal")) * RotateSpeed, 0);

        Vector3 forward = transform.TransformDirection(Vector3.forward);

        float curSpeed = 0;
        float verticalInput = CnControls.CnInputManager.GetAxis("Vertical");
        if (verticalInput > 0)
        {
            curSpeed = Speed * verticalInput;
            if (!isMoving)
            {
                InputManager.Raise_StartMoving(); isMoving = true;
            }
        }
        else if (verticalInput < 0)
        {
            // The input is negative here, so the speed is too: an input of -1 with SpeedBacl 0.5
            // gives -0.5, which moves the player backward.
            curSpeed = SpeedBacl * verticalInput;
            if (!isMoving)
            {
                InputManager.Raise_StartMoving();
                isMoving = true;
            }
        }
        else if (isMoving)
        {
            isMoving = false;
            InputManager.Raise_EndMoving();
        }

        // SimpleMove takes speed per second and applies gravity, so it also runs at zero speed to
        // keep the player grounded.
        _characterController.SimpleMove(forward * curSpeed);
    }
}
