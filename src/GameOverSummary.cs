/*
 * Waits for the shelter shutdown signal, then shows a game-over panel once the player is back in
 * ordinary play; it can also load the main menu behind a progress screen. OnGameOver starts a
 * repeating half-second check that calls ShowGameOver until CantShowInfo lets it through.
 * ShowGameOver then stops the repetition, blocks the player, pauses the game, locks interaction
 * and plays the Show trigger. Projecting start and end signals set a flag that gates keyboard
 * handling in Update. GoToMainMenu unpauses the game before starting the async load coroutine.
 */
using Game.Build.State;
using Game.Player;
using Signals;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class GameOverSummary : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly InputData _input;
    [Inject]
    private readonly PlayerHandle _player;
    [Inject]
    private readonly BuildMode _buildMode;
    [Inject]
    private readonly GameTimeController _timeManager;

    [Header("Main")]
    [SerializeField]
    private Animator _animator;

    [Header("Loading")]
    [SerializeField]
    private GameObject _sceneLoadingScreen;
    [SerializeField]
    private Slider _progressSlider;
    [SerializeField]
    private TextMeshProUGUI _loadingText;

    private bool _keysBlocked;
    private bool _gameOver;
    /// <summary>
    /// Used as both the first delay and the repeat interval of the ShowGameOver retry loop, in
    /// seconds.
    /// </summary>
    private const float _delayInfoTime = 0.5f;

    private const string _show = "Show";
    private const string _hide = "Hide";

    private void Start()
    {

    }
    private void OnEnable()
    {
        _signalBus.Subscribe<ShelterShutDown>(OnGameOver);
        _signalBus.Subscribe<EndProjectingEvent>(UnblockKeys);
        _signalBus.Subscribe<StartProjectingEvent>(BlockKeys);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ShelterShutDown>(OnGameOver);
        _signalBus.Unsubscribe<StartProjectingEvent>(BlockKeys);
        _signalBus.Unsubscribe<EndProjectingEvent>(UnblockKeys);
    }

    private void Update()
    {
        ProcessInput();
    }

    public void GoToMainMenu()
    {
        _signalBus.Fire(new PauseEvent()
        {
            PauseGame = false,
            caller = this
        });

        StartCoroutine(LoadAsyncScene("Main Menu"));
    }

    private void BlockKeys()
    {
        _keysBlocked = true;
    }
    private void UnblockKeys()
    {
        _keysBlocked = false;
    }
    private void ShowGameOver()
    {
        if (CantShowInfo())
            return;

        // Stops the repetition started in OnGameOver; without it, the panel would be shown and the
        // game paused again every half second.
        CancelInvoke("ShowGameOver");

        _signalBus.Fire(new BlockPlayerEvent(true,this));
        _signalBus.Fire(new PauseEvent()
        {
            PauseGame = true,
            caller = this
        });

        _signalBus.Fire(new ToggleInteractionEvent()
        {
            Lock = true
        });

        _animator.SetTrigger(_show);
    }
    /// <summary>
    /// Returns true while time is stopped, the player is in usable mode, build mode is on, or input
    /// is on a non-player action map, so the panel waits for ordinary play.
    /// </summary>
    private bool CantShowInfo()
    {
        if (_timeManager.TimeIsStopped()) return true;

        if (_player.UsableMode) return true;

        if (_buildMode.BuildModeState != BuildModeState.Off) return true;

        if (_input.ActionMap != ActionMap.Player) return true;

        return false;
    }
    private void OnGameOver()
    {
        // The flag means repeated shutdown signals start only one retry loop.
        if (!_gameOver)
        {
            InvokeRepeating("ShowGameOver", _delayInfoTime, _delayInfoTime);
        }

        _gameOver = true;
    }
    private void ProcessInput()
    {
        if (_keysBlocked) return;

        if (_input.ActionMap != ActionMap.Player) return;

        if (Keyboard.current.gKey.wasPressedThisFrame)
        {
          
        }

    }

    IEnumerator LoadAsyncScene(string name)
    {
        _sceneLoadingScreen.SetActive(true);

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name);
        // Holding activation keeps the current scene until the bar is full; while activation is
        // held, Unity reports progress only up to 0.9.
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            if (asyncLoad.progress >= 0.9f)
            {
                MoveProgessBarTo(1);
                _loadingText.text = "Completed";

                // Activation waits until the smoothed bar has nearly reached 1, not merely until
                // loading reaches 0.9.
                if (_progressSlider.value >= 0.99f)
                {
                    asyncLoad.allowSceneActivation = true;
                }
            }
            else
            {
                // Maps the 0 to 0.9 progress range onto the full bar; for example, progress 0.45
                // gives a target of 0.5.
                MoveProgessBarTo(asyncLoad.progress / 0.9f);
            }

            yield return null;
        }
    }

    private void MoveProgessBarTo(float value)
    {
        // Each frame moves the bar part of the way to the target. With a fixed timestep of 0.02, t
        // is 0.2, which SmoothStep eases to 0.104, so about a tenth of the remaining gap closes
        // per frame.
        _progressSlider.value = Mathf.SmoothStep(_progressSlider.value, value, Time.fixedDeltaTime * 10);
    }
}
