/*
 * Runs the in-game pause menu. Exit input pauses: outside build and computer modes it blocks the
 * player and switches to the UI action map, then pauses the game, shows the normal cursor, hides
 * sound indicators, silences non-UI audio and plays the Pause animation. Resume plays the Resume
 * animation and schedules UnpauseGame three seconds later, and _unPausing makes the menu ignore
 * input in between. UnpauseGame reverses the pause steps. Signals from other systems update the
 * mode flags, block resuming or pausing and mark saves, and the save, load and exit buttons go
 * through the save manager and confirmation dialogs.
 */
using UnityEngine;
using I2.Loc;
using System.IO;
using UnityEngine.SceneManagement;
using Zenject;

public class PauseMenu : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly InputData _input;
    [Inject] private readonly SaveLoadGameManager _saveLoadSystem;
    [Inject] private readonly GameTimeController _gameTime;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _saveGameToFilePanel;
    [SerializeField] private LocalizationParamsManager _locParamManager;
    
    /// <summary>
    /// These are the animator trigger names for opening and closing the menu.
    /// </summary>
    private string _pause = "Pause";
    private string _resume = "Resume";
    /// <summary>
    /// Set from Resume until UnpauseGame runs, so input can neither pause nor resume while the menu
    /// is closing.
    /// </summary>
    private bool _unPausing;
    private bool _inBuildMode;
    private bool _inComputerMode;
    private bool _blockedExit;
    private bool _allowToPause = true;
    /// <summary>
    /// Set by SaveGameEvent and cleared once the saved notification has been sent on unpause.
    /// </summary>
    private bool _showSaveNotification;

    private void OnEnable()
    {
        _signalBus.Subscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Subscribe<OnComputerModeChangedEvent>(OnComputerModeChanged);
        _signalBus.Subscribe<BlockExitPauseMenuEvent>(ToogleExitPauseMenu);
        _signalBus.Subscribe<ToggleAllowToPauseEvent>(ToggleAllowToPause);
        _signalBus.Subscribe<SaveGameEvent>(RefreshSaveText);
        _signalBus.Subscribe<SaveGameEvent>(ShowSaveNotification);
        
        // Refreshing on enable fills the save label before any signal arrives.
        RefreshSaveText();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Unsubscribe<OnComputerModeChangedEvent>(OnComputerModeChanged);
        _signalBus.Unsubscribe<BlockExitPauseMenuEvent>(ToogleExitPauseMenu);
        _signalBus.Unsubscribe<ToggleAllowToPauseEvent>(ToggleAllowToPause);
        _signalBus.Unsubscribe<SaveGameEvent>(RefreshSaveText);
        _signalBus.Unsubscribe<SaveGameEvent>(ShowSaveNotification);
    }

    private void Update()
    {
        InputListener();
    }

    private void ToogleExitPauseMenu(BlockExitPauseMenuEvent myEvent)
    {
        _blockedExit = myEvent.Toggle;
    }

    private void OnBuildModeChanged(BuildModeChangedEvent buildModeChangedEvent)
    {
        _inBuildMode = buildModeChangedEvent.Mode != BuildModeState.Off;
    }
    
    private void OnComputerModeChanged(OnComputerModeChangedEvent onComputerModeChangedEvent)
    {
        _inComputerMode = onComputerModeChangedEvent.Enabled;
    }

    private void InputListener()
    {
        if (_unPausing)
            return;
        if (!_allowToPause)
            return;
        // Exit is checked before exit-UI, so a frame with both pressed pauses rather than resumes.
        if (_input.ExitPressed)
        {
            PauseGame();
            return;
        }
        // PausedByThis keeps exit-UI from resuming a pause that another caller started.
        if (_input.ExitUIPressed && _gameTime.PausedByThis(this))
            Resume();
    }

    public void LoadGame()
    {
        _saveLoadSystem.LoadGameOnStart();
    }

    private void PauseGame()
    {
        if (!_allowToPause)
            return;
        
        // UnpauseGame checks the same condition before undoing the player block and the map
        // switch.
        if(!_inBuildMode && !_inComputerMode)
        {
            _signalBus.Fire(new BlockPlayerEvent(true, this, true));
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        }
        _signalBus.Fire(new PauseEvent(){PauseGame = true, caller = this});
        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Normal});
        _signalBus.Fire(new ToggleShowHideAllSoundIndicatorsEvent(){AreIndicatorsVisible = false});
        StopSoundEffects();
        EnablePauseMenu();
    }

    public void RefreshSaveText()
    {
        var text = LocalizationManager.GetTranslation(TranslationKeys.NewFileButton);
        if (!string.IsNullOrEmpty(_saveLoadSystem.FilePathToloadOnStart))
        {
            // An autosave path returns early and leaves the label parameter at its previous value.
            if (Path.GetFileNameWithoutExtension(_saveLoadSystem.FilePathToloadOnStart) == "Auto_save")
                return;
            // If the path is set but its file is gone, the label keeps the new-file text. A path
            // ending in Farm.sav shows "Farm", quotes included.
            if (File.Exists(_saveLoadSystem.FilePathToloadOnStart))
                text = '\"'+ Path.GetFileNameWithoutExtension(_saveLoadSystem.FilePathToloadOnStart) + '\"';
        }
        _locParamManager.SetParameterValue(TranslationKeys.SaveFileKey, text);
    }
    
    public void EnablePauseMenu()
    {
        _animator.SetTrigger(_pause);
    }

    public void Resume()
    {
        if (_blockedExit)
            return;
        _animator.SetTrigger(_resume);
        _unPausing = true;
        // Invoke looks the method up by name, so renaming UnpauseGame stops this delayed call from
        // finding it.
        Invoke("UnpauseGame", 3.0f);
    }

    public void UnpauseGame()
    {
        // Cancelling first means that after a direct call, such as the one from ExitToMenu, the
        // scheduled call does not also run.
        CancelInvoke("UnpauseGame");

        if(!_inBuildMode && !_inComputerMode)
        {
            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            _signalBus.Fire(new UndoInputActionMapEvent(this));
        }
        _signalBus.Fire(new ChangeCursorUIEvent());
        _signalBus.Fire(new PauseEvent(){PauseGame = false, caller = this});
        _signalBus.Fire(new ToggleShowHideAllSoundIndicatorsEvent(){AreIndicatorsVisible = true});
        _signalBus.Fire(new RefreshPlayerFocusEvent());
        PlayAmbientSounds();
        _unPausing = false;
        
        // The saved notification waits until the menu has closed and is then sent once.
        if (_showSaveNotification)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.GameSaved));
            _showSaveNotification = false;
        }
    }

    public void ExitToMainMenu()
    {
        // ExitToMenu runs only if the player confirms. During the tutorial the dialog uses a
        // different warning message.
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.AskLeaveGameTitle,
            NotificationKey = _gameplaySettings.DuringTutorial ? TranslationKeys.AskLeaveGameTutorial : TranslationKeys.AskLeaveGame,
            PositiveAction = ExitToMenu
        });
    }

    private void ExitToMenu()
    {
        // Unpausing first fires the unpause, input and player-block signals before the scene is
        // replaced.
        UnpauseGame();
        _signalBus.Fire<FadeOutEvent>();
        
        _saveLoadSystem.CleanSavePath(false);
        _signalBus.Fire(new OnExitSceneEvent());
        // Single mode unloads the current scenes, which is why OnExitSceneEvent is fired just
        // before, while its listeners still exist.
        SceneManager.LoadScene("Main Menu", LoadSceneMode.Single);
    }
    public void ExitGame()
    {
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.AskLeaveGameTitle,
            NotificationKey = _gameplaySettings.DuringTutorial ? TranslationKeys.AskLeaveGameTutorial : TranslationKeys.AskLeaveGame,
            PositiveAction = ExitGameToSystem
        });
    }
    private void ExitGameToSystem()
    {
        Application.Quit();
    }

    private void ToggleAllowToPause(ToggleAllowToPauseEvent allow)
    {
        // The label is refreshed on every toggle, whichever way it goes.
        RefreshSaveText();
        _allowToPause = allow.Allow;
    }

    public void SaveToLastLoadedFile()
    {
        // File.Exists returns false for a null or empty path, so with no loaded file the save-as
        // panel opens.
        if (!File.Exists(_saveLoadSystem.FilePathToloadOnStart))
        {
            _saveGameToFilePanel.SetActive(true);
        }
        else if (Path.GetFileNameWithoutExtension(_saveLoadSystem.FilePathToloadOnStart) == "Auto_save")
        {
            // Here Auto_save is not overwritten; the player goes to the save-as panel instead.
            _saveGameToFilePanel.SetActive(true);
        }
        else
        {
            _saveLoadSystem.SaveDataGameToLastLoaded();
            // A direct save closes the menu through Resume, while the panel branches leave the
            // menu open.
            Resume();
        }
    }

    private void StopSoundEffects()
    {
        // FindObjectsOfType returns only active objects, so audio on inactive objects is left as
        // it is.
        var audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        
        for (int i = 0; i < audioSources.Length; i++)
        {
            // UI-layer sources keep playing. Enviroment-layer sources are paused, which keeps
            // their position, and all other sources are stopped.
            if (audioSources[i].gameObject.layer != LayerMask.NameToLayer("UI"))
            {
                if (audioSources[i].gameObject.layer == LayerMask.NameToLayer("Enviroment"))
                {
                    audioSources[i].Pause();
                }
                else 
                {
                    audioSources[i].Stop();
                }
            }
        }
    }

    private void PlayAmbientSounds()
    {
        var audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        
        for (int i = 0; i < audioSources.Length; i++)
        {
            // Play is called on every active Enviroment-layer source, whether or not it was
            // playing before the pause.
            if (audioSources[i].gameObject.layer == LayerMask.NameToLayer("Enviroment"))
                audioSources[i].Play();
        }
    }

    private void ShowSaveNotification()
    {
        _showSaveNotification = true;
    }
}
