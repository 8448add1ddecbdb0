/*
 * Any collision destroys this object and spawns par at its position.
 */
using UnityEngine;

public class WallDestroyed : MonoBehaviour {
    public GameObject par; 
    void OnCollisionEnter(Collision col)
    {
        Debug.Log("Go?");
        Destroy(gameObject);
        Instantiate(par, transform.position, Quaternion.identity);
    }
}
