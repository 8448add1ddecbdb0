using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour
{
	private GameObject ball1;

	// Use this for initialization
	void Start () {
		ball1 = GameObject.Find ("Sphere1");
		LeanTween.rotateAround (ball1, Vector3.forward, -90f, 1f);
		// Starts once the one-second rotation has finished; a repeat count of -1 makes LeanTween
		// loop the move indefinitely.
		LeanTween.move (ball1, new Vector3 (2, 0, 7), 1f).setDelay(1f).setRepeat(-1);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
