/*
 * Saves the game on a timer whose interval comes from the auto-save option in the game settings,
 * re-read at Start and on every SaveSettingsEvent. Update adds frame time only while saving is
 * unlocked and auto-save is on. Once the interval passes it resets the timer and saves. The horse
 * riding or park scene manager handles the save when that scene is loaded, SaveLoadGameManager
 * does otherwise, and a saved notification follows.
 */
using UnityEngine;
using Zenject;

public class AutoSave : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField] private float _autoSaveTimeInSeconds = 300;
    [SerializeField] private string _autoSaveFileName = "Auto_save";
    
    /// <summary>
    /// Inspector switch that triggers one save on the next unblocked, enabled frame and then clears
    /// itself.
    /// </summary>
    [SerializeField] private bool _forceAutoSave;
    
    #endregion

    #region Dependencies

    [Inject] private SaveLoadGameManager _saveLoadGameManager;
    [Inject] private GameplaySettings _gamePlaySettings;
    [Inject] private GameSetting _gameSetting;
    [Inject] private SignalBus _signalBus;
    [Inject] private ParkManager _parkManager;
    [Inject] private HorseRidingSceneManager _horseRidingSceneManager;

    #endregion

    #region Members

    private float _timer;
    private const float _minAutoSaveTime = 60; //Change this variable if you want to change smallest autosave time
    private const float _maxAutoSaveTime = 1800; // maximum autosave time
    private bool _autoSaveEnabled = true;

    #endregion

    #region Unity Methods

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveSettingsEvent>(RefreshTimer);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveSettingsEvent>(RefreshTimer);
    }

    private void Start()
    {
        RefreshTimer();
    }

    private void Update()
    {
        Timer();
    }

    #endregion

    #region AutoSave Systems

    private void RefreshTimer() => SetTimer(_gameSetting.CurrentSetting.AutoSave);

    /// <summary>
    /// The enabled flag is set to true first, so only option 0 leaves auto-save off; any ID outside
    /// 0 to 4 falls back to the 60-second minimum.
    /// </summary>
    private void SetTimer(int id)
    {
        _autoSaveEnabled = true;
        // Changing the interval keeps the time already counted: with 400 seconds counted,
        // switching from 600 to 300 saves on the next frame.
        switch (id)
        {
            case 0: // OFF
                _autoSaveEnabled = false;
                return;
            
            case 1: //SetTime = 60
                _autoSaveTimeInSeconds = _minAutoSaveTime;
                return;
            case 2: //SetTime = 300
                _autoSaveTimeInSeconds = 300;
                return;
            case 3: //SetTime = 600
                _autoSaveTimeInSeconds = 600;
                return;
            case 4: //SetTime = 1800
                _autoSaveTimeInSeconds = _maxAutoSaveTime;
                return;
            
            default:
                _autoSaveTimeInSeconds = _minAutoSaveTime;
                break;
        }
    }

    private void Timer()
    {
        // While saving is locked the timer does not advance, so locked time does not count toward
        // the interval.
        if (_gamePlaySettings.BlockedSave.Locked)
            return;
        
        if (_autoSaveEnabled == false)
        {
            return;
        }

        _timer += Time.deltaTime;


        if (_forceAutoSave || _timer >= _autoSaveTimeInSeconds)
        {
            _timer = 0;
            SaveGame();
            _forceAutoSave = false;
        }
    }

    private void SaveGame()
    {
        if (!_gamePlaySettings.BlockedSave.Locked)
        {
            // These two scenes first write their scene data under the auto-save name and then hand
            // their own save data to the manager instead of using the manager's default save.
            if (Constants.CompareToCurrentScene(SceneName.HorseRiding))
            {
                _horseRidingSceneManager.SaveHorseScene(_autoSaveFileName);
                _saveLoadGameManager.SaveDataGame(_horseRidingSceneManager.GetSaveData(), _autoSaveFileName);
            }
            else if (Constants.CompareToCurrentScene(SceneName.Park))
            {
                _parkManager.SaveParkScene(_autoSaveFileName);
                _saveLoadGameManager.SaveDataGame(_parkManager.GetSaveData(), _autoSaveFileName);
            }
            else
            {
                
                _saveLoadGameManager.SaveGame(_autoSaveFileName);
            }
            
            // The notification is fired after whichever save branch ran.
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.GameSaved));
        }
    }
    #endregion
}
