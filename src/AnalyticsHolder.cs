using UnityEngine;

public class AnalyticsHolder : MonoBehaviour {
	

	/// <summary>
	/// This class never sets or uses it; it only holds the reference.
	/// </summary>
	public GoogleAnalyticsV4 googleAnalytics;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
