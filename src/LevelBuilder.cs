/*
 * On each scene-loading event, loads the Ground prefab from Resources asynchronously, logs
 * progress each frame and instantiates the prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelBuilder : MonoBehaviour
{
    private void OnEnable()
    {
        // When SceneController does not exist yet, the subscription is skipped instead of
        // throwing.
        if (SceneController.Instance != null)
        {
            SceneController.Instance.SceneLoadingEvent += OnSceneLoading;
        }
    }

    private void OnDisable()
    {
        if (SceneController.Instance != null)
        {
            SceneController.Instance.SceneLoadingEvent -= OnSceneLoading;
        }
    }

    /// <summary>
    /// Yielding the nested coroutine means this enumerator finishes only after the ground has been
    /// instantiated.
    /// </summary>
    private IEnumerator OnSceneLoading(SceneNamesEnum name)
    {
        yield return StartCoroutine(LoadEnvironmentFromPrefab());
    }
    
    public IEnumerator LoadEnvironmentFromPrefab()
	    {
	        var request = Resources.LoadAsync("LevelsEnvironment/Ground", typeof(GameObject));
	        while (!request.isDone) {
	            print("Loading: " + request.progress*100 + "%");
	            yield return null;
	        }
	        Instantiate(request.asset as GameObject);
	    }
}
