using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Characters.ThirdPerson;

public class RalleriaHorseRidderManger : MonoBehaviour
{
    private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
    private Transform m_Cam;                  // A reference to the main camera in the scenes transform
    private Vector3 m_CamForward;             // The current forward direction of the camera
    private Vector3 m_Move;                   // the World-relative desired move direction, calculated from the camForward and user input.
    private bool m_Jump;


    private void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            m_Cam = Camera.main.transform;
        }
        else
        {
            // With no main camera, Update falls back to world-relative movement.
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
        }

        // get the third person character
        m_Character = GetComponent<ThirdPersonCharacter>();
    }


    private void Update()
    {
        // read inputs

        if (m_Jump == false)
        {
            // read inputs
            m_Jump = CnControls.CnInputManager.GetButtonDown("Jump");
        }

        float h =  CnControls.CnInputManager.GetAxis("Horizontal");
        float v =  CnControls.CnInputManager.GetAxis("Vertical");
        // Crouch is read from the keyboard, while movement and jump are read through CnControls.
        bool crouch =  Input.GetKey(KeyCode.C);

        // calculate move direction to pass to character
        if (m_Cam != null)
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            // Forward is flattened to the ground plane, so a tilted camera does not slow forward
            // movement.
            m_Move = v * m_CamForward + h * m_Cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            m_Move = v * Vector3.forward + h * Vector3.right;
        }
        // Holding LeftShift halves the move vector, which makes the character walk.
        if (Input.GetKey(KeyCode.LeftShift)) m_Move *= 0.5f;

        // pass all parameters to the character control script
        m_Character.Move(m_Move, crouch, m_Jump);
        // Cleared after Move, so a jump applies for one frame only.
        m_Jump = false;
    }
}
