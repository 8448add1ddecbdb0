/*
 * On start, loads SampleScene through LoadingManager's loading scene path.
 */
using UnityEngine;

public class tests : MonoBehaviour {
    void Start()
    {
      

        LoadingManager.LoadScene("SampleScene");
    }
	void Update () {
	   
	}
}
