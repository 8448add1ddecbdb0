/*
 * Moves a projectile along a hand-computed arc. After a short delay it takes ShootDirection, or
 * the shooter's forward if that is zero, and scales it to the launch speed. Each frame it then
 * takes gravity off the vertical speed and moves in world space. Any trigger contact destroys it
 * 0.1 s later.
 */
using UnityEngine;

public class ProjectileObjectMoition : MonoBehaviour {

    public float InitialVelocity;
    public float gravitiy;
    public float LaunchAngel;
    public GameObject Shooter;

    public Vector3 ShootDirection = Vector3.zero;


    Vector3 CurrVelocity;

    Transform arrow;

	// Use this for initialization
	void Start () {
        // The delay gives the spawner time to set Shooter and ShootDirection after Instantiate;
        // until then Update only lets it fall from zero velocity.
        Invoke("startMoition",0.01f);
	}

    void startMoition()
    {

        if (ShootDirection != Vector3.zero)
        {
            CurrVelocity = ShootDirection.normalized;
        }else
        CurrVelocity = Shooter.transform.forward.normalized;

        // This magnitude always equals InitialVelocity because cos² + sin² = 1, so LaunchAngel
        // leaves both speed and direction unchanged; 10 at any angle gives 10.
        CurrVelocity *= new Vector3(InitialVelocity * Mathf.Abs(Mathf.Cos(LaunchAngel)), InitialVelocity * Mathf.Abs(Mathf.Sin(LaunchAngel))).magnitude;

        if (transform.childCount > 0)
        {
            arrow = transform.GetChild(0).transform;
        }
        
    }

    void Update()
    {
        CurrVelocity = new Vector3(CurrVelocity.x , CurrVelocity.y - gravitiy * Time.deltaTime, CurrVelocity.z);
        if (arrow != null)
        {
            // The first child's up axis follows the velocity, so an arrow mesh points along its
            // flight.
            arrow.up = CurrVelocity;
        }
        transform.Translate(CurrVelocity * Time.deltaTime, Space.World);
    }

    void OnTriggerEnter(Collider other)
    {
        Destroy(gameObject,0.1f);
    }
}
