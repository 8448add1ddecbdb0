/*
 * After GoToPoint, moves the object toward the point at Speed units per second, turning it to face
 * its horizontal movement. It uses the CharacterController if one exists and moves the transform
 * otherwise, and it stops once it is within 0.1 units on the ground plane.
 */
using UnityEngine;

public class MoveToPoint : MonoBehaviour
{
    public float Speed = 2;
    public bool TargetReached = true;

    private Vector3 destination;
    private CharacterController controller;

    void Awake() { controller = GetComponent<CharacterController>(); }

    public void GoToPoint(Vector3 position)
    {
        destination = position;
        TargetReached = false;
    }

    void Update()
    {
        if (TargetReached)
            return;
        // MoveTowards never overshoots: with Speed 2 and a 0.02 s frame, the step is 0.04 units,
        // or the remaining distance if that is shorter.
        Vector3 step = Vector3.MoveTowards(transform.position, destination, Speed * Time.deltaTime) - transform.position;
        Vector3 facing = new Vector3(step.x, 0, step.z);
        if (facing != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(facing);
        if (controller != null)
            controller.Move(step);
        else
            transform.position += step;
        // Arrival is judged on the ground plane, so a controller held up by the floor still arrives.
        Vector3 left = destination - transform.position;
        left.y = 0;
        if (left.magnitude < 0.1f)
            TargetReached = true;
    }
}
