using UnityEngine;
using System.Collections;

/// <summary>
/// Shows an arrow near the player that points to an active objective when it is more than 8 units
/// away, and fades it out when the player gets within 8.
/// </summary>
public class ArrowSystem : MonoBehaviour 
{
	private GameObject player; //our character
    public Transform[] arrayOfTargets; //all the posible activetargets

    bool isArrowOn = false; //check if updating in update the direction of the arrow
    bool isWorking = false; //if the arrow is active or not(whitch targets is active)
    private Transform target; //active target
    Vector3 targetDir;

	private float checkTimer = 2f;
	private float arrowUpdateInterval = 0.1f;

	public delegate void NoPara ();
	public static event NoPara On_TargetReached;

	public static void Raise_OnTargetReached ()
	{
		if(ArrowSystem.On_TargetReached != null)
		{
			ArrowSystem.On_TargetReached ();
		}
	}

	void Start () {
        intialYPos = transform.position.y;
		player = GameObject.FindGameObjectWithTag("Player");
        StartCoroutine(LookForTarget());
        On_TargetReached += FadeOut;
	}
	
    void OnDestroy()
    {
        On_TargetReached -= FadeOut;
    }
    IEnumerator LookForTarget()
    {
        while(this != null)
        {
            // Looks for a target every 2 s, and only while no arrow is showing.
            yield return new WaitForSeconds(checkTimer);
            //if there isnt active quest posiotn
            if (!isWorking)
            {
                GetNearestTarget();
            }
        }
    }
    void GetNearestTarget()
    {
        target = null;
        //check all targets and choose an active one
        foreach (Transform go in arrayOfTargets)
        {
            if(go.gameObject.active)
            {
                target = go;
            }
        }
        //if there is a target and the player isnt close enogth to the target
        if (target != null)
        {
            targetDir = target.position - player.transform.position;
            if(targetDir.magnitude > 8)
            {
                FadeIn();
                isWorking = true;
                StartCoroutine(ArrowUpdatePos());
                InitArrow();
            }
        }
    }
    void InitArrow()
    {
        targetDir = target.position - transform.position;
        LeanTween.rotateAround(gameObject, gameObject.transform.up, Vector3.Angle(targetDir, transform.forward), 0.1f).setOnComplete(() => {  
            isArrowOn = true;
            StartCoroutine(ArrowUpdate());
        }); 
    }
    //Update arrow rotation
    IEnumerator ArrowUpdate()
    {
        while (isArrowOn)
        {
            targetDir = target.position - transform.position;

            if ((target.position - player.transform.position).magnitude < 8)
            {
                isArrowOn = false;
                FadeOut();
            }

            // The step is so large that the arrow turns almost all the way at once. At deltaTime
            // 0.02 it is 10 radians, more than a half turn.
            float step = 500 * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, targetDir, step, 0.1f));

            yield return new WaitForSeconds(arrowUpdateInterval);
        }
    }
    //keep arrow ahead on player
    IEnumerator ArrowUpdatePos()
    {
        while(isWorking)
        {
            // Each frame, the arrow is kept 2.1 units from the player toward the target, at the
            // player's height.
            transform.position = player.transform.position + (target.position - player.transform.position).normalized * 2.1f;
            transform.position = new Vector3(transform.position.x, player.transform.position.y, transform.position.z);
            yield return new WaitForEndOfFrame();
        }
    }
    int animatIndex;
    float intialYPos;
    void FadeOut()
    {
        // The reset runs only when the fade ends. Clearing isWorking lets LookForTarget pick a
        // target again on its next check.
        LeanTween.alpha(gameObject, 0.0f, 0.5f).setOnComplete(() => {
            GetComponent<MeshRenderer>().enabled = false;
            isWorking = false;
            isArrowOn = false;
            LeanTween.cancel(animatIndex);
            transform.position = new Vector3(transform.position.x, intialYPos, transform.position.z);
        });
    }
    void FadeIn()
    {
        // Alpha starts at 0 so the 3 s fade-in begins invisible. The material's shader needs a
        // _TintColor property.
        GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1, 1, 1, 0));
        LeanTween.alpha(gameObject, 1.0f, 3f);
        GetComponent<MeshRenderer>().enabled = true;
    }

    //debug
    void Update()
    {
        if (target != null)
        {
            Debug.DrawLine(transform.position, target.position);
        }

    }
}
