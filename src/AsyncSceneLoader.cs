/*
 * Loads a scene by name in a coroutine with game time frozen, smoothing a progress slider toward
 * the load progress. The new scene is held back from activating until the slider is nearly full;
 * at that point the optional callback runs and activation is allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; 

public class AsyncSceneLoader : MonoBehaviour
{
    [SerializeField] private Slider _progressSlider; 
    public void LoadScene(string name, SimpleEvent onFinishLoading = null)
    {
        StartCoroutine(LoadAsyncScene(name, onFinishLoading));
    }


    private IEnumerator LoadAsyncScene(string name, SimpleEvent onFinishLoading = null)
    {
        Time.timeScale = 0;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = false; 

        while (!asyncLoad.isDone)
        {
            if (asyncLoad.progress >= 0.9f)
            {
                _setProgressbarValue(1);
                // The smoothed slider can take several frames to get near 1, so activation waits
                // for it.
                if(_progressSlider.value >= 0.99f)
                {
                    onFinishLoading?.Invoke();
                    asyncLoad.allowSceneActivation = true;
                }
            }
            else
            {
                // While activation is held, Unity reports progress only up to 0.9, so dividing by
                // 0.9 rescales it to 0–1; for example, 0.45 becomes 0.5.
                _setProgressbarValue(asyncLoad.progress / 0.9f); 
            }
            yield return null;
        }
    }

    private void _setProgressbarValue(float value)
    {
        _progressSlider.value = Mathf.SmoothStep(_progressSlider.value, value, Time.fixedDeltaTime * 10);
    }
}
