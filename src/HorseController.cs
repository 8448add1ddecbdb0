/*
 * Exposes the Animator's playback speed as a property, looking the Animator up on every access.
 */
using UnityEngine;

public class HorseController : MonoBehaviour
{
    public float AnimatorSpeed
    {
        get { return GetComponent<Animator>().speed; }
        set { GetComponent<Animator>().speed = value; }
    }
}
