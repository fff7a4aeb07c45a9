/*
 * Drives the main menu. On start it resets time scale and save state, prepares the background
 * video, and switches input to the UI map. The start and load buttons set the starting animal in
 * GameplaySettings, fade out, and load the main scene after a short delay. The remaining buttons
 * open external pages or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Zenject;

public class MainMenuUI : MonoBehaviour
{
    [Inject] private readonly GameplaySettings _gameplaySetting = default;
    [Inject] private readonly SignalBus _signalBus = default;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager = default;
    [Inject] private readonly Logger _logger = default;
    [Inject] private readonly CustomSceneManager _customSceneManager = default;

    [SerializeField] private SceneName _mainSceneName = default;
    [SerializeField] private VideoPlayer _video = default;
    [SerializeField] private Image _bg = default;

    private const float StartDelay = 0.15f;

    private void Start()
    {
        _logger.Log(LogType.Log, LogCategory.Info, this, $"Loaded Main Menu");
        // Invoke, used below and in the start buttons, runs on scaled time. With a time scale of 0
        // the delayed calls would never fire.
        Time.timeScale = 1;
        _video.Prepare();
        // The static background image stays visible until the video is prepared and playing.
        _video.prepareCompleted += DisappearBackground;
        _saveLoadManager.CleanSavePath(false);
        _saveLoadManager.SetLoadedFlag(false);
        // Switches to the UI action map again one second later, on top of the immediate switch
        // below.
        Invoke("ChangeControll",1f);
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
    }

    private void ChangeControll()
    {
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
    }

    private void DisappearBackground(VideoPlayer vp)
    {
        vp.Play();
        _bg.gameObject.SetActive(false);
    }

    public void StartDemoWithCat()
    {
        _signalBus.Fire(new FadeOutEvent());
        _gameplaySetting.AnimalOnStart = AnimalType.Cat;
        // The IsInvoking guard stops repeated clicks within the 0.15 s delay from queuing several
        // scene loads. The last click's animal choice still wins.
        if(!IsInvoking(nameof(StartScene)))
            Invoke(nameof(StartScene), StartDelay);
    }

    public void StartDemoWithDog()
    {
        _signalBus.Fire(new FadeOutEvent());
        _gameplaySetting.AnimalOnStart = AnimalType.Dog;
        if (!IsInvoking(nameof(StartScene)))
            Invoke(nameof(StartScene), StartDelay);
    }

    public void LoadGame()
    {
        _signalBus.Fire(new FadeOutEvent());
        // AnimalType.None marks a load rather than a new game with a chosen animal.
        _gameplaySetting.AnimalOnStart = AnimalType.None;
        if(!IsInvoking(nameof(StartScene)))
            Invoke(nameof(StartScene), StartDelay);
    }

    public void StartScene()
    {
        _customSceneManager.LoadSceneAsync(_mainSceneName, () => _video.Pause());
    }

    private void PauseVideo()
    {
        _video.Pause();
    }

    /// <summary>
    /// Unlike the buttons above, this overload fades and loads at once, with no delay or duplicate
    /// guard.
    /// </summary>
    public void StartScene(SceneName name)
    {
        _signalBus.Fire(new FadeOutEvent());
        _customSceneManager.LoadSceneAsync(name, () => _video.Pause());
    }

    public void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens an external page in the default browser; the methods below do the same for their own
    /// pages.
    /// </summary>
    public void Whishlist()
    {
        Application.OpenURL("https://store.example/app/main-game/");
    }

    public void Survey()
    {
        Application.OpenURL("https://forms.example/survey");
    }

    public void Discord()
    {
        Application.OpenURL("https://chat.example/invite");
    }

    public void Steam()
    {
        Application.OpenURL("https://community.example/app/main-game/discussions/");
    }

    public void Twitter()
    {
        Application.OpenURL("https://social.example/studio");
    }

    public void Facebook()
    {
        Application.OpenURL("https://social.example/studio-page");
    }

    public void Mail()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }

    public void PuppiesAndKittensDLC()
    {
        Application.OpenURL("https://store.example/app/dlc-one");
        // Clears the UI selection so the clicked button is no longer shown as selected.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    public void HorsesDLC()
    {
        Application.OpenURL("https://store.example/app/dlc-two/");
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }
}
