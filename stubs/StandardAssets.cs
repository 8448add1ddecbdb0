// Stand-in for Unity's Standard Assets (ThirdPersonCharacter and the CrossPlatformInput namespace):
// the character is moved by the move vector per second and turned to face it, and sets its
// Animator's "Crouch" and "OnGround" (off in the frame of a standing jump) as Unity's does; no
// animation or physics.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    static class CrossPlatformInputManager { }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public void Move(Vector3 move, bool crouch, bool jump)
        {
            transform.position += move * Time.deltaTime;
            Vector3 flat = new Vector3(move.x, 0, move.z);
            if (flat.sqrMagnitude > 1e-6f) transform.forward = flat;
            Animator animator = GetComponent<Animator>();
            if (animator == null) return;
            animator.SetBool("Crouch", crouch);
            animator.SetBool("OnGround", !jump || crouch);
        }
    }
}
