// Stand-in for the Google Analytics plug-in's component: an analytics service is not rebuilt, so it
// is an empty MonoBehaviour.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour { }
