/*
 * Reacts to signal bus events by loading scenes behind a loading screen with a progress slider,
 * and by showing or hiding a static loading screen. Two listeners share the toggle event: one only
 * shows the screen and one only hides it. Subscriptions exist only between OnEnable and OnDisable.
 */
using I2.Loc;
using UI.Notification.Event;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Visual.Translation;
using Zenject;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] private GameObject _sceneLoadingScreen;
    [SerializeField] private GameObject _staticLoadingScreen;
    [Space]
    [SerializeField] private Slider _progressSlider;

    [Inject] private readonly SignalBus _signalBus;

    private void Start()
    {
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<LoadSceneAsyncEvent>(LoadAsync);
        _signalBus.Subscribe<ToggleStaticLoadingScreenEvent>(StartStaticLoadCanvas);
        _signalBus.Subscribe<ToggleStaticLoadingScreenEvent>(EndStaticLoadCanvas);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<LoadSceneAsyncEvent>(LoadAsync);
        _signalBus.Unsubscribe<ToggleStaticLoadingScreenEvent>(StartStaticLoadCanvas);
        _signalBus.Unsubscribe<ToggleStaticLoadingScreenEvent>(EndStaticLoadCanvas);
    }


    private void LoadAsync(LoadSceneAsyncEvent myEvent)
    {
        StartCoroutine(LoadAsyncScene(myEvent.SceneName));
    }

    System.Collections.IEnumerator LoadAsyncScene(string name)
    {
        _sceneLoadingScreen.SetActive(true);


        // The Application loads the Scene in the background as the current Scene runs.
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        var asyncLoad = SceneManager.LoadSceneAsync(name);

        // Wait until the asynchronous scene fully loads
        asyncLoad.allowSceneActivation = false;
        // While activation is held back, Unity reports progress only up to 0.9, so the raw value
        // is rescaled. Progress 0.45 drives the slider toward 0.5, and reaching 0.9 targets 1.
        while (!asyncLoad.isDone)
        {

            if (asyncLoad.progress >= 0.9f)
            {
                SetProgress(1);

                // Activation waits for the smoothed slider, not the load itself, so the bar
                // visibly fills before the scene switches and isDone can become true.
                if(_progressSlider.value >= 0.99f)
                {
                    asyncLoad.allowSceneActivation = true;
                }
            }
            else
            {
                SetProgress(asyncLoad.progress / 0.9f);
            }



            yield return null;
        }

    }

    private void StartStaticLoadCanvas(ToggleStaticLoadingScreenEvent myEvent)
    {
        if (!myEvent.Enable)
        {
            return;
        }

        _staticLoadingScreen.SetActive(true);
    }

    private void EndStaticLoadCanvas(ToggleStaticLoadingScreenEvent myEvent)
    {
        if (myEvent.Enable)
        {
            return;
        }

        _staticLoadingScreen.SetActive(false);
    }

    private void SetProgress(float value)
    {
        // Eases one step per frame toward the target. With fixedDeltaTime 0.02, t is 0.2 and
        // SmoothStep covers about 10.4% of the remaining gap, so the bar approaches the target
        // over many frames.
        _progressSlider.value = Mathf.SmoothStep(_progressSlider.value, value, Time.fixedDeltaTime * 10);
    }
}
