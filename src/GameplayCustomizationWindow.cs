/*
 * Edits four gameplay options and four difficulty multipliers through toggles and sliders. The
 * chosen values are kept in a DifficultyLevel model until Save writes them to the injected
 * gameplay settings and difficulty. Start branches on whether the active scene is the main menu:
 * there it builds the defaults and applies them, while in game it loads the stored values into the
 * controls and locks some toggles. Every control change goes through SettingsChanged, which
 * refreshes the slider labels, copies the controls into the model and updates the achievement
 * icon. Sliders hold tenths, so a slider value of 15 means a multiplier of 1.5.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using UnityEngine.SceneManagement;

public class GameplayCustomizationWindow : MonoBehaviour
{
    [Inject]
    private readonly GameplaySettings _gameplaySettings;
    [Inject]
    private readonly GameDifficulty _gameplayDifficulty;
    [Inject]
    private readonly Logger _logger;

    [SerializeField]
    private Button _advancedButton;
    [SerializeField]
    private GameObject _achievementIcon;

    /// <summary>
    /// Inspector presets applied by the easy and hard buttons; SetDifficulty replaces them with
    /// _default when the settings are not full.
    /// </summary>
    [SerializeField]
    private DifficultyLevel _easy = new DifficultyLevel();

    [SerializeField]
    private DifficultyLevel _hard = new DifficultyLevel();

    [SerializeField]
    private Toggle _infiniteMoney;
    [SerializeField]
    private Toggle _maxReputation;
    [SerializeField]
    private Toggle _showMissions;
    [SerializeField]
    private Toggle _popups;

    [SerializeField]
    private Slider _needChange;
    [SerializeField]
    private Slider _baseGrants;
    [SerializeField]
    private Slider _bonusGrants;
    [SerializeField]
    private Slider _price;

    [SerializeField]
    private TextMeshProUGUI _needChangeValue;
    [SerializeField]
    private TextMeshProUGUI _baseGrantsValue;
    [SerializeField]
    private TextMeshProUGUI _bonusGrantsValue;
    [SerializeField]
    private TextMeshProUGUI _priceValue;

    /// <summary>
    /// _default is filled from the settings' defaults only in the main menu; in game it keeps its
    /// initializer values. Its multipliers of 1 are also the thresholds AchievementsAllowed
    /// compares against.
    /// </summary>
    private DifficultyLevel _default = new DifficultyLevel();
    /// <summary>
    /// The working model that the controls are read into and that Save writes out; this one
    /// instance is updated in place throughout.
    /// </summary>
    private DifficultyLevel _currentDifficulty = new DifficultyLevel();
    /// <summary>
    /// While this is set, listener callbacks skip copying the controls into the model, so the model
    /// is not overwritten while values are being pushed into the controls.
    /// </summary>
    private bool _isCheckingSlidersAndTogglesInGame;

    [System.Serializable]
    private class DifficultyLevel
    {
        public bool InfiniteMoney;
        public bool MaxReputation;
        public bool ShowMissions = true;
        public bool Popups = true;
        /// <summary>
        /// The 0.1 to 4 range matches the slider range of 1 to 40 divided by 10.
        /// </summary>
        [Range(0.1f, 4)]
        public float NeedChangeMultiplier = 1;
        [Range(0.1f, 4)]
        public float BaseGrantsMultiplier = 1;
        [Range(0.1f, 4)]
        public float BonusGrantsMultiplier = 1;
        [Range(0.1f, 4)]
        public float PriceMultiplier = 1;
    }

    public void Start()
    {
        // Limits come first because a Slider clamps assigned values to its current range.
        SetupSliderValues();
        SetupListeners();

        // In game the window shows the running settings; in the main menu it starts from the
        // defaults.
        if(IsInGame())
        {
            LoadSettingsInGame();
        }
        else
        {
            SetupDefaultValues();
            SetDefaultDifficulty();
            RefreshSliderValues();
        }
    }

    private void SetupDefaultValues()
    {
        _default.InfiniteMoney = _gameplaySettings.DefaultSettings.InfinityMoney;
        _default.MaxReputation = _gameplaySettings.DefaultSettings.MaxReputation;
        _default.ShowMissions = _gameplaySettings.DefaultSettings.ShowIntroductionMission;
        _default.Popups = _gameplaySettings.DefaultSettings.ShowPopups;
        // Multipliers are reset to 1 here; none of them is read from DefaultSettings.
        _default.NeedChangeMultiplier = 1f;
        _default.PriceMultiplier = 1f;
        _default.BaseGrantsMultiplier = 1f;
        _default.BonusGrantsMultiplier = 1f;
    }
    private void SetupSliderValues()
    {
        // A range of 1 to 40 in tenths gives multipliers from 0.1 to 4.0 in steps of 0.1.
        _needChange.maxValue = 40;
        _baseGrants.maxValue = 40;
        _bonusGrants.maxValue = 40;
        _price.maxValue = 40;

        _needChange.minValue = 1;
        _baseGrants.minValue = 1;
        _bonusGrants.minValue = 1;
        _price.minValue = 1;
    }

    private void SetupListeners()
    {
        // Both SettingsChanged overloads are registered: the compiler picks the bool one for
        // toggles and the float one for sliders.
        _infiniteMoney.onValueChanged.AddListener(SettingsChanged);
        _maxReputation.onValueChanged.AddListener(SettingsChanged);
        _showMissions.onValueChanged.AddListener(SettingsChanged);
        _popups.onValueChanged.AddListener(SettingsChanged);

        _needChange.onValueChanged.AddListener(SettingsChanged);
        _baseGrants.onValueChanged.AddListener(SettingsChanged);
        _bonusGrants.onValueChanged.AddListener(SettingsChanged);
        _price.onValueChanged.AddListener(SettingsChanged);
    }

    private void OnEnable()
    {
        if (IsInGame()) return;

        // In the main menu, the advanced button appears only when the settings report IsFull.
        _advancedButton.gameObject.SetActive(_gameplaySettings.IsFull);
        _advancedButton.interactable = true;
    }

    public void LoadSettingsInGame()
    {
        if (!IsInGame()) return;

        // In game the model starts from the live settings rather than from any preset.
        ReadDataFromSettingsTo(ref _currentDifficulty);

        SetupTogglesAndSlidersInGame();
        RefreshSliderValues();
        CheckForEnabledAchievements();
    }

    private void ReadDataAndCheckForEnabledAchievements()
    {
        if(!_isCheckingSlidersAndTogglesInGame)
        ReadDataFromWindowTo(ref _currentDifficulty);

        // The achievement icon is updated even when the model copy is skipped.
        CheckForEnabledAchievements();
    }

    private void RefreshSliderValues()
    {
        // Labels show the truncated multiplier; for example, a slider at 27.6 displays 2.7.
        _needChangeValue.text = SliderValueToRealValue(_needChange.value).ToString();
        _baseGrantsValue.text = SliderValueToRealValue(_baseGrants.value).ToString();
        _bonusGrantsValue.text = SliderValueToRealValue(_bonusGrants.value).ToString();
        _priceValue.text = SliderValueToRealValue(_price.value).ToString();
    }

    private void SettingsChanged(float value)
    {
        RefreshSliderValues();
        ReadDataAndCheckForEnabledAchievements();
    }
    private void SettingsChanged(bool value)
    {
        // Toggles have no value labels, so only the model and the icon are updated.
        ReadDataAndCheckForEnabledAchievements();
    }

    public void Save()
    {
        // Logging runs first because it compares the stored settings with the model; after the
        // writes below, both would hold the same values.
        if (IsInGame()) LogChanges();

        // Computed before the new values are stored. In game it stays false once the stored flag
        // is false, because AchievementsAllowed checks that flag first.
        _gameplaySettings.AchievementsAllowed = AchievementsAllowed();

        // Pushes the saved model back into the controls, which also locks any toggle that is now
        // on for infinite money or max reputation, or off for missions.
        if (IsInGame())
            SetupTogglesAndSlidersInGame();

        _gameplaySettings.InfinityMoney = _currentDifficulty.InfiniteMoney;
        _gameplaySettings.MaxReputation = _currentDifficulty.MaxReputation;
        _gameplaySettings.ShowIntroductionMissions = _currentDifficulty.ShowMissions;
        _gameplaySettings.ShowPopups = _currentDifficulty.Popups;

        var settings = new GameDifficultySetting
        {
            NeedChangeMultiplier = _currentDifficulty.NeedChangeMultiplier,
            BaseGrantsMultiplier = _currentDifficulty.BaseGrantsMultiplier,
            BonusGranstMultiplier = _currentDifficulty.BonusGrantsMultiplier,
            PriceMultiplier = _currentDifficulty.PriceMultiplier
        };

        _gameplayDifficulty.SetDifficulty(settings);
    }

    private void LogChanges()
    {
        string GetOptionStatusIcon(bool status)
        {
            if (status == false) return "[ ] Disabled";

            return "[X] Enabled";
        }

        // Nothing is logged when either injected object is missing.
        if (_gameplayDifficulty == null ||_gameplaySettings == null) return;

        string changes = string.Empty;

        void CompareBoolsAndAddToString(string optionName, bool option, bool current)
        {
            // For example, stored infinite money false with the model true appends a line ending
            // in "[X] Enabled".
            if (!option.Equals(current)) changes += "\n" + optionName + " - NEW VALUE: "
                    + GetOptionStatusIcon(current);
        }
        void CompareFloatsAndAddToString(string optionName, float option, float current)
        {
            // Floats are compared for exact equality, so any difference is logged with the new
            // value in brackets.
            if (!option.Equals(current)) changes += $"\n{optionName} - NEW VALUE: [ {current} ]";
        }

       CompareBoolsAndAddToString("Infinite Money", _gameplaySettings.InfinityMoney, _currentDifficulty.InfiniteMoney);
       CompareBoolsAndAddToString("Max Reputation", _gameplaySettings.MaxReputation, _currentDifficulty.MaxReputation);
       CompareBoolsAndAddToString("Show Introduction Missions", _gameplaySettings.ShowIntroductionMissions, _currentDifficulty.ShowMissions);
       CompareBoolsAndAddToString("PopUps", _gameplaySettings.ShowPopups, _currentDifficulty.Popups);

       CompareFloatsAndAddToString("Speed of animal stats decay", _gameplayDifficulty.NeedChangeMultiplier, _currentDifficulty.NeedChangeMultiplier);
       CompareFloatsAndAddToString("Funds multiplier", _gameplayDifficulty.BaseGrantsMultiplier , _currentDifficulty.BaseGrantsMultiplier);
       CompareFloatsAndAddToString("Donation multiplier", _gameplayDifficulty.BonusGrantsMultiplier, _currentDifficulty.BonusGrantsMultiplier);
       CompareFloatsAndAddToString("Multiplier of prices", _gameplayDifficulty.PriceMultiplier, _currentDifficulty.PriceMultiplier);

       // A log entry is written only if at least one option differs.
       if (changes != string.Empty)
       {
            _logger.Log(LogType.Log, "Gameplay Customization Window", this, "Gameplay and/or Difficulty values CHANGED.",
               "Changed values:" + changes);
       }
       
    }
    private void SetupTogglesAndSlidersInGame()
    {
        // Set around the pushes so that listener callbacks leave the model alone while the
        // controls change.
        _isCheckingSlidersAndTogglesInGame = true;
        SetupAndBlockTogglesInGame();
        SetupSlidersInGame();
        _isCheckingSlidersAndTogglesInGame = false;
    }
    private void SetupAndBlockTogglesInGame()
    {
        _infiniteMoney.SetIsOnWithoutNotify(_currentDifficulty.InfiniteMoney);
        _maxReputation.SetIsOnWithoutNotify(_currentDifficulty.MaxReputation);
        _showMissions.SetIsOnWithoutNotify(_currentDifficulty.ShowMissions);
        _popups.SetIsOnWithoutNotify(_currentDifficulty.Popups);

        // Once a run has infinite money or max reputation on, or introduction missions off, the
        // matching toggle is made read-only; this class never sets interactable back to true.
        if(_currentDifficulty.InfiniteMoney)
            _infiniteMoney.interactable = false;

        if (_currentDifficulty.MaxReputation)
            _maxReputation.interactable = false;

        if (!_currentDifficulty.ShowMissions)
            _showMissions.interactable = false;
    }

    private void SetupSlidersInGame()
    {
        // Multipliers are stored as real values and shown as tenths on the slider; for example,
        // 1.5 becomes 15.
        _needChange.SetValueWithoutNotify(_currentDifficulty.NeedChangeMultiplier * 10);
        _baseGrants.SetValueWithoutNotify(_currentDifficulty.BaseGrantsMultiplier * 10);
        _bonusGrants.SetValueWithoutNotify(_currentDifficulty.BonusGrantsMultiplier * 10);
        _price.SetValueWithoutNotify(_currentDifficulty.PriceMultiplier * 10);
    }
    public void SetEasyDifficulty()
    {
        SetDifficulty(_easy);
    }
    public void SetDefaultDifficulty()
    {
        SetDifficulty(_default);
    }
    public void SetHardDifficulty()
    {
        SetDifficulty(_hard);
    }
    public void CancelChanges()
    {
        // Only the model is reloaded from the stored settings; the controls and labels keep what
        // they currently show.
        ReadDataFromSettingsTo(ref _currentDifficulty);
    }


    private void SetDifficulty(DifficultyLevel difficultyLevel)
    {
        // Without full settings, every preset button falls back to the default level.
        if (!_gameplaySettings.IsFull)
        {
            difficultyLevel = _default;
        }

        _infiniteMoney.SetIsOnWithoutNotify(difficultyLevel.InfiniteMoney);
        _maxReputation.SetIsOnWithoutNotify(difficultyLevel.MaxReputation);
        _showMissions.SetIsOnWithoutNotify(difficultyLevel.ShowMissions);
        _popups.SetIsOnWithoutNotify(difficultyLevel.Popups);

        _needChange.SetValueWithoutNotify(difficultyLevel.NeedChangeMultiplier * 10);
        _baseGrants.SetValueWithoutNotify(difficultyLevel.BaseGrantsMultiplier * 10);
        _bonusGrants.SetValueWithoutNotify(difficultyLevel.BonusGrantsMultiplier * 10);
        _price.SetValueWithoutNotify(difficultyLevel.PriceMultiplier * 10);

        // Controls were set without notify, so the labels and the model are refreshed here by hand.
        RefreshSliderValues();
        ReadDataFromWindowTo(ref _currentDifficulty);
        CheckForEnabledAchievements();
    }

    /// <summary>
    /// Copies the control state into the given model, converting slider tenths back to multipliers.
    /// </summary>
    private void ReadDataFromWindowTo(ref DifficultyLevel difficultyLevel)
    {
        difficultyLevel.InfiniteMoney = _infiniteMoney.isOn;
        difficultyLevel.MaxReputation = _maxReputation.isOn;
        difficultyLevel.ShowMissions = _showMissions.isOn;
        difficultyLevel.Popups = _popups.isOn;

        difficultyLevel.NeedChangeMultiplier = SliderValueToRealValue(_needChange);
        difficultyLevel.BaseGrantsMultiplier = SliderValueToRealValue(_baseGrants);
        difficultyLevel.BonusGrantsMultiplier = SliderValueToRealValue(_bonusGrants);
        difficultyLevel.PriceMultiplier = SliderValueToRealValue(_price);
    }

    private void ReadDataFromSettingsTo(ref DifficultyLevel difficultyLevel)
    {
        difficultyLevel.InfiniteMoney = _gameplaySettings.InfinityMoney;
        difficultyLevel.MaxReputation = _gameplaySettings.MaxReputation;
        difficultyLevel.ShowMissions = _gameplaySettings.ShowIntroductionMissions;
        difficultyLevel.Popups = _gameplaySettings.ShowPopups;

        difficultyLevel.NeedChangeMultiplier = _gameplayDifficulty.NeedChangeMultiplier;
        difficultyLevel.BaseGrantsMultiplier = _gameplayDifficulty.BaseGrantsMultiplier;
        difficultyLevel.BonusGrantsMultiplier = _gameplayDifficulty.BonusGrantsMultiplier;
        difficultyLevel.PriceMultiplier = _gameplayDifficulty.PriceMultiplier;
    }

    private float SliderValueToRealValue(Slider slider)
    {
        return SliderValueToRealValue(slider.value);
    }
    private float SliderValueToRealValue(float value)
    {
        // Truncates to whole tenths before dividing, so a slider at 9.99 gives 0.9, not 1.0.
        return (int)value / 10f;   
    }
    private void CheckForEnabledAchievements()
    {
        // The icon is shown when the current choices disable achievements.
        _achievementIcon.SetActive(!AchievementsAllowed());
    }

    /// <summary>
    /// Achievements stay allowed only when no easing option is chosen. A need-change of 0.8, a
    /// price of 0.9 or base grants of 1.2 each return false, while a need-change of 2.0 or a price
    /// of 1.5 keeps them allowed.
    /// </summary>
    private bool AchievementsAllowed()
    {
        if (IsInGame() && !_gameplaySettings.AchievementsAllowed) return false;

        if (_currentDifficulty.InfiniteMoney) return false;

        if(_currentDifficulty.MaxReputation) return false;

        if (_currentDifficulty.NeedChangeMultiplier < _default.NeedChangeMultiplier) return false;

        if(_currentDifficulty.BaseGrantsMultiplier > _default.BaseGrantsMultiplier) return false;

        if (_currentDifficulty.BonusGrantsMultiplier > _default.BonusGrantsMultiplier) return false;

        if(_currentDifficulty.PriceMultiplier < _default.PriceMultiplier) return false;

        return true;
    }
    private bool IsInGame()
    {
        // Any scene other than the main menu counts as in game.
        return SceneManager.GetActiveScene().name != Scenes.MainMenu;
    }
}
