// Stand-in for the Prime31 TransitionKit plug-in: a transition loads its scene and then raises
// onTransitionComplete. The fade and wind pictures are a renderer's work and are not drawn.
using System;
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
    public interface TransitionKitDelegate
    {
        string sceneToLoad { get; }
    }

    public class FadeTransition : TransitionKitDelegate
    {
        public string loadScene;
        public Color fadeToColor = Color.black;
        public float duration = 0.5f;
        string TransitionKitDelegate.sceneToLoad { get { return loadScene; } }
    }

    public class WindTransition : TransitionKitDelegate
    {
        public bool useCurvedWind;
        public string loadScene;
        public float duration = 0.5f;
        public float size = 0.3f;
        public int windVerticalSegments;
        string TransitionKitDelegate.sceneToLoad { get { return loadScene; } }
    }

    public class TransitionKit : MonoBehaviour
    {
        static TransitionKit current;

        /// <summary>
        /// Only onTransitionComplete is raised here, while TransitionKit also offers
        /// onScreenObscured for the moment the screen is covered.
        /// </summary>
        public static event Action onTransitionComplete;

        public static TransitionKit instance
        {
            get
            {
                if (!current)
                {
                    GameObject go = new GameObject("TransitionKit");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<TransitionKit>();
                }
                return current;
            }
        }

        public void transitionWithDelegate(TransitionKitDelegate transitionKitDelegate)
        {
            StartCoroutine(Transition(transitionKitDelegate));
        }

        IEnumerator Transition(TransitionKitDelegate transitionKitDelegate)
        {
            if (transitionKitDelegate.sceneToLoad != null)
                yield return Application.LoadLevelAsync(transitionKitDelegate.sceneToLoad);
            if (onTransitionComplete != null) onTransitionComplete();
        }
    }
}
