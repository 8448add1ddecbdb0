/*
 * Loads a scene through an intermediate loading scene. LoadScene creates a helper object that
 * survives scene loads. The helper loads the loading scene asynchronously, sets its display for
 * the target, then loads the target and destroys itself. A separate path reacts to TransitionKit's
 * completion event by waiting 0.2 s and running a wind transition to targetLevel.
 */
using UnityEngine;
using System.Collections;
using Prime31.TransitionKit;

public class LoadingManager : MonoBehaviour
{
    const string LoadingSceneName = "LoadingScene";
    string targetLevel;


	void Start()
	{
		TransitionKit.onTransitionComplete += onTransitionComplete;
	}


	void OnDestroy()
	{
		TransitionKit.onTransitionComplete -= onTransitionComplete;
	}


	void onTransitionComplete()
	{
		StartCoroutine( LoadTargetScene() );
	}

    public static void LoadScene(string levelname , bool useLoadingScene = true)
    {
        {
            GameObject loadingObject = new GameObject("LoadingManager");
            LoadingManager loadingManager = loadingObject.AddComponent<LoadingManager>();
            // Keeping the helper across loads lets its coroutines continue after the loading scene
            // replaces the current one.
            DontDestroyOnLoad(loadingManager.gameObject);
            loadingManager.targetLevel = levelname;
            loadingManager.StartCoroutine(loadingManager.InnerLoad(levelname, loadingManager));
          }
    }


    static void LoadLoadingScene()
    {
        // create a Fade and set its properties
        var fade = new FadeTransition()
        {
            loadScene = LoadingSceneName,
            fadeToColor = Color.black
        };

        // start the transition
        TransitionKit.instance.transitionWithDelegate( fade );
    }

	IEnumerator LoadTargetScene()
	{
		yield return new WaitForSeconds( 0.2f );
		var wind = new WindTransition()
		{
			useCurvedWind = true,
			loadScene = targetLevel,
			duration = 1f,
			size = 0.3f,
			windVerticalSegments = UnityEngine.Random.Range(0,500)
		};
		
		TransitionKit.instance.transitionWithDelegate( wind );
		// The helper is destroyed right after the wind transition starts.
		Destroy( gameObject );
	}
    IEnumerator InnerLoad(string name, LoadingManager instance)
    {
        
      
            
           
                DontDestroyOnLoad(gameObject);
               
                AsyncOperation async = Application.LoadLevelAsync(LoadingSceneName);
                yield return async;
            // The loading scene needs a MainCamera-tagged object with LoadingGuySettings, or this
            // line throws.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LoadingGuySettings>().ChangeSet(name);
                instance.StartCoroutine(instance.AsyscLoad(name));
            }
    IEnumerator AsyscLoad(string name)
    {
      
       
            AsyncOperation async = Application.LoadLevelAsync(name);
            yield return async;
            // Removes the helper once the target scene has finished loading.
            Destroy(gameObject);
        }
        
   
}
