/*
 * Implements a Unity settings menu that copies the values held by an injected `GameSetting` into
 * UI controls, lets the player edit them, and writes them back only when `ApplyChanges` runs.
 * `Initialize` and `OnEnable` load saved values through `LoadSavedValue` into `ReadFromSettings`.
 * That path fills every control with the no-notify setters and rewires the few listeners this
 * class owns. `Cancel` and `RefreshChanges` throw edits away by loading again. Choosing a graphics
 * tier pushes that tier's profile into the graphics controls, and `QualitySettingChanged` compares
 * those controls against the tier to add or remove a Custom dropdown entry. The
 * `_loadingGraphicsSettings` flag stops that comparison while code, not the player, is changing
 * values. A display dropdown moves the main window to another monitor through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// MonoBehaviour panel that Zenject also calls through `IInitializable`; it owns no settings data
/// itself and always reads and writes through `_gameSetting.CurrentSetting`.
/// </summary>
public class Settings : MonoBehaviour, IInitializable
{
    /// <summary>
    /// Shared settings store: it holds `CurrentSetting`, `DefaultSetting`, the quality tier list,
    /// the resolution list and the methods that apply values to the game.
    /// </summary>
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly SignalBus _signalBus;
    /// <summary>
    /// Polled every frame by `InputListener` for the two exit inputs.
    /// </summary>
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly GameplaySettings _gameplaySettings;

    /// <summary>
    /// Root of the visible panel; `Open` and `Close` toggle it, and `InputListener` only reacts to
    /// exit input while it is active in the hierarchy.
    /// </summary>
    [SerializeField] private GameObject _content;
    /// <summary>
    /// Receives the "Hide" trigger from `Cancel`.
    /// </summary>
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Its listener, `GrayoutFPSLimitUI`, is attached in `ReadFromSettings` and removed in
    /// `OnDisable`.
    /// </summary>
    [SerializeField] private Toggle _vSync; 
    [SerializeField] private Toggle _simulateStepVertically;
    [SerializeField] private Toggle _simulateStepHorizontally;
    [SerializeField] private Toggle _gamepadInvertMouseCursorVertically;
    [SerializeField] private Toggle _gamepadInvertMouseCursorHorizontally;
    [SerializeField] private Toggle _invertMouseCursorVertically;
    [SerializeField] private Toggle _invertMouseCursorHorizontally;
    [SerializeField] private Toggle _printAnimalNameOnPhoto;
    [SerializeField] private Toggle _taskVisibility;
    [SerializeField] private Toggle _limitFPS;
    [SerializeField] private Toggle _hideEQBar;
    [SerializeField] private Toggle _invertEQScroll;
    [SerializeField] private Toggle _bloom;
    [SerializeField] private Toggle _biggerCursor;
    [SerializeField] private Toggle _soundIndicators;
    [SerializeField] private Toggle _runAsToggle;
    [SerializeField] private Toggle _interactionOnToggle;
    [SerializeField] private Toggle _volumetricClouds;
    [SerializeField] private Toggle _ambientOcclusion;
    [SerializeField] private Toggle _volumetricFog;
    [SerializeField] private Toggle _screenSpaceGlobalIllumination;
    [SerializeField] private Toggle _depthOfField;
    [SerializeField] private Toggle _motionBlur;
    /// <summary>
    /// Its listener, `GrayoutShadowsDistanceSlider`, is attached in `ReadFromSettings` and
    /// `ReadFromGameQualities` and removed in `OnDisable`.
    /// </summary>
    [SerializeField] private Toggle _shadowsOn;

    /// <summary>
    /// Indexed by graphics tier; `BlockQualitySettings` reads every entry from 0 up to the tier it
    /// is given, so the list needs an entry for each tier index passed in, or the indexer throws.
    /// </summary>
    [SerializeField] private List<QualitySettingsBlockers> _qualitySettingsBlockersList = new List<QualitySettingsBlockers>();
    /// <summary>
    /// Overlay shown over the FPS limit controls while vSync is on.
    /// </summary>
    [SerializeField] private GameObject _limitFPSBlocker; 
    /// <summary>
    /// Overlay shown over the shadow distance slider while shadows are off.
    /// </summary>
    [SerializeField] private GameObject _shadowsDistanceBlocker;
    [SerializeField] private CanvasGroup _limitFPSGroup;
    /// <summary>
    /// Free text for the FPS cap; `ApplyChanges` parses it and stores 0 when it is not a valid
    /// integer.
    /// </summary>
    [SerializeField] private TMP_InputField _fpsInput;

    [SerializeField] private Slider _effectVolumeSlider;
    [SerializeField] private Slider _musicVolumeSlider;
    /// <summary>
    /// Stored as an int on apply, so a fractional value is truncated, for example 74.8 becomes 74.
    /// </summary>
    [SerializeField] private Slider _fieldOfView;
    [SerializeField] private Slider _mouseSensivitySlider;
    [SerializeField] private Slider _gamepadMouseSensivitySlider;
    [SerializeField] private Slider _gamepadLookSensivitySlider;
    /// <summary>
    /// Held at 0.1 while shadows are off, and reset to the current tier's draw distance when they
    /// are turned back on.
    /// </summary>
    [SerializeField] private Slider _shadowDistance;
    [SerializeField] private Slider _contrast;
    [SerializeField] private Slider _saturation;
    [SerializeField] private Slider _postExposure;
    [SerializeField] private Slider _centerCursorSize;
    [SerializeField] private Slider _sensivityDuringInteractionMultiplier;
    [SerializeField] private Slider _cameraSpeedDuringInteractionMutiplier;
    [SerializeField] private Slider _gamepadInteractionSensivity;
    [SerializeField] private ChangeColorButton _noInteractionColorOutline;
    [SerializeField] private ChangeColorButton _pickableColorOutline;
    [SerializeField] private ChangeColorButton _interactableColorOutline;
    /// <summary>
    /// Optional object hidden by `Open` and shown again by `Close`; it is null-checked in both.
    /// </summary>
    [SerializeField] private GameObject _hideWhileOn;
    [SerializeField] private Toggle _interactiveCursor;
    [SerializeField] private GameObject _gamepadTab;
    [SerializeField] private ChangeColorButton _gameCursorColor;
    /// <summary>
    /// Its `ID` is saved on apply and restored with `SetValue` when settings are read.
    /// </summary>
    [SerializeField] private ChoosingIDPanel _chooseCursorID;

    [SerializeField] private TMP_Dropdown _screenMode;
    [SerializeField] private TMP_Dropdown _graphicsDropdown;
    [SerializeField] private TMP_Dropdown _shadowsDropdown;
    [SerializeField] private TMP_Dropdown _antialiasingDropdown;
    /// <summary>
    /// Options are rebuilt from `_gameSetting.Resolutions` by `SetupResolution`, so the saved
    /// `Resolution` value is an index into that list.
    /// </summary>
    [SerializeField] private TMP_Dropdown _resolution;
    [SerializeField] private TMP_Dropdown _textureQuality;
    /// <summary>
    /// Options are rebuilt from `LocalizationManager.GetAllLanguages` by `SetupLanguage`; the saved
    /// `Language` value is an index in that order.
    /// </summary>
    [SerializeField] private TMP_Dropdown _language;
    [SerializeField] private TMP_Dropdown _autoSave;
    /// <summary>
    /// Options mirror `_displays` one-to-one, so a dropdown index is also an index into
    /// `_displays`.
    /// </summary>
    [SerializeField] private TMP_Dropdown _displaysDropdown;
    /// <summary>
    /// Optional row hidden when no display layout is reported.
    /// </summary>
    [SerializeField] private GameObject _displaysObject;

    [SerializeField] private TextMeshProUGUI _fovSliderValue;
    [SerializeField] private TextMeshProUGUI _mouseSensitivitySliderValue;
    [SerializeField] private TextMeshProUGUI _shadowsDistanceSliderValue;
    [SerializeField] private TextMeshProUGUI _saturationSliderValue;
    [SerializeField] private TextMeshProUGUI _contrastSliderValue;
    [SerializeField] private TextMeshProUGUI _exposureSliderValue;
    [SerializeField] private TextMeshProUGUI _gamepadLookSliderValue;
    [SerializeField] private TextMeshProUGUI _gamepadCursorSliderValue;
    [SerializeField] private TextMeshProUGUI _gamepadInteractionSliderValue;
    [SerializeField] private TextMeshProUGUI _musicSliderValue;
    [SerializeField] private TextMeshProUGUI _effectsSliderValue;
    [SerializeField] private TextMeshProUGUI _cursorSizeSliderValue;
    [SerializeField] private TextMeshProUGUI _interactionSensitivitySliderValue;
    [SerializeField] private TextMeshProUGUI _cameraSpeedSliderValue;

    /// <summary>
    /// Told to load its in-game settings once, at the start of `Initialize`.
    /// </summary>
    [SerializeField] private GameplayCustomizationWindow _customizationWindow;
    
    /// <summary>
    /// Set by `Initialize`. While it is false, `OnEnable` loads the saved values itself; once it is
    /// true, loading is left to `Initialize`, `RefreshChanges` and `Cancel`.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// True while code is pushing values into controls. `QualitySettingChanged` and
    /// `AreCurentSettingsDifferentFromQualityProfile` return early while it is set, so values
    /// loaded by code never mark the quality as Custom. It starts true, so nothing before the first
    /// load counts as a player change.
    /// </summary>
    private bool _loadingGraphicsSettings = true;

    //int for how many levels common to us.
    private int _maxGraphicsDropdownValue = 5;

    /// <summary>
    /// Tier profile most recently loaded by either `SetQualityPrefab` overload.
    /// </summary>
    private GameSetting.GameQualities currentQuality;
    /// <summary>
    /// True when the graphics controls differ from the selected tier. It is saved as
    /// `CustomQuality` and decides which index `ApplyChanges` passes to `SetGraphicsQuality`.
    /// </summary>
    private bool _isCustomQuality;
    /// <summary>
    /// Whether the graphics dropdown currently holds the extra Custom entry. It keeps
    /// `QualitySettingChanged` from adding or removing that entry twice.
    /// </summary>
    private bool _isCustomOptionAdded;
    /// <summary>
    /// Filled by `Screen.GetDisplayLayout` in `SetupDisplays` and read by index in
    /// `OnDisplayChange` and the move coroutine.
    /// </summary>
    private List<DisplayInfo> _displays = new List<DisplayInfo>();
    /// <summary>
    /// Guard for the window-move coroutine. While it is true, `SetupDisplays` does not rebuild the
    /// list and `OnDisplayChange` starts no second move.
    /// </summary>
    private bool _isMovingGameToAnotherDisplay = false;
    /// <summary>
    /// Last real tier index, always below `_maxGraphicsDropdownValue` when set from the dropdown.
    /// The dropdown itself may point at the appended Custom entry, so comparisons, restores and
    /// custom saves use this value instead.
    /// </summary>
    private int _currentGraphicsDropdownValue;
    /// <summary>
    /// Inspector entry tying a tier label to the controls that `BlockQualitySettings` locks or
    /// unlocks for that tier.
    /// </summary>
    [Serializable]
    private class QualitySettingsBlockers
    {
        public string Tier;
        public QualitySettingsBlocker[] SettingsToBlock;
    }
    
    #region Base 

    /// <summary>
    /// Called once by Zenject after injection. The language and resolution options must exist
    /// before `LoadSavedValue` selects saved indices in them. Removing the Custom entry first
    /// leaves the dropdown with only tier options, and `LoadSavedValue` adds the entry back when
    /// the saved quality is custom.
    /// </summary>
    public void Initialize()
    {
        _initialized = true;
        _customizationWindow.LoadSettingsInGame();
        SetupSliderValues();
        SetupLanguage();
        SetupResolution();
        RemoveCustomOptionFromGraphicsDropdown();
        LoadSavedValue();
    }

    /// <summary>
    /// The localization subscription made here is removed in `OnDisable`. `OnLocalize` runs at once
    /// so the labels match the current language before the panel is seen.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Fire<LoadSettingsEvent>(new LoadSettingsEvent());
        LocalizationManager.OnLocalizeEvent += OnLocalize;
        OnLocalize();
        GamepadCheck();
        // Before `Initialize` has run, enabling the panel does the loading itself.
        if (!_initialized)
        {
            LoadSavedValue();
        }
        SetupSliderValues();
        // Added once per enable and cleared by `RemoveAllListeners` in `OnDisable`, so repeated
        // enables do not stack handlers.
        _displaysDropdown.onValueChanged.AddListener(OnDisplayChange);
        SetupDisplays();
    }

    /// <summary>
    /// Clears the vSync, shadows and interactive-cursor listeners. They are attached again only
    /// when `ReadFromSettings` runs (shadows also in `ReadFromGameQualities`).
    /// </summary>
    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
        _vSync.onValueChanged.RemoveAllListeners();
        _shadowsOn.onValueChanged.RemoveAllListeners();
        _interactiveCursor.onValueChanged.RemoveAllListeners();
        _displaysDropdown.onValueChanged.RemoveAllListeners();
        SetupSliderValues();
    }
    
    /// <summary>
    /// Exit input is polled rather than event-driven, so it is checked every frame while the
    /// component is enabled.
    /// </summary>
    private void Update()
    {
        InputListener();
    }

    #endregion

    #region  Set Values

    /// <summary>
    /// Fills the controls with `DefaultSetting` but saves nothing; the defaults only take effect if
    /// `ApplyChanges` runs afterwards. The loading flag stops the bulk change from being read as a
    /// Custom quality edit.
    /// </summary>
    public void SetDefaultSettings()
    {
        _signalBus.Fire<LoadDefaultSettingsEvent>(new LoadDefaultSettingsEvent());
        _loadingGraphicsSettings = true;
        ReadFromSettings(_gameSetting.DefaultSetting);
        _loadingGraphicsSettings = false;
        // Resolution and language defaults come from `GameSetting` helpers rather than from
        // `DefaultSetting`, because their indices depend on the lists built at setup.
        _resolution.SetValueWithoutNotify(_gameSetting.GetDefaultResolutionID());
        _language.SetValueWithoutNotify(_gameSetting.GetDefaultLanguage());
        _signalBus.Fire<RefreshSettingsEvent>(new RefreshSettingsEvent());
    }

    /// <summary>
    /// Copies every control into `CurrentSetting`, applies it through `SetSettings`, then signals
    /// listeners to refresh and save. All fields must be written before `SetSettings` so it sees
    /// one consistent set.
    /// </summary>
    public void ApplyChanges()
    {
        _gameSetting.CurrentSetting.VSync = _vSync.isOn;
        _gameSetting.CurrentSetting.ShadowsOn = _shadowsOn.isOn;
        _gameSetting.CurrentSetting.SimulateStepVertically = _simulateStepVertically.isOn;
        _gameSetting.CurrentSetting.SimulateStepHorizontally = _simulateStepHorizontally.isOn;
        _gameSetting.CurrentSetting.GamepadInvertMouseCursorVertically = _gamepadInvertMouseCursorVertically.isOn;
        _gameSetting.CurrentSetting.GamepadInvertMouseCursorHorizontally = _gamepadInvertMouseCursorHorizontally.isOn;
        _gameSetting.CurrentSetting.InvertMouseCursorVertically = _invertMouseCursorVertically.isOn;
        _gameSetting.CurrentSetting.InvertMouseCursorHorizontally = _invertMouseCursorHorizontally.isOn;
        _gameSetting.CurrentSetting.PrintAnimalNameOnPhoto = _printAnimalNameOnPhoto.isOn;
        _gameSetting.CurrentSetting.VisibilityOfTasks = _taskVisibility.isOn;
        _gameSetting.CurrentSetting.HideEQBar = _hideEQBar.isOn;
        _gameSetting.CurrentSetting.InvertEQScroll = _invertEQScroll.isOn;
        _gameSetting.CurrentSetting.LimitFPS = _limitFPS.isOn;
        _gameSetting.CurrentSetting.InteractiveCursor = _interactiveCursor.isOn;
        _gameSetting.CurrentSetting.BloomEnabled = _bloom.isOn;
        _gameSetting.CurrentSetting.BiggerCursor = _biggerCursor.isOn;
        _gameSetting.CurrentSetting.SoundIndicators = _soundIndicators.isOn;
        // Shadow quality and antialiasing go through setter methods instead of direct field
        // writes.
        _gameSetting.SetShadowsQuality(_shadowsDropdown.value);
        _gameSetting.SetAliasing(_antialiasingDropdown.value);
        _gameSetting.CurrentSetting.MouseSensivity = _mouseSensivitySlider.value;
        _gameSetting.CurrentSetting.FieldOfView = (int) _fieldOfView.value;
        _gameSetting.CurrentSetting.GamepadMouseSensivity = _gamepadMouseSensivitySlider.value;
        _gameSetting.CurrentSetting.GamepadLookSensivity = _gamepadLookSensivitySlider.value;
        _gameSetting.CurrentSetting.ScreenMode = _screenMode.value;
        _gameSetting.CurrentSetting.Resolution = _resolution.value;
        _gameSetting.CurrentSetting.TextureQuality = _textureQuality.value;
        _gameSetting.CurrentSetting.ShadowsDrawDistance = _shadowDistance.value;
        _gameSetting.CurrentSetting.Language = _language.value;
        _gameSetting.CurrentSetting.MusicVolume = _musicVolumeSlider.value;
        _gameSetting.CurrentSetting.EffectVolume = _effectVolumeSlider.value;
        _gameSetting.CurrentSetting.AutoSave = _autoSave.value;
        _gameSetting.CurrentSetting.Saturation = _saturation.value;
        _gameSetting.CurrentSetting.Contrast = _contrast.value;
        _gameSetting.CurrentSetting.PostExposure = _postExposure.value;
        
        _gameSetting.CurrentSetting.GameCursorID = _chooseCursorID.ID;
        _gameSetting.CurrentSetting.GameCursorSize = _centerCursorSize.value;
        _gameSetting.CurrentSetting.RunOnToggle = _runAsToggle.isOn;
        _gameSetting.CurrentSetting.InteractionOnToggle = _interactionOnToggle.isOn;
        _gameSetting.CurrentSetting.SensivityDuringInteractionMultiplier = _sensivityDuringInteractionMultiplier.value;
        _gameSetting.CurrentSetting.CameraSpeedDuringInteraction = _cameraSpeedDuringInteractionMutiplier.value;
        _gameSetting.CurrentSetting.GamepadInteractionSensivity = _gamepadInteractionSensivity.value;
        
        _gameSetting.CurrentSetting.VolumetricClouds = _volumetricClouds.isOn;
        _gameSetting.CurrentSetting.AmbientOcclusion = _ambientOcclusion.isOn;
        _gameSetting.CurrentSetting.VolumetricFog = _volumetricFog.isOn;
        _gameSetting.CurrentSetting.ScreenSpaceGlobalIllumination = _screenSpaceGlobalIllumination.isOn;
        _gameSetting.CurrentSetting.MotionBlur = _motionBlur.isOn;
        _gameSetting.CurrentSetting.DepthOfField = _depthOfField.isOn;
        
        _gameSetting.CurrentSetting.NoInteractableColorOutline = _noInteractionColorOutline.GetColor();
        _gameSetting.CurrentSetting.InteractableColorOutline = _interactableColorOutline.GetColor();
        _gameSetting.CurrentSetting.PickableColorOutline = _pickableColorOutline.GetColor();
        _gameSetting.CurrentSetting.GameCursorColor = _gameCursorColor.GetColor();
        _gameSetting.CurrentSetting.CustomQuality = _isCustomQuality;
        
        // When the quality is custom, the dropdown value is the appended Custom index. For
        // example, with tier 2 chosen and one graphics toggle changed, the dropdown shows index 5,
        // but `SetGraphicsQuality` receives 2 from `_currentGraphicsDropdownValue`.
        if (_isCustomQuality == false)
        {
            _gameSetting.SetGraphicsQuality(_graphicsDropdown.value);
        }
        else
        {
            _gameSetting.SetGraphicsQuality(_currentGraphicsDropdownValue);
        }
        
        int limitFPSCount;
        // `TryParse` leaves 0 when parsing fails, so an empty box or "abc" stores a cap of 0.
        int.TryParse(_fpsInput.text, out limitFPSCount);
        _gameSetting.CurrentSetting.LimitFPSCount = limitFPSCount;
        
        _gameSetting.SetSettings();
        
        // The shadow quality signal carries the raw dropdown index.
        _signalBus.Fire<ChangeShadowQualitySettingsEvent>(new ChangeShadowQualitySettingsEvent
            {QualityLevel = _shadowsDropdown.value});
        _signalBus.Fire<RefreshSettingsEvent>(new RefreshSettingsEvent());
        _signalBus.Fire<SaveSettingsEvent>(new SaveSettingsEvent());
        // Pausing is allowed again once settings are applied.
        _signalBus.Fire<ToggleAllowToPauseEvent>(new ToggleAllowToPauseEvent()
        {
            Allow = true
        });
    }

    /// <summary>
    /// Discards unapplied edits by loading the stored settings into the controls again.
    /// </summary>
    public void RefreshChanges()
    {
        LoadSavedValue();
    }

    /// <summary>
    /// Either exit input, while the panel is visible, runs `Cancel`, so leaving this way always
    /// drops unapplied changes.
    /// </summary>
    private void InputListener()
    {
        if (_content.gameObject.activeInHierarchy == false)
            return;

        if (_inputData.ExitUIPressed == false && _inputData.ExitPressed == false)
        {
            return;
        }

        Cancel();
    }
    
   

    #endregion
    
    #region Settings Blockers

    /// <summary>
    /// The argument is the vSync state. While vSync is on, the FPS limit group is covered, made
    /// non-interactive and its toggle switched off through `isOn`, so that toggle's own listeners
    /// still run.
    /// </summary>
    private void GrayoutFPSLimitUI(bool isOn)
    {
        _limitFPSBlocker.SetActive(isOn);
        _limitFPSGroup.interactable = !isOn;
        if (isOn)
            _limitFPS.isOn = false;
    }

    /// <summary>
    /// The argument is the shadows state. With shadows off the slider is parked at 0.1 and its
    /// label shows 0. With shadows on the slider takes the draw distance of the tier in
    /// `_currentGraphicsDropdownValue`, dropping any value the player set. Both branches call
    /// `QualitySettingChanged`, which does nothing while the loading flag is set.
    /// </summary>
    private void GrayoutShadowsDistanceSlider(bool isOn)
    {
        _shadowsDistanceBlocker.SetActive(!isOn);
        _shadowDistance.interactable = isOn;
        if (!isOn)
        {
            _shadowDistance.SetValueWithoutNotify(0.1f);
            QualitySettingChanged();
            SetShadowsDistanceSliderValue(0);
        }
        else
        {
            _shadowDistance.SetValueWithoutNotify(_gameSetting.GameQualitiesList[_currentGraphicsDropdownValue].QualityValue.ShadowsDrawDistance);
            QualitySettingChanged();
            SetShadowsDistanceSliderValue();
        }
    }

    /// <summary>
    /// The gamepad tab is shown only when gamepad support is enabled in gameplay settings.
    /// </summary>
    private void GamepadCheck()
    {
        _gamepadTab.SetActive(_gameplaySettings.EnableGamepad);
    }
    #endregion
    
    #region Subscribers
    
    //Subscribers need for slider value subscription.
    public void EffectVolumeChanger()
    {
        // Guards calls that arrive before injection has filled `_gameSetting`.
        if (_gameSetting == null)
        {
            return;
        }
        _gameSetting.SetVolume(_effectVolumeSlider.value, _musicVolumeSlider.value);
    }
    public void MusicVolumeChanger()
    {
        if (_gameSetting == null)
        {
            return;
        }
        _gameSetting.SetVolume(_effectVolumeSlider.value, _musicVolumeSlider.value); 
    }
    
    #endregion

    #region SliderValue
    
    /// <summary>
    /// Rewrites every value label from its slider. It runs after each bulk load and on open and
    /// close, because no-notify setters do not update the labels.
    /// </summary>
    private void SetupSliderValues()
    {
        SetFOVSliderValue();
        SetMouseSensitivitySliderValue();
        SetShadowsDistanceSliderValue();
        SetContrastSliderValue();
        SetExposureSliderValue();
        SetSaturationSliderValue();
        SetGamepadLookSensitivitySliderValue();
        SetGamepadCursorSensitivitySliderValue();
        SetGamepadInteractionSensitivitySliderValue();
        SetMusicSliderValue();
        SetEffectsSliderValue();
        SetCursorSizeSliderValue();
        SetInteractionSensitivitySliderValue();
        SetCameraSpeedSliderValue();
    }
    
    
    #region SetSliderValue

    /// <summary>
    /// Plain `ToString`, with no fixed decimals, unlike most labels here.
    /// </summary>
    public void SetFOVSliderValue()
    {
        _fovSliderValue.text = _fieldOfView.value.ToString();
    }

    public void SetSaturationSliderValue()
    {
        _saturationSliderValue.text = _saturation.value.ToString();
    }
    
    public void SetContrastSliderValue()
    {
        _contrastSliderValue.text = _contrast.value.ToString();
    }

    public void SetExposureSliderValue()
    {
        _exposureSliderValue.text = $"{_postExposure.value:0.00}";
    }
    
    /// <summary>
    /// Shows 0 while shadows are off, even though the slider is held at 0.1.
    /// </summary>
    public void SetShadowsDistanceSliderValue()
    {
        if (_shadowsOn.isOn)
        {
            _shadowsDistanceSliderValue.text = $"{_shadowDistance.value:0.00}";
        }
        else
        {
            SetShadowsDistanceSliderValue(0);
        }
    }

    /// <summary>
    /// Writes an explicit value instead of reading the slider; used for the shadows-off case.
    /// </summary>
    private void SetShadowsDistanceSliderValue(float value)
    {
        _shadowsDistanceSliderValue.text = value.ToString();
    }

    public void SetMouseSensitivitySliderValue()
    {
        _mouseSensitivitySliderValue.text = $"{_mouseSensivitySlider.value:0.00}";
    }

    public void SetGamepadLookSensitivitySliderValue()
    {
        _gamepadLookSliderValue.text = $"{_gamepadLookSensivitySlider.value:0.00}";
    }
    
    public void SetGamepadCursorSensitivitySliderValue()
    {
        _gamepadCursorSliderValue.text = $"{_gamepadMouseSensivitySlider.value:0.00}";
    }
    
    public void SetGamepadInteractionSensitivitySliderValue()
    {
        _gamepadInteractionSliderValue.text = $"{_gamepadInteractionSensivity.value:0.00}";
    }
    
    /// <summary>
    /// Scales the slider value by 100 and truncates it, so 0.756 shows 75.
    /// </summary>
    public void SetMusicSliderValue()
    {
        _musicSliderValue.text = ((int) (_musicVolumeSlider.value * 100)).ToString();
    }
    
    /// <summary>
    /// Same scaling as the music label: 0.5 shows 50.
    /// </summary>
    public void SetEffectsSliderValue()
    {
        _effectsSliderValue.text = ((int) (_effectVolumeSlider.value * 100)).ToString();
    }
    
    public void SetCursorSizeSliderValue()
    {
        _cursorSizeSliderValue.text = $"{_centerCursorSize.value:0.00}";
    }
    
    public void SetInteractionSensitivitySliderValue()
    {
        _interactionSensitivitySliderValue.text = $"{_sensivityDuringInteractionMultiplier.value:0.00}";
    }
    
    public void SetCameraSpeedSliderValue()
    {
        _cameraSpeedSliderValue.text = $"{_cameraSpeedDuringInteractionMutiplier.value:0.00}";
    }

    /// <summary>
    /// Of the labels, only the shadow distance one changes when a tier profile loads.
    /// </summary>
    private void UpdateGraphicsQualitySlidersValues()
    {
        SetShadowsDistanceSliderValue();
    }
    #endregion
    
    #endregion

    #region ButtonsMethods
    /// <summary>
    /// Sets the saved volumes back first, because the volume sliders change the live volume while
    /// dragged. It then reloads the saved values into the controls and plays the hide animation.
    /// </summary>
    public void Cancel()
    {
        _gameSetting.SetVolume(_gameSetting.CurrentSetting.EffectVolume, _gameSetting.CurrentSetting.MusicVolume);
        RefreshChanges();
        _animator.SetTrigger("Hide");
    }

    public void Open()
    {
        // The block signal is fired only when it is declared in this container, so the panel also
        // works in scenes without a pause menu.
        if (_signalBus.IsSignalDeclared(typeof(BlockExitPauseMenuEvent)))
        {
            _signalBus.Fire<BlockExitPauseMenuEvent>(new BlockExitPauseMenuEvent()
                {Toggle = true});
        }

        if (_hideWhileOn != null)
        {
            _hideWhileOn.SetActive(false);
        }
        _content.SetActive(true);
        // Labels are refreshed on open because slider values may have changed while the panel was
        // hidden.
        SetupSliderValues();
    }

    /// <summary>
    /// Mirrors `Open`: it unblocks the pause menu exit, shows `_hideWhileOn` again and hides the
    /// panel, without applying or discarding edits.
    /// </summary>
    public void Close()
    {
        if (_signalBus.IsSignalDeclared(typeof(BlockExitPauseMenuEvent)))
        {
            _signalBus.Fire<BlockExitPauseMenuEvent>(new BlockExitPauseMenuEvent()
                {Toggle = false});
        }

        if (_hideWhileOn != null)
        {
            _hideWhileOn.SetActive(true);
        }
        _content.SetActive(false);
        SetupSliderValues();
    }

    /// <summary>
    /// Asks the OS to open the app's persistent data folder.
    /// </summary>
    public void Logs()
    {
        Application.OpenURL("file://" + Application.persistentDataPath);
    }

    #endregion

    #region Load
    
    /// <summary>
    /// Loads stored settings from `GameSetting` and pushes them into the controls under the loading
    /// flag. Tier blockers follow the dropdown value just read. If the saved quality was custom,
    /// the Custom entry is added back and selected after the flag is cleared.
    /// </summary>
    private void LoadSavedValue()
    {
        _signalBus.Fire<LoadSettingsEvent>(new LoadSettingsEvent());
        _gameSetting.LoadSettings();
        _loadingGraphicsSettings = true;
        ReadFromSettings(_gameSetting.CurrentSetting);
        BlockQualitySettings(_graphicsDropdown.value);
        _loadingGraphicsSettings = false;
        if (_isCustomQuality == true)
        {
            AddCustomOptionToGraphicsDropdown();
        }
        _signalBus.Fire<RefreshSettingsEvent>(new RefreshSettingsEvent());
    }
    #endregion
    
    #region Localization

    /// <summary>
    /// Relabels dropdown entries by fixed index, so each dropdown must hold at least that many
    /// options. Graphics index 0 is not relabeled here. Each dropdown's caption is refreshed
    /// afterwards so the selected text shows the new language.
    /// </summary>
    private void OnLocalize()
    {
        #region Screen Mode

        _screenMode.options[0].text = LocalizationManager.GetTranslation(TranslationKeys.FullscreenExclusive);
        _screenMode.options[1].text = LocalizationManager.GetTranslation(TranslationKeys.FullscreenWindowed);
        _screenMode.options[2].text = LocalizationManager.GetTranslation(TranslationKeys.MaximizedWindow);
        _screenMode.options[3].text = LocalizationManager.GetTranslation(TranslationKeys.Windowed);

        #endregion

        #region QualityLevels

        _graphicsDropdown.options[1].text = LocalizationManager.GetTranslation(TranslationKeys.High);
        _graphicsDropdown.options[2].text = LocalizationManager.GetTranslation(TranslationKeys.Medium);
        _graphicsDropdown.options[3].text = LocalizationManager.GetTranslation(TranslationKeys.Low);
        _graphicsDropdown.options[4].text = LocalizationManager.GetTranslation(TranslationKeys.VeryLow);

        // More than `_maxGraphicsDropdownValue` options means the Custom entry is present. With 6
        // options, index 5 gets the Custom label.
        if (_graphicsDropdown.options.Count > _maxGraphicsDropdownValue)
        {
            _graphicsDropdown.options[_graphicsDropdown.options.Count - 1].text = LocalizationManager.GetTranslation(TranslationKeys.Custom);
        }

        #endregion
        
        #region Texture Quality
        
        _textureQuality.options[0].text = LocalizationManager.GetTranslation(TranslationKeys.High);
        _textureQuality.options[1].text = LocalizationManager.GetTranslation(TranslationKeys.Medium);
        _textureQuality.options[2].text = LocalizationManager.GetTranslation(TranslationKeys.Low);
        _textureQuality.options[3].text = LocalizationManager.GetTranslation(TranslationKeys.VeryLow);
        
        
        #endregion
        
        #region Antialiasing
        
        _antialiasingDropdown.options[0].text = LocalizationManager.GetTranslation(TranslationKeys.None);
        
        #endregion
        
        #region Shadows Quality 
        
        _shadowsDropdown.options[0].text = LocalizationManager.GetTranslation(TranslationKeys.Ultra);
        _shadowsDropdown.options[1].text = LocalizationManager.GetTranslation(TranslationKeys.High);
        _shadowsDropdown.options[2].text = LocalizationManager.GetTranslation(TranslationKeys.Medium);
        _shadowsDropdown.options[3].text = LocalizationManager.GetTranslation(TranslationKeys.Low);
        _shadowsDropdown.options[4].text = LocalizationManager.GetTranslation(TranslationKeys.VeryLow);
        
        #endregion

        #region Autosave
        
        _autoSave.options[0].text = LocalizationManager.GetTranslation(TranslationKeys.AutoSaveOff);
        _autoSave.options[1].text = LocalizationManager.GetTranslation(TranslationKeys.AutoSave1Min);
        _autoSave.options[2].text = LocalizationManager.GetTranslation(TranslationKeys.AutoSave5Min);
        _autoSave.options[3].text = LocalizationManager.GetTranslation(TranslationKeys.AutoSave10Min);
        _autoSave.options[4].text = LocalizationManager.GetTranslation(TranslationKeys.AutoSave30Min);
        _autoSave.RefreshShownValue();
        
        #endregion
        
        _screenMode.RefreshShownValue();
        _graphicsDropdown.RefreshShownValue();
        _textureQuality.RefreshShownValue();
        _antialiasingDropdown.RefreshShownValue();
        _shadowsDropdown.RefreshShownValue();
    }
    #endregion
    
    #region Setups

    /// <summary>
    /// Each label is built as width x height @ refresh rate Hz, and the option order follows
    /// `_gameSetting.Resolutions`.
    /// </summary>
    private void SetupResolution()
    {
        _resolution.ClearOptions();
        List<TMP_Dropdown.OptionData> resolutions = new List<TMP_Dropdown.OptionData>();
        foreach (var resolution in _gameSetting.Resolutions)
        {
            resolutions.Add(new TMP_Dropdown.OptionData($"{resolution.width}x{resolution.height}@{resolution.refreshRate}Hz"));
        }
        _resolution.AddOptions(resolutions);
    }

    /// <summary>
    /// Language names are translated for display. The index order stays that of `GetAllLanguages`.
    /// </summary>
    private void SetupLanguage()
    {
        _language.ClearOptions();
        List<TMP_Dropdown.OptionData> languages = new List<TMP_Dropdown.OptionData>();
        List<string> gameLanguages = LocalizationManager.GetAllLanguages();
        for (int i = 0; i < gameLanguages.Count; i++)
        {
            languages.Add(new TMP_Dropdown.OptionData(gameLanguages[i].Translate()));
        }
        _language.AddOptions(languages);
    }
    
    #endregion

    #region Readers
    /// <summary>
    /// Pushes one settings record into all controls with no-notify setters, so no change handler
    /// runs and no Custom check fires. The vSync, shadows and interactive-cursor listeners are then
    /// rebuilt and the grayout states applied. Because `GrayoutShadowsDistanceSlider` runs last, it
    /// sets the final shadow distance slider value.
    /// </summary>
    private void ReadFromSettings(GameSetting.GameSettingValue setting)
    {
        _graphicsDropdown.SetValueWithoutNotify(setting.GraphicsQuality);
        // The tier index is recorded before any later step compares against it or restores it.
        _currentGraphicsDropdownValue = _graphicsDropdown.value;
        
        _fpsInput.text = setting.LimitFPSCount.ToString();
        _vSync.SetIsOnWithoutNotify(setting.VSync);
        _shadowsOn.SetIsOnWithoutNotify(setting.ShadowsOn);
        _simulateStepVertically.SetIsOnWithoutNotify(setting.SimulateStepVertically);
        _simulateStepHorizontally.SetIsOnWithoutNotify(setting.SimulateStepHorizontally);
        _gamepadInvertMouseCursorVertically.SetIsOnWithoutNotify(setting.GamepadInvertMouseCursorVertically);
        _gamepadInvertMouseCursorHorizontally.SetIsOnWithoutNotify(setting.GamepadInvertMouseCursorHorizontally);
        _invertMouseCursorVertically.SetIsOnWithoutNotify(setting.InvertMouseCursorVertically);
        _invertMouseCursorHorizontally.SetIsOnWithoutNotify(setting.InvertMouseCursorHorizontally);
        _printAnimalNameOnPhoto.SetIsOnWithoutNotify(setting.PrintAnimalNameOnPhoto);
        _taskVisibility.SetIsOnWithoutNotify(setting.VisibilityOfTasks);
        _limitFPS.SetIsOnWithoutNotify(setting.LimitFPS);
        _interactiveCursor.SetIsOnWithoutNotify(setting.InteractiveCursor);
        _hideEQBar.SetIsOnWithoutNotify(setting.HideEQBar);
        _invertEQScroll.SetIsOnWithoutNotify(setting.InvertEQScroll);
        _runAsToggle.SetIsOnWithoutNotify(setting.RunOnToggle);
        _interactionOnToggle.SetIsOnWithoutNotify(setting.InteractionOnToggle);
        _volumetricClouds.SetIsOnWithoutNotify(setting.VolumetricClouds);
        _ambientOcclusion.SetIsOnWithoutNotify(setting.AmbientOcclusion);
        _volumetricFog.SetIsOnWithoutNotify(setting.VolumetricFog);
        _screenSpaceGlobalIllumination.SetIsOnWithoutNotify(setting.ScreenSpaceGlobalIllumination);
        _motionBlur.SetIsOnWithoutNotify(setting.MotionBlur);
        _depthOfField.SetIsOnWithoutNotify(setting.DepthOfField);
        _textureQuality.SetValueWithoutNotify(setting.TextureQuality);
        _screenMode.SetValueWithoutNotify(setting.ScreenMode);
        _shadowsDropdown.SetValueWithoutNotify(setting.ShadowsQuality);
        _antialiasingDropdown.SetValueWithoutNotify(setting.Aliasing);
        _resolution.SetValueWithoutNotify(setting.Resolution);
        _language.SetValueWithoutNotify(setting.Language);
        _autoSave.SetValueWithoutNotify(setting.AutoSave);
        _effectVolumeSlider.SetValueWithoutNotify(setting.EffectVolume);
        _musicVolumeSlider.SetValueWithoutNotify(setting.MusicVolume);
        _mouseSensivitySlider.SetValueWithoutNotify(setting.MouseSensivity);
        _fieldOfView.SetValueWithoutNotify(setting.FieldOfView);
        _gamepadMouseSensivitySlider.SetValueWithoutNotify(setting.GamepadMouseSensivity);
        _gamepadLookSensivitySlider.SetValueWithoutNotify(setting.GamepadLookSensivity);
        _shadowDistance.SetValueWithoutNotify(setting.ShadowsDrawDistance);
        _contrast.SetValueWithoutNotify(setting.Contrast);
        _saturation.SetValueWithoutNotify(setting.Saturation);
        _bloom.SetIsOnWithoutNotify(setting.BloomEnabled);
        _biggerCursor.SetIsOnWithoutNotify(setting.BiggerCursor);
        _soundIndicators.SetIsOnWithoutNotify(setting.SoundIndicators);
        _postExposure.SetValueWithoutNotify(setting.PostExposure);
        _chooseCursorID.SetValue(setting.GameCursorID);
        _centerCursorSize.SetValueWithoutNotify(setting.GameCursorSize);
        _sensivityDuringInteractionMultiplier.SetValueWithoutNotify(setting.SensivityDuringInteractionMultiplier);
        _cameraSpeedDuringInteractionMutiplier.SetValueWithoutNotify(setting.CameraSpeedDuringInteraction);
        _gamepadInteractionSensivity.SetValueWithoutNotify(setting.GamepadInteractionSensivity);
        _noInteractionColorOutline.SetValueWithoutNotify(setting.NoInteractableColorOutline);
        _interactableColorOutline.SetValueWithoutNotify(setting.InteractableColorOutline);
        _pickableColorOutline.SetValueWithoutNotify(setting.PickableColorOutline);
        _gameCursorColor.SetValueWithoutNotify(setting.GameCursorColor);
        
        _interactiveCursor.onValueChanged.RemoveAllListeners();
        // The interactive cursor is written and broadcast at once, unlike the other toggles, which
        // wait for `ApplyChanges`.
        _interactiveCursor.onValueChanged.AddListener((isOn) => { _gameSetting.CurrentSetting.InteractiveCursor = _interactiveCursor.isOn;
            _signalBus.Fire<RefreshSettingsEvent>(new RefreshSettingsEvent()); });
        _vSync.onValueChanged.RemoveAllListeners();
        _vSync.onValueChanged.AddListener(GrayoutFPSLimitUI);
        _shadowsOn.onValueChanged.RemoveAllListeners();
        _shadowsOn.onValueChanged.AddListener(GrayoutShadowsDistanceSlider);
        // With saved vSync on, this also forces the FPS limit toggle off.
        GrayoutFPSLimitUI(setting.VSync);
        GrayoutShadowsDistanceSlider(setting.ShadowsOn);
        
        _gameSetting.SetVolume(_effectVolumeSlider.value, _musicVolumeSlider.value);
        // Read here so `LoadSavedValue` can decide whether to add the Custom entry back.
        _isCustomQuality = setting.CustomQuality;
        
        SetupSliderValues();
    }

    
    #region QualityProfilesSetup
    
    /// <summary>
    /// Loads the profile of the given tier into the graphics controls and clears the custom state.
    /// An index past the tier list returns without change. The stored tier is updated from the
    /// dropdown only when the dropdown points at a real tier, below `_maxGraphicsDropdownValue`.
    /// </summary>
    private void SetQualityPrefab(int value)
    {
        if (value >= _gameSetting.GameQualitiesList.Count)
        {
            return;
        }
        if (_gameSetting.GameQualitiesList[value].QualityValue != null)
        {
            _loadingGraphicsSettings = true;
            if (_graphicsDropdown.value < _maxGraphicsDropdownValue)
            {
                _currentGraphicsDropdownValue = _graphicsDropdown.value;
            }
            currentQuality = _gameSetting.GameQualitiesList[value];
            ReadFromGameQualities(currentQuality.QualityValue);
            UpdateGraphicsQualitySlidersValues();
            RemoveCustomOptionFromGraphicsDropdown();
            // Blockers follow the requested tier `value`, not the stored index.
            BlockQualitySettings(value);
            _isCustomQuality = false;
            _loadingGraphicsSettings = false;
        }
        else
        {
            Debug.LogError("Graphic Quality setting DO NOT EXIST");
        }
    }

    /// <summary>
    /// Same flow as the overload, but the range and null checks use the stored tier before it is
    /// updated from the dropdown. If the dropdown sits on the Custom entry, the stored tier is
    /// reloaded, which reverts the graphics controls and removes the Custom entry.
    /// </summary>
    public void SetQualityPrefab()
    {
        if (_currentGraphicsDropdownValue >= _gameSetting.GameQualitiesList.Count)
        {
            return;
        }
        if (_gameSetting.GameQualitiesList[_currentGraphicsDropdownValue].QualityValue != null)
        {
            _loadingGraphicsSettings = true;
            if (_graphicsDropdown.value < _maxGraphicsDropdownValue)
            {
                _currentGraphicsDropdownValue = _graphicsDropdown.value;
            }
            currentQuality = _gameSetting.GameQualitiesList[_currentGraphicsDropdownValue];
            ReadFromGameQualities(currentQuality.QualityValue);
            UpdateGraphicsQualitySlidersValues();
            RemoveCustomOptionFromGraphicsDropdown();
            BlockQualitySettings(_currentGraphicsDropdownValue);
            _isCustomQuality = false;
            _loadingGraphicsSettings = false;
        }
        else
        {
            Debug.LogError("Graphic Quality setting DO NOT EXIST");
        }
    }

    /// <summary>
    /// Copies the twelve graphics controls into the profile passed in. These are the same twelve
    /// fields `AreCurentSettingsDifferentFromQualityProfile` compares.
    /// </summary>
    private void UpdateCustomQualitySettingsProfile(GameSetting.GameQualities customProfile)
    {
        customProfile.QualityValue.ShadowsOn = _shadowsOn.isOn;
        customProfile.QualityValue.VolumetricClouds = _volumetricClouds.isOn;
        customProfile.QualityValue.AmbientOcclusion = _ambientOcclusion.isOn;
        customProfile.QualityValue.VolumetricFog = _volumetricFog.isOn;
        customProfile.QualityValue.ScreenSpaceGlobalIllumination = _screenSpaceGlobalIllumination.isOn;
        customProfile.QualityValue.MotionBlur = _motionBlur.isOn;
        customProfile.QualityValue.DepthOfField = _depthOfField.isOn;
        customProfile.QualityValue.TextureQuality = _textureQuality.value;
        customProfile.QualityValue.ShadowsQuality = _shadowsDropdown.value;
        customProfile.QualityValue.Aliasing = _antialiasingDropdown.value;
        customProfile.QualityValue.ShadowsDrawDistance = _shadowDistance.value;
        customProfile.QualityValue.BloomEnabled = _bloom.isOn;
    }

    /// <summary>
    /// Locks the blockers of every tier from 0 through `index` and unlocks those of every higher
    /// tier. With 5 entries and index 2, entries 0 to 2 get true and 3 to 4 get false. A blocker
    /// listed in several tiers keeps the state from its last call, so a listing in a higher tier
    /// unlocks it.
    /// </summary>
    private void BlockQualitySettings(int index)
    {
        for (int i = index; i >= 0; i--)
        {
            foreach (var settingsBlocker in _qualitySettingsBlockersList[i].SettingsToBlock)
            {
                settingsBlocker.BlockQualitySetting(true);
            }
        }

        for (int i = index + 1; i < _qualitySettingsBlockersList.Count; i++)
        {
            foreach (var settingsBlocker in _qualitySettingsBlockersList[i].SettingsToBlock)
            {
                settingsBlocker.BlockQualitySetting(false);
            }
        }
    }
    
    /// <summary>
    /// Public so graphics controls can call it. When the controls differ from the stored tier, the
    /// profile named "Custom" is overwritten with them on every call, while the dropdown entry is
    /// added only the first time. When they match the tier again, the entry is removed and the
    /// custom state is cleared.
    /// </summary>
    public void QualitySettingChanged()
    {
        if (_loadingGraphicsSettings == true)
        {
            return;
        }
        if (AreCurentSettingsDifferentFromQualityProfile(_currentGraphicsDropdownValue) == true)
        {
            var customProfile = _gameSetting.GameQualitiesList.Find(x => x.Name == "Custom");
            
            UpdateCustomQualitySettingsProfile(customProfile);
            if (_isCustomOptionAdded == false)
            {
                AddCustomOptionToGraphicsDropdown();
                _isCustomQuality = true;
            }
        }
        else
        {
            if (_isCustomOptionAdded == true)
            {
                RemoveCustomOptionFromGraphicsDropdown();
                _isCustomQuality = false;
            }
        }
    }

    /// <summary>
    /// Returns false while loading, or when the tier is `_maxGraphicsDropdownValue` or higher, so a
    /// Custom index never counts as different. The profile is read from
    /// `_currentGraphicsDropdownValue`. Shadow distance is compared with exact float equality.
    /// </summary>
    private bool AreCurentSettingsDifferentFromQualityProfile(int tier)
    {
        if (_loadingGraphicsSettings == true)
        {
            return false;
        }
        
        if (tier >= _maxGraphicsDropdownValue)
        {
            return false;
        }
        var qualityProfile = _gameSetting.GameQualitiesList[_currentGraphicsDropdownValue].QualityValue;
        return !(_shadowsOn.isOn == qualityProfile.ShadowsOn
            && _volumetricClouds.isOn == qualityProfile.VolumetricClouds
            && _ambientOcclusion.isOn == qualityProfile.AmbientOcclusion
            && _volumetricFog.isOn == qualityProfile.VolumetricFog
            && _screenSpaceGlobalIllumination.isOn == qualityProfile.ScreenSpaceGlobalIllumination
            && _motionBlur.isOn == qualityProfile.MotionBlur
            && _depthOfField.isOn == qualityProfile.DepthOfField
            && _textureQuality.value == qualityProfile.TextureQuality
            && _shadowsDropdown.value == qualityProfile.ShadowsQuality
            && _antialiasingDropdown.value == qualityProfile.Aliasing
            && _shadowDistance.value == qualityProfile.ShadowsDrawDistance
            && _bloom.isOn == qualityProfile.BloomEnabled);
    }

    /// <summary>
    /// Appends the translated Custom label only if no option has that text, then selects the last
    /// option with that label without firing change events.
    /// </summary>
    private void AddCustomOptionToGraphicsDropdown()
    {
        if (_graphicsDropdown.options.Find(x => x.text == LocalizationManager.GetTranslation(TranslationKeys.Custom)) ==
            null)
        {
            _graphicsDropdown.AddOptions(new List<string>
                {LocalizationManager.GetTranslation(TranslationKeys.Custom)});
        }
        _graphicsDropdown.SetValueWithoutNotify(_graphicsDropdown.options.FindLastIndex(x =>
            x.text == LocalizationManager.GetTranslation(TranslationKeys.Custom)));
        _isCustomOptionAdded = true;
    }
    
    /// <summary>
    /// Selects the stored tier before removing entries, so the dropdown value never points at a
    /// removed option. Every option whose text equals the translated Custom label is removed.
    /// </summary>
    private void RemoveCustomOptionFromGraphicsDropdown()
    {
        _graphicsDropdown.SetValueWithoutNotify(_currentGraphicsDropdownValue);
        var customOptionsList = _graphicsDropdown.options.FindAll(x =>
            x.text == LocalizationManager.GetTranslation(TranslationKeys.Custom));
        foreach (var customOption in customOptionsList)
        {
            _graphicsDropdown.options.Remove(customOption);
        }
        _isCustomOptionAdded = false;
    }

    /// <summary>
    /// Pushes one tier profile into the graphics controls without notify. It refreshes the texture
    /// caption, then rewires the shadows listener and applies its grayout, which also sets the
    /// shadow distance slider.
    /// </summary>
    private void ReadFromGameQualities(GameSetting.GameQualityValue setting)
    {
        _shadowsOn.SetIsOnWithoutNotify(setting.ShadowsOn);
        _volumetricClouds.SetIsOnWithoutNotify(setting.VolumetricClouds);
        _ambientOcclusion.SetIsOnWithoutNotify(setting.AmbientOcclusion);
        _volumetricFog.SetIsOnWithoutNotify(setting.VolumetricFog);
        _screenSpaceGlobalIllumination.SetIsOnWithoutNotify(setting.ScreenSpaceGlobalIllumination);
        _motionBlur.SetIsOnWithoutNotify(setting.MotionBlur);
        _depthOfField.SetIsOnWithoutNotify(setting.DepthOfField);
        _textureQuality.SetValueWithoutNotify(setting.TextureQuality);
        _textureQuality.RefreshShownValue();
        _shadowsDropdown.SetValueWithoutNotify(setting.ShadowsQuality);
        _antialiasingDropdown.SetValueWithoutNotify(setting.Aliasing);
        _shadowDistance.SetValueWithoutNotify(setting.ShadowsDrawDistance);
        _bloom.SetIsOnWithoutNotify(setting.BloomEnabled);
        _shadowsOn.onValueChanged.RemoveAllListeners();
        _shadowsOn.onValueChanged.AddListener(GrayoutShadowsDistanceSlider);
        GrayoutShadowsDistanceSlider(setting.ShadowsOn);
    }
    #endregion
    

    #endregion

    /// <summary>
    /// Rebuilds the display dropdown from the current layout and selects the display that hosts the
    /// main window, falling back to 0 if none matches. It does nothing while a move is running. It
    /// hides the row and returns when the layout is empty.
    /// </summary>
    private void SetupDisplays()
    {
        if (_isMovingGameToAnotherDisplay)
        {
            return;
        }
        Screen.GetDisplayLayout(_displays);
        if (_displays.Count <= 0)
        {
            if (_displaysObject != null)
            {
                _displaysObject.SetActive(false);
            }
            return;
        }
        if (_displaysObject != null)
        {
            _displaysObject.SetActive(true);
        }
        _displaysDropdown.options.Clear();
        var mainDisplayInfo = Screen.mainWindowDisplayInfo;
        int mainDisplayNumber = 0;
        
        for (int i = 0; i < _displays.Count; i++)
        {
            var display = _displays[i];
            var displayInDropdown = new TMP_Dropdown.OptionData();
            displayInDropdown.text = display.name;
            _displaysDropdown.options.Add(displayInDropdown);
            if (display.Equals(mainDisplayInfo))
            {
                mainDisplayNumber = i;
            }
        }

        _displaysDropdown.SetValueWithoutNotify(mainDisplayNumber);
    }

    /// <summary>
    /// Ignored when no display is known, when the chosen display already hosts the window, or while
    /// a move is in progress.
    /// </summary>
    private void OnDisplayChange(int index)
    {
        if (_displays.Count <= 0 || index > _displays.Count)
        {
            return;
        }
        if (Screen.mainWindowDisplayInfo.Equals(_displays[index]))
        {
            return;
        }
        if (_isMovingGameToAnotherDisplay == false)
        {
            StartCoroutine(MoveGameToAnotherDisplay(index));
        }
    }

    /// <summary>
    /// The guard flag stays set for the whole move and is cleared in `finally` when the iterator
    /// ends. Outside exclusive fullscreen the target point is the centre of the display, so a
    /// 2560x1440 display gives (1280, 720); in exclusive fullscreen it stays (0, 0). The yield
    /// waits for the move operation to finish.
    /// </summary>
    private IEnumerator MoveGameToAnotherDisplay(int index)
    {
        _isMovingGameToAnotherDisplay = true;
        try
        {
            DisplayInfo displayInfo = _displays[index];
            Vector2Int position = new Vector2Int();
            if (Screen.fullScreenMode != FullScreenMode.ExclusiveFullScreen)
            {
                position.x += displayInfo.width / 2;
                position.y += displayInfo.height / 2;
            }
            yield return Screen.MoveMainWindowTo(ref displayInfo, position);
        }
        finally
        {
            _isMovingGameToAnotherDisplay = false;
        }
    }
}
