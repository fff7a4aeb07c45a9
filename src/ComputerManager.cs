/*
 * Runs a computer the player can step into to adopt animals or open build mode. Use calls
 * EnterComputer, which locks the player's interactions, saves and hides the task list, and fires
 * signal bus events to switch input to the UI map, block the player and announce
 * OnComputerModeChangedEvent. EnterComputerMode reacts to that event only when it names this
 * GameObject, and then turns the canvas and camera on or off. LogOut reverses these steps and
 * moves the player to _playerPoint. Adoption runs SelectAnimalToAdopt, then Adopt, then the name
 * panel's callback NameChosenTakeAnimal, then TakeAnAnimal. _buildModeEnabled stops Update from
 * logging out while build mode is open and for 0.5 s after it closes.
 */
using System;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UnityEngine.Events;

public class ComputerManager : Interactable
{
    /// <summary>
    /// Each _use flag turns off one part of the behaviour. _useComputerCamera controls the camera
    /// toggle, _usePlayerTeleport the move to _playerPoint, and _useExitCanvas showing the exit
    /// canvas on entry. _useAsInteractable controls the base Interactable calls, the input map,
    /// cursor and player-block events, the exit log line, and the key-driven logout in Update.
    /// </summary>
    [SerializeField] private bool _useComputerCamera = true;
    [SerializeField] private bool _usePlayerTeleport = true;
    [SerializeField] private bool _useAsInteractable = true;
    [SerializeField] private bool _useExitCanvas = true;
    
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly BuildMode _buildMode;
    [Inject] private readonly ShelterDatabase _shelterDatabse;
    [Inject] private readonly GameTimeController _gameTime;
    
    [Inject] private readonly AnimalsToTake _animalsToAdopt;
    [Inject] private readonly AdoptionManager _takeIn;

    [Inject] private readonly Logger _logger;
    
    /// <summary>
    /// Set by SelectAnimalToAdopt, read by Adopt and TakeAnAnimal, and cleared to null after a
    /// take-in.
    /// </summary>
    [SerializeField] private AnimalToTakeInfo _selectedAnimalToAdopt;
    [SerializeField] private SetPetNamePanel _setPetNamePanel;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private GameObject _camera;
    [SerializeField] private Button _takeInButton;
    [SerializeField] private Transform _playerPoint;
    [SerializeField] private GameObject _exitOnClickCanvas;
    [SerializeField] private Canvas _screen;

    [SerializeField] private SoundID _turnOnSound;
    [SerializeField] private SoundID _turnOffSound;
    private SoundPlayer _soundPlayer;

    /// <summary>
    /// True from EnterComputer until LogOut. Update logs out only while this is true.
    /// </summary>
    public bool Using { get; private set; } = false;
    public Transform PlayerPoint => _playerPoint;

    /// <summary>
    /// Holds the task visibility from before entering so LogOut can restore it. Its default of true
    /// means a LogOut with no prior entry shows the tasks.
    /// </summary>
    private bool _tasksVisibleSavedSetting = true;
    
    private void Update()
    {
        // While game time is stopped, no input is read here, so a pause cannot trigger a logout.
        if (_gameTime.TimeIsStopped())
            return;
        
        if (_useAsInteractable)
        {
            // && binds tighter than ||, so this reads as (secondary interaction and not build
            // mode) or ExitUIPressed. The inner check then rejects build mode for both cases:
            // ExitUIPressed with _buildModeEnabled true passes here but does not log out.
            if (_inputData.InteractionSecondaryPressed && _buildModeEnabled == false || _inputData.ExitUIPressed)
            {
                if (Using == true && _buildModeEnabled == false)
                {
                    LogOut();
                }
            }
        }
    }

    private void Start()
    {
        _soundPlayer = GetComponent<SoundPlayer>();
    }

    protected override void OnEnable()
    {
        // Only the base Interactable subscriptions depend on _useAsInteractable. The signal bus
        // subscriptions are always made, and OnDisable removes them in the same way.
        if (_useAsInteractable)
            base.OnEnable();

        _signalBus.Subscribe<OnComputerModeChangedEvent>(EnterComputerMode);
        _signalBus.Subscribe<BuildModeChangedEvent>(OnBuildModeChanged);
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<OnComputerModeChangedEvent>(EnterComputerMode);
        _signalBus.Unsubscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        if (_useAsInteractable)
            base.OnDisable();
    }

    public void SelectAnimalToAdopt(AnimalToTakeInfo animal, bool selected, bool ableToTakeAPet)
    {
        // Selecting stores the animal and sets the take-in button to ableToTakeAPet. Deselecting
        // only clears the selection and leaves the button as it was.
        if (selected)
        {
            _selectedAnimalToAdopt = animal;
            if (ableToTakeAPet == true)
            {
                _takeInButton.interactable = true;
            }
            else
            {
                _takeInButton.interactable = false;
            }
        }
        else
        {
            _selectedAnimalToAdopt = null;
        }
    }

    public void Adopt()
    {
        // Without a selection or a non-empty name, Adopt does nothing.
        if (_selectedAnimalToAdopt == null)
            return;
        
        if(String.IsNullOrEmpty(_selectedAnimalToAdopt.Name))
            return;

        // Enum.Parse throws ArgumentException if Type is not an AnimalType name.
        AnimalType type = (AnimalType)Enum.Parse(typeof(AnimalType), _selectedAnimalToAdopt.Type);

        if (_gameplaySettings.BlockAnimalDisease && _selectedAnimalToAdopt.IsSick == true)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NotAvailableInTutorial));
            return;
        }
        
        if (_shelterDatabse.AbleToTakeAnimal(type))
        {
            // Clearing the listeners first means repeated Adopt calls leave a single
            // NameChosenTakeAnimal handler, so one confirm takes the animal once.
            _setPetNamePanel.OnNameChangeApplied.RemoveAllListeners();
            _setPetNamePanel.OnNameChangeApplied.AddListener(NameChosenTakeAnimal);
            // The panel opens with the current name. The name the player confirms comes back
            // through NameChosenTakeAnimal.
            _setPetNamePanel.SetDefault(_selectedAnimalToAdopt.Name);
            _setPetNamePanel.Show();
            
            _logger.Log(LogType.Log, "Computer Manager", this, $"{_selectedAnimalToAdopt.Type} named: \"{_selectedAnimalToAdopt.Name}\" " +
                                                               $"AVAILABLE for adoption.");
        }
        else
        {
            // With no room for this type, the player only gets a notification, and the selection
            // stays set.
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.HaveToBuyMoreCages));
            
            _logger.Log(LogType.Log, "Computer Manager", this, $"{_selectedAnimalToAdopt.Type} named: \"{_selectedAnimalToAdopt.Name}\" " +
                                                               $"CAN'T be adopted - NOT ENOUGH CAGES.");
        }
    }

    public void NameChosenTakeAnimal(string name)
    {
        // The confirmed name replaces the animal's name before TakeAnAnimal passes the animal on.
        _selectedAnimalToAdopt.Name = name;
        TakeAnAnimal();
    }

    public void TakeAnAnimal()
    {
        if (_selectedAnimalToAdopt == null)
        {
            Debug.LogError("Selected animal is null");
            return;
        }

        // The animal is taken off _animalsToAdopt before the take-in is announced.
        // PassAnimalToTakeInEvent is fired between two list-update events, with true before it and
        // false after it.
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.TakeAnAnimal});
        

        if(_animalsToAdopt != null)
            _animalsToAdopt.RemoveAnimal(_selectedAnimalToAdopt);
        
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent(true));
        _signalBus.Fire(new PassAnimalToTakeInEvent
        {AnimalToTake = _selectedAnimalToAdopt});
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent(false));
        
        _logger.Log(LogType.Log, "Computer Manager", this, $"{_selectedAnimalToAdopt.Type} named: \"{_selectedAnimalToAdopt.Name}\" " +
                                                           $"ADDED to the shelter database.");
        
        // Clearing the selection makes a repeated Adopt return at its null check and a repeated
        // TakeAnAnimal log an error and return.
        _selectedAnimalToAdopt = null;
    }

    private void EnterComputerMode(OnComputerModeChangedEvent computerModeEvent)
    {
        // Every computer receives this event, so each one acts only on events that carry its own
        // GameObject. EnterComputer and LogOut fire it with gameObject so that this handler runs
        // for this computer.
        if (ReferenceEquals(computerModeEvent.Computer, gameObject) == false)
            return;
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent(true));
        // The screen's UI accepts raycasts and input only while computer mode is on.
        _canvasGroup.blocksRaycasts = computerModeEvent.Enabled;
        _canvasGroup.interactable = computerModeEvent.Enabled;
        
        if(_useComputerCamera)
            _camera.SetActive(computerModeEvent.Enabled);

        computerModeEvent.Computer = null;
    }

    public void LogOut()
    {
        if(_useAsInteractable)
            OnDrop();
        
        // The exit canvas is hidden on every logout, even when _useExitCanvas kept it from being
        // shown on entry.
        _exitOnClickCanvas.SetActive(false);
        _setPetNamePanel.DoneHide();
        
        Using = false;
        // This undoes the LockInteractions done in EnterComputer.
        _player.UnlockInteractions();
        
        if(_usePlayerTeleport)
            TeleportPlayer();
        
        // The log line names the LocationChecker location and its object when a location is set.
        // Otherwise it names the parent Building, and failing both it says unknown location.
        if (_useAsInteractable && GetItemInfo() != null)
        {
            var textPhrase = $"STOPPED using Computer: \"{GetItemInfo().name}\"";
            if (GetItemInfo().LocationChecker.CurrentLocation != LocationType.None)
            {
                textPhrase += $" at \"{GetItemInfo().LocationChecker.CurrentLocation}\"";
                if (GetItemInfo().LocationChecker.ObjectOfLocation != null)
                {
                    textPhrase += $" (\"{GetItemInfo().LocationChecker.ObjectOfLocation.name}\")";                        
                }
            }
            else if (GetComponentInParent<Building>() != null)
                textPhrase += $" at \"{GetComponentInParent<Building>().name}\"";
            else
                textPhrase += $" at UNKNOW LOCATION (Outside?)";
            
            _logger.Log(LogType.Log, "Computer Manager", this, textPhrase);
        }

        if (_useAsInteractable)
        {
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.Player, this));
            _signalBus.Fire(new ToggleAllowToPauseEvent {Allow = true});
            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            _signalBus.Fire(new ChangeCursorUIEvent {Cursor = CursorUIType.Hidden});
        }
        
        // UndoInputActionMapEvent fires even when _useAsInteractable is false, unlike the map
        // switch above it.
        _signalBus.Fire(new UndoInputActionMapEvent(this));

        _signalBus.Fire(new ToggleShowHideAllSoundIndicatorsEvent {AreIndicatorsVisible = true});
        _signalBus.Fire(new ToggleTooltipEvent {Enabled = true});
        // Enabled = false with this GameObject makes this instance's EnterComputerMode turn off
        // the canvas and camera.
        _signalBus.Fire(new OnComputerModeChangedEvent
        {
            Enabled = false, Computer = gameObject
        });
        // The saved setting is written back both to GameSetting and to listeners of
        // ToggleVisibilityOfTasksEvent.
        _gameSetting.VisibilityOfTasks = _tasksVisibleSavedSetting;
        _signalBus.Fire(new ToggleVisibilityOfTasksEvent {Visible = _tasksVisibleSavedSetting});
        
        if (_useAsInteractable)
            _player.GetPlayerFocus().RefreshFocus();

        if (_soundPlayer != null)
            _soundPlayer.Play(_turnOffSound);

        // Outline off and OnFocus reverse the ToggleOutline(true) and OnEndFocus done at the end
        // of EnterComputer.
        if (_useAsInteractable)
            ToggleOutline(false);
        if (_useAsInteractable)
            OnFocus();
    }
    
    public override void ShowInfo()
    {
        // While InUse is true, the base info display is skipped.
        if (InUse)
        {
            return;
        }

        base.ShowInfo();
    }
    
    public override void Use()
    {
        if (_gameTime.TimeIsStopped())
            return;

        // EnterComputer runs even when base.Use is skipped, so a non-interactable computer can
        // still be entered.
        if (_useAsInteractable)
            base.Use();
        
        EnterComputer();
    }

    private void EnterComputer()
    {
        if(_useExitCanvas)
            _exitOnClickCanvas.SetActive(true);
        
        _player.LockInteractions();
        Using = true;

        // The current setting must be saved before it is forced to false. In the reverse order,
        // LogOut would restore false.
        _tasksVisibleSavedSetting = _gameSetting.VisibilityOfTasks;
        _gameSetting.VisibilityOfTasks = false;

        if (GetItemInfo() != null)
        {
            var textPhrase = $"STARTED using Computer: \"{GetItemInfo().name}\"";
            if (GetItemInfo().LocationChecker.CurrentLocation != LocationType.None)
            {
                textPhrase += $" at \"{GetItemInfo().LocationChecker.CurrentLocation}\"";
                if (GetItemInfo().LocationChecker.ObjectOfLocation != null)
                {
                    textPhrase += $" (\"{GetItemInfo().LocationChecker.ObjectOfLocation.name}\")";                        
                }
            }
            else if (GetComponentInParent<Building>() != null)
                textPhrase += $" at \"{GetComponentInParent<Building>().name}\"";
            else
                textPhrase += $" at UNKNOW LOCATION (Outside?)";
            
            _logger.Log(LogType.Log, "Computer Manager", this, textPhrase);
        }
        
        // These events are the counterparts of those fired under the same flag in LogOut: input
        // goes to the UI map, the player is blocked, pausing is disallowed and the UI cursor is
        // shown.
        if (_useAsInteractable)
        {
            _signalBus.Fire(new ToggleShowHideAllSoundIndicatorsEvent {AreIndicatorsVisible = false});
            _signalBus.Fire(new ToggleAllowToPauseEvent {Allow = false});
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
            _signalBus.Fire(new BlockPlayerEvent(true, this, true));
            _signalBus.Fire(new HideAnimalStatusesUIEvent());
            _signalBus.Fire(new ChangeCursorEvent {Cursor = CursorType.Hidden});
            _signalBus.Fire(new ChangeCursorUIEvent {Cursor = CursorUIType.Normal});            
        }

        _signalBus.Fire(new ToggleTooltipEvent {Enabled = false});
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.EnterComputer});
        // Enabled = true with this GameObject lets this instance's EnterComputerMode turn on the
        // canvas and camera.
        _signalBus.Fire(new OnComputerModeChangedEvent
        {
            Enabled = true, Computer = gameObject
        });
        _signalBus.Fire(new ToggleVisibilityOfTasksEvent {Visible = false});

        if (_soundPlayer != null)
            _soundPlayer.Play(_turnOnSound);

        if (_useAsInteractable)
            ToggleOutline(true);
        if (_useAsInteractable)
            OnEndFocus();
    }

    public void EnterBuildMode()
    {
        // When entry is blocked, only the notification is sent and nothing else changes.
        if (_gameplaySettings.BlockedEnterBuildMode)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NotAvailableInTutorial));
            return;
        }

        _buildMode.ToggleBuildMode(this);
        // LogOut fires a player input map and visible sound indicators. The events below come
        // after it so the UI map and hidden indicators win. _buildModeEnabled is also set after
        // LogOut, so it stays set until OnBuildModeChanged clears it.
        LogOut();
        _buildModeEnabled = true;
        
        _signalBus.Fire(new ToggleShowHideAllSoundIndicatorsEvent {AreIndicatorsVisible = false});
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.EnterBuildMode});
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
    }

    /// <summary>
    /// This switches to the UI map again and asks devices to refresh their adoption lists.
    /// </summary>
    public void EnterTakePetsToTakeScreen()
    {
        _logger.Log(LogType.Log, "Computer Manager", this, "ENTERED \"Pets To Take In\" screen.");
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.EnterPetsToTakeIn});
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent(true));
        

    }

    public void NotAvailableNotification()
    {
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NotAvailableInTutorial));
    }

    public void RefreshShelterCleanliness()
    {
        _signalBus.Fire(new CountShelterCleanlinessEvent());     
    }

    public bool IsInUse()
    {
        return Using;
    }

    /// <summary>
    /// Acts only for the computer that opened build mode, and only when build mode turns off.
    /// </summary>
    private void OnBuildModeChanged(BuildModeChangedEvent myEvent)
    {
        if (ReferenceEquals(_buildMode.ComputerInUse, this) == false)
            return;

        if (myEvent.Mode != BuildModeState.Off)
            return;
        
        // When build mode turns off, the player is placed at _playerPoint again.
        if(_usePlayerTeleport)
            TeleportPlayer();
        // Keeps _buildModeEnabled set for 0.5 s so the input that left build mode is not read
        // by Update as a logout.
        Invoke(nameof(DisableBuildModeToggle), 0.5f);
    }

    private void DisableBuildModeToggle()
    {
        _buildModeEnabled = false;
    }

    private void TeleportPlayer()
    {
        // Only the yaw of _playerPoint is used. A point at euler (10, 90, 5) gives the player a
        // rotation of (0, 90, 0), so the point's tilt does not carry over.
        _player.gameObject.transform.position = _playerPoint.position;
        Quaternion newRotation =
            Quaternion.Euler(0,_playerPoint.eulerAngles.y,0);
        _player.gameObject.transform.rotation = newRotation;
    }

    public override void ToggleRenderer(bool enable)
    {
        // The screen canvas is shown and hidden together with the base renderers.
        _screen.enabled = enable;
        base.ToggleRenderer(enable);
    }
}
