/*
 * Runs the in-game HUD's "more info" overlay and the small indicators around it. Each frame it
 * counts down the new-dog and new-cat icon timers, drives their animators and reads input to enter
 * or leave the overlay. Entering shows the panel through animator triggers, hides the cursor,
 * locks interaction, pauses the game and tells other HUD parts via a receiver event; leaving
 * undoes each of these. An optional tablet view swaps a set of objects and the equipment, and sets
 * Time.timeScale. The tip icon stays visible while any caller reports an alert, and the
 * tablet-by-default choice travels through the save and load signals.
 */
using UnityEngine;
using Zenject;
using I2.Loc;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class HUDController : MonoBehaviour
{
    #region Dependencies
    
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly AudioClipDataBase _audioDataBase;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;

    #endregion
    
    #region Serialized Variables
    
    /// <summary>
    /// Deactivated while tablet view is on and reactivated when it is off; null entries are
    /// skipped.
    /// </summary>
    [SerializeField] private List<GameObject> _objectsToDisableInTabletView = new List<GameObject>();
    [SerializeField] private GameObject _moreInfoPanel;
    [SerializeField] private GameObject _tipIcon;
    [SerializeField] private Animator _mainAnimator;
    [SerializeField] private Animator _newDogAnimator;
    [SerializeField] private Animator _newCatAnimator;
    [SerializeField] private CanvasGroup _alertCanvasGroup;
    [SerializeField] private AudioSource _generalAudioSource;
    [SerializeField] private Localize _toggleTabletText;
    [SerializeField] private GameObject _toggleTabletViewButton;

    #endregion

    #region Private Variables

    /// <summary>
    /// Distinct callers that currently report an alert; the tip icon is shown while this holds any
    /// entry.
    /// </summary>
    private List<object> _alertCallers = new List<object>();
    /// <summary>
    /// Seconds left before the new-dog icon hides, counted down in CalculateTimeOut.
    /// </summary>
    private float _newDogTimer;
    private float _newCatTimer;
    private bool _showNewDogIcon;
    private bool _showNewCatIcon;
    /// <summary>
    /// Used both as the main animator's Show/Hide trigger and as the bool parameter on the two icon
    /// animators.
    /// </summary>
    private string _show = "Show";
    private string _hide = "Hide";
    private bool _moreInfoMode;
    private bool _tabletViewMode;
    /// <summary>
    /// The toggle button's label names the view it would switch to, so tablet view shows the
    /// classic term and vice versa.
    /// </summary>
    private string _tabletViewTerm = "HUD/Button/Tablet view";
    private string _classicViewTerm = "HUD/Button/Classic view";
    /// <summary>
    /// Whether entering more info mode opens tablet view directly; changed by ToggleTabletView and
    /// kept in save data.
    /// </summary>
    private bool _tabletEnabledByDefault = true;

    #endregion
    
    private void Awake()
    {
        // The tip starts hidden until an alert arrives.
        HideEQTip();
    }
    
    private void OnEnable()
    {
        // Unscaled time keeps the HUD animating while Time.timeScale is 0, which UpdateTabletView
        // sets outside tablet view.
        _mainAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        _signalBus.Subscribe<CloseMoreInfoModeEvent>(ExitMoreInfoMode);
        _signalBus.Subscribe<HUDAlertStateChanged>(AlertChanged);
        
        _signalBus.Subscribe<SaveGameEvent>(SaveHudSettings);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadHudSettings);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<CloseMoreInfoModeEvent>(ExitMoreInfoMode);
        _signalBus.Unsubscribe<HUDAlertStateChanged>(AlertChanged);
        
        _signalBus.Unsubscribe<SaveGameEvent>(SaveHudSettings);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadHudSettings);
    }

    private void Update()
    {
        // Timers run first so SetAnimators reads this frame's show flags.
        CalculateTimeOut();
        SetAnimators();
        ListeningInput();
    }

    private void FixedUpdate()
    {
        if (!_mainAnimator.isActiveAndEnabled) return;
        
        if (_mainAnimator.IsInTransition(0)) return;
        
        // Hiding takes two steps: ExitMoreInfoMode fires the Hide trigger, and the panel is
        // deactivated only here, once the animator has settled in the hidden state.
        if (_mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("More Info Hidden"))
        {
            _moreInfoPanel.SetActive(false);
        }
    }

    private void ListeningInput()
    {
        if (_player.UsableMode)
            return;
        
        if (_player.IsProjecting())
            return;

        // The exact-type check means a subclass of CameraInfo does not block input here.
        if ((_player.HeldInteractable() != null) &&
            (_player.HeldInteractable().GetType() == typeof(CameraInfo)) &&
            (_player.HeldInteractable().GetComponent<CameraInfo>()._closeToEyes))
        {
            return;
        }

        if (!_moreInfoMode && _inputData.HUDMoreInfoPressed)
        {
            EnterMoreInfoMode(true);
            // Returning here stops the exit check from running in the same frame, which would
            // close the mode right after opening it if an exit key were also pressed.
            return;
        }

        if (_moreInfoMode)
        {
            if (_inputData.HUDMoreInfoUIPressed || _inputData.ExitUIPressed)
            {
                ExitMoreInfoMode();
            }
        }
    }

    public void EnterMoreInfoMode(bool canEnterTablet)
    {
        // A panel that is still active, for example during its hide animation, is sent back to
        // Show with any pending Hide cleared; an inactive panel is just switched on.
        if (_moreInfoPanel.activeInHierarchy)
        {
            _mainAnimator.ResetTrigger(_hide);
            _mainAnimator.SetTrigger(_show);
        }
        else
        {
            _moreInfoPanel.SetActive(true);
        }
        
        HideInfo();
        
        _generalAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_More_Info_On_Off);
        _generalAudioSource.Play();
        _signalBus.Fire(new ChangeCursorEvent {Cursor = CursorType.Hidden});
        _signalBus.Fire(new ToggleInteractionEvent {Lock = true});
        _signalBus.Fire(new PauseEvent {PauseGame = true, caller = this});
        _signalBus.Fire(new ToggleMoreInfoModeReceiverEvent{Enable = true});

        // When canEnterTablet is false the toggle button is hidden and tablet view is not
        // considered.
        if (canEnterTablet)
        {
            if (!_shelterDatabase.TabletAvailable)
            {
                _toggleTabletViewButton.SetActive(false);
            }
            else
            {
                _toggleTabletViewButton.SetActive(true);   
            }

            // Example: tablet available and default true gives tablet view with the "Classic view"
            // label; otherwise the panel opens classic with the "Tablet view" label.
            if (_shelterDatabase.TabletAvailable && _tabletEnabledByDefault)
            {
                ActivateTabletView();
                _toggleTabletText.Term = _classicViewTerm;
            }
            else
            {
                _toggleTabletText.Term = _tabletViewTerm;
            }
        }
        else
        {
            _toggleTabletViewButton.SetActive(false);
        }
        
        // Alerts stay hidden while the overlay is open and return in ExitMoreInfoMode.
        _alertCanvasGroup.alpha = 0;
        _moreInfoMode = true;
    }

    public void ExitMoreInfoMode()
    {
        // Clearing Show stops a pending trigger from reopening the panel after Hide.
        _mainAnimator.ResetTrigger(_show);
        if (!_tabletViewMode)
        {
            _mainAnimator.SetTrigger(_hide);
        }
        else
        {
            // In tablet view there is no hide animation to wait for, so the panel is switched off
            // at once.
            _moreInfoPanel.SetActive(false);
        }

        // Does nothing if tablet view is already off.
        DisableTabletView();
        
        _generalAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_More_Info_On_Off);
        _generalAudioSource.Play();
        _signalBus.Fire(new ChangeCursorEvent {Cursor = CursorType.Normal});
        _signalBus.Fire(new ToggleInteractionEvent {Lock = false});
        _signalBus.Fire(new PauseEvent {PauseGame = false, caller = this});
        _signalBus.Fire(new ChangeCursorUIEvent {Cursor = CursorUIType.Hidden});
        _signalBus.Fire(new ToggleMoreInfoModeReceiverEvent{Enable = false});
        // Interaction was locked while in the mode, so the player's focus target is refreshed.
        _player.GetPlayerFocus().RefreshFocus();
        _alertCanvasGroup.alpha = 1;
        _moreInfoMode = false;
    }

    /// <summary>
    /// Unlike ToggleTabletView, this does not change the stored default.
    /// </summary>
    public void ActivateTabletView()
    {
        if (_tabletViewMode || !_shelterDatabase.TabletAvailable) return;

        _tabletViewMode = true;
        UpdateTabletView(true);
    }
    
    public void DisableTabletView()
    {
        if (!_tabletViewMode || !_shelterDatabase.TabletAvailable) return;
        
        _tabletViewMode = false;
        UpdateTabletView(false);
    }

    public void ToggleTabletView()
    {
        if (!_shelterDatabase.TabletAvailable) return;
        
        _tabletViewMode = !_tabletViewMode;
        // The toggled state becomes the default, so the next entry into more info mode and the
        // save file use the same view.
        _tabletEnabledByDefault = _tabletViewMode;
        UpdateTabletView(_tabletViewMode);
    }

    private void UpdateTabletView(bool activate)
    {
        // Time scale follows _tabletViewMode, which each caller sets to the value of activate just
        // before: 1 in tablet view, 0 otherwise.
        if (_tabletViewMode)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 0;
        }
        
        foreach (GameObject obj in _objectsToDisableInTabletView)
        {
            if (obj != null)
            {
                obj.SetActive(!activate);
            }
        }

        if (activate)
        {
            _equipment.HardHide();
            _toggleTabletText.Term = _classicViewTerm;
            
        }
        else
        {
            _equipment.HardShow();
            _toggleTabletText.Term = _tabletViewTerm;
        }

        _signalBus.Fire(new ToggleTabletEvent(){TurnOn = activate});
    }
    
    private void SetAnimators()
    {
        // Icon objects are only switched on here; hiding an icon is left to its animator's Show
        // bool.
        if (!_newDogAnimator.gameObject.activeSelf && _showNewDogIcon)
        {
            _newDogAnimator.gameObject.SetActive(true);
        }
        
        if (!_newCatAnimator.gameObject.activeSelf && _showNewCatIcon)
        {
            _newCatAnimator.gameObject.SetActive(true);
        }
        
        if (_newDogAnimator.isActiveAndEnabled)
        {
            _newDogAnimator.SetBool(_show, _showNewDogIcon);
        }
        
        if (_newCatAnimator.isActiveAndEnabled)
        {
            _newCatAnimator.SetBool(_show, _showNewCatIcon);
        }
    }

    private void AlertChanged(HUDAlertStateChanged myEvent)
    {
        // Callers act as a set. Example: A and B alert, then A clears and the icon stays; once B
        // clears, the icon hides. Repeated alerts from one caller count once, and a clear from an
        // unknown caller changes nothing.
        if (myEvent.Alerted)
        {
            if (!_alertCallers.Contains(myEvent.Caller))
            {
                _alertCallers.Add(myEvent.Caller);
            }
            
            if (_alertCallers.Count > 0)
            {
                ShowEQTip();
            }
        }
        else
        {
            if (_alertCallers.Contains(myEvent.Caller))
            {
                _alertCallers.Remove(myEvent.Caller);
            }
            
            if (_alertCallers.Count == 0)
            {
                HideEQTip();
            }
        }
    }

    private void ShowEQTip()
    {
        _tipIcon.SetActive(true);
    }
    
    private void HideEQTip()
    {
        _tipIcon.SetActive(false);
    }

    /// <summary>
    /// Meant for StartCoroutine: it yields frameCount frames, then shows the alert group; zero or
    /// less shows it on the first step.
    /// </summary>
    public IEnumerator EnableVerticalGroup(int frameCount = 1)
    {
        while (frameCount > 0)
        {
            frameCount--;
            yield return null;
        }

        _alertCanvasGroup.alpha = 1;
    }

    private void CalculateTimeOut()
    {
        // Example: timer 0.1 with deltaTime 0.2 ends at -0.1, stops counting and hides the icon.
        _newDogTimer -= _newDogTimer > 0 ? Time.deltaTime : 0;
        _showNewDogIcon = _newDogTimer > 0;
        _newCatTimer -= _newCatTimer > 0 ? Time.deltaTime : 0;
        _showNewCatIcon = _newCatTimer > 0;
    }

    public void HideInfo()
    {
        // Empties each tooltip slot and clears the tooltip target.
        _signalBus.Fire(new SetTooltipEvent(TooltipType.Left, ""));
        _signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, ""));
        _signalBus.Fire(new SetTooltipEvent(TooltipType.Name, ""));
        _signalBus.Fire(new SetTooltipEvent(TooltipType.Right, ""));
        _signalBus.Fire(new PassTooltipTargetEvent(){Target = null});
    }

    private void SaveHudSettings()
    {
        var data = new HUDSettingsSave();

        // Only the default choice is saved, not whether tablet view is open right now.
        data.UsesTabletByDefault = _tabletEnabledByDefault;

        _saveLoadManager.SaveData.HudSettingsSave = data;
    }

    private void LoadHudSettings()
    {
        // A save without HUD settings keeps the current default.
        if (_saveLoadManager.SaveData.HudSettingsSave == null) return;

        _tabletEnabledByDefault = _saveLoadManager.SaveData.HudSettingsSave.UsesTabletByDefault;
    }
}
