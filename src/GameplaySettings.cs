/*
 * Holds the gameplay flags and tuning numbers of a session in one serializable object, whose
 * Initialize Zenject calls through IInitializable. Many flag properties forward to
 * CurrentSettings, which LoadDefaultSettings overwrites from DefaultSettings. Others, such as
 * ThrowingOutItems, BlockExpandTerrain, BlockAnimalDisease and FreePlay, have their own backing
 * fields and are untouched by that reset. Save locking is kept by the nested BlockSave as a list
 * of reasons, and saving counts as locked while any reason remains. Initialize must run before
 * BlockedSave is used, because it is the only place here that creates that object.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[System.Serializable]
public class GameplaySettings : IInitializable
{
    /// <summary>
    /// A group of flags that can be copied as a whole; DefaultSettings and CurrentSettings are both
    /// of this type.
    /// </summary>
    [System.Serializable]
    public class GameplaySettingsVariables
    {
        public bool InfinityFoodAndWater = false;

        public bool BlockDemolishing = false;

        public bool ThrowingOutItems = true;
        public bool InfinityMoney = false;
        public bool MaxReputation = false;
        public bool ShowIntroductionMission = true;
        public bool ShowPopups = true;
        public bool AchievementsAllowed = true;

        /// <summary>
        /// Copies six of the eight flags. ShowPopups and AchievementsAllowed keep their current
        /// values in the target, so LoadDefaultSettings does not reset them.
        /// </summary>
        public void CopyTo(GameplaySettingsVariables settings)
        {
            settings.InfinityFoodAndWater = InfinityFoodAndWater;
            settings.BlockDemolishing = BlockDemolishing;
            settings.ThrowingOutItems = ThrowingOutItems;
            settings.InfinityMoney = InfinityMoney;
            settings.MaxReputation = MaxReputation;
            settings.ShowIntroductionMission = ShowIntroductionMission;
        }
    }

    /// <summary>
    /// Tracks why saving is blocked as a list of reasons rather than one flag, so separate callers
    /// can lock and unlock without clearing each other's lock.
    /// </summary>
    [System.Serializable]
    public class BlockSave
    {
        /// <summary>
        /// Filled only when the object is created through the container, as Initialize does.
        /// AddReason and both remove-with-log methods write through it.
        /// </summary>
        [Inject] private readonly Logger _logger;

        /// <summary>
        /// May hold the same reason more than once, because AddReason does not check for
        /// duplicates.
        /// </summary>
        [SerializeField] private List<BlockSavingReason> _reason = new List<BlockSavingReason>();

        public bool Locked
        {
            get { return _reason.Count > 0; }
        }

        /// <summary>
        /// Returns the oldest reason still in the list, or None when saving is unlocked. For
        /// example, after adding A, adding B and removing A, it returns B.
        /// </summary>
        public BlockSavingReason GetReason()
        {
            if (_reason.Count == 0)
                return BlockSavingReason.None;

            return _reason[0];
        }

        public void AddReason(BlockSavingReason reason)
        {
            _reason.Add(reason);
            _logger.Log(LogType.Log, "Gameplay Settings", this, $"Saving locked, reason: {reason}");
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, so a reason added twice stays locked
        /// after one call. RemoveAllReasonOfType drops every copy.
        /// </summary>
        public void RemoveReason(BlockSavingReason reason)
        {
            if (_reason.Contains(reason))
                _reason.Remove(reason);

            if (Locked)
            {
                string reasons = "Saving still locked, reasons:\n";
                for (int i = 0; i < _reason.Count; i++)
                {
                    reasons += $"{_reason[i]}\n";
                }
                _logger.Log(LogType.Log, "Gameplay Settings", this, "Saving still locked", reasons);
            }
            else
            {
                _logger.Log(LogType.Log, "Gameplay Settings", this, "Saving unlocked");
            }
        }

        public void RemoveAllReasonOfType(BlockSavingReason reason)
        {
            if (_reason.Count == 0)
                return;
            
            // Walks from the end so that RemoveAt does not shift entries still waiting to be
            // checked. A forward loop would skip the element after each removal.
            for (int i = _reason.Count - 1; i >= 0; i--)
            {
                if (_reason[i] == reason)
                    _reason.RemoveAt(i);
            }
            
            if (Locked)
            {
                string reasons = "Saving still locked, reasons:\n";
                for (int i = 0; i < _reason.Count; i++)
                {
                    reasons += $"{_reason[i]}\n";
                }
                _logger.Log(LogType.Log, "Gameplay Settings", this, "Saving still locked", reasons);
            }
            else
            {
                _logger.Log(LogType.Log, "Gameplay Settings", this, "Saving unlocked");
            }
        }

        /// <summary>
        /// Clears the list without logging, unlike the other remove methods.
        /// </summary>
        public void RemoveAllReason()
        {
            _reason.Clear();
        }
    }

    /// <summary>
    /// Derived from the serialized _gameType, which has no setter, so nothing here changes these
    /// values at run time.
    /// </summary>
    public bool IsPrologue { get { return _gameType == GameType.Prologue; } }
    public bool IsDemo { get { return _gameType == GameType.Demo; } }
    public bool IsFull { get { return _gameType == GameType.Full; } }
    public bool IsBeta { get { return _gameType == GameType.Beta; } }

    [Inject] private DiContainer _diContainer;

    public GameType GameType { get { return _gameType; } }

    public GameplaySettingsVariables DefaultSettings = new GameplaySettingsVariables();

    /// <summary>
    /// Holds the live values behind the forwarding properties below. LoadDefaultSettings overwrites
    /// most of it from DefaultSettings.
    /// </summary>
    [SerializeField] private GameplaySettingsVariables CurrentSettings = new GameplaySettingsVariables();

    public Color NoInteractionOutlineColor;
    public Color PickableOutlineColor;
    public Color InteractionOutlineColor;

    [field: SerializeField] public bool EnableGamepad { get; set; }
    public bool DrawTextureComputerShaderWorks = true;
    public bool DrawWorldComputeShaderWorks = true;
    public bool ResetAnimalsPosition = true;
    public bool ResetPlayerPositionToComputer = true;
    public bool ResetPlayerPositionToDriveway = true;

    [SerializeField] private GameType _gameType;

    [field: SerializeField] public AnimalType AnimalOnStart { get; set; }= AnimalType.None;
    public bool AchievementsAllowed
    {
        get { return CurrentSettings.AchievementsAllowed; }
        set { CurrentSettings.AchievementsAllowed = value; }
    }
    
    public bool ShowPopups
    {
        get { return CurrentSettings.ShowPopups; }
        set { CurrentSettings.ShowPopups = value; }
    }

    public bool ShowIntroductionMissions
    {
        get { return CurrentSettings.ShowIntroductionMission; }
        set { CurrentSettings.ShowIntroductionMission = value; }
    }

    /// <summary>
    /// Kept outside CurrentSettings even though GameplaySettingsVariables has a field of the same
    /// name, so CopyTo and LoadDefaultSettings never change this value.
    /// </summary>
    public bool ThrowingOutItems { get; set; } = true;
    
    public bool InfinityFillingAndSprinkling
    {
        get { return CurrentSettings.InfinityFoodAndWater; }
        set { CurrentSettings.InfinityFoodAndWater = value; }
    }

    public bool BlockExpandTerrain { get; set; } = true;

    public bool BlockDemolishing
    {
        get { return CurrentSettings.BlockDemolishing; }
        set { CurrentSettings.BlockDemolishing = value; }
    }

    [field: SerializeField] public bool BlockAnimalDisease { get; set; } = true;

    public bool InfinityMoney
    {
        get { return CurrentSettings.InfinityMoney; }
        set { CurrentSettings.InfinityMoney = value; }
    }
    
    public bool MaxReputation
    {
        get { return CurrentSettings.MaxReputation; }
        set { CurrentSettings.MaxReputation = value; }
    }

    [field: SerializeField] 
    public int ExaminationTimeSendingEmailDelay { get; private set; } = 10;

    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so the default (10, 60) yields 10 to
    /// 59. A new value is drawn on every read.
    /// </summary>
    public int RandomHumanGeneratingDelay { get { return Random.Range(_randomHumanGeneratingDelay.x, _randomHumanGeneratingDelay.y); } }
    
    // Animal Visitation
    [field: SerializeField] public int VisitationCost { get; set; } = 1000;
    [field: SerializeField] public int VisitationTime { get; set; } = 10;

    // Animal Extension
    [field: SerializeField] public int AnimalTimeExtensionCost { get; set; } = 25;
    [field: SerializeField, Tooltip("This is in seconds")] public int AnimalTimeExtensionDuration { get; set; } = 3600;

    /// <summary>
    /// The default curve gives 1 at key 1 and 0.3 at key 20, with values in between interpolated
    /// along the curve.
    /// </summary>
    [SerializeField] private AnimationCurve _difficultyPropotionalToAnimalNumber = new AnimationCurve(new Keyframe[]
    { 
        new Keyframe(1, 1),
        new Keyframe(20, 0.3f)
    });
    public AnimationCurve DifficultyPropotionalToAnimalNumber { get { return _difficultyPropotionalToAnimalNumber; } }

    //Shelter cleaning control
    [Header("Shelter Cleanliness Control")]
    [SerializeField] private Vector2Int _shelerControlInterval = new Vector2Int(10, 15);
    [SerializeField] private int _shelerControlDelay = 300;
    [SerializeField] private int _shelerControlBonusMoney = 500;
    [SerializeField] private int _reputationPenaltyPerStar = 1;
    [SerializeField] private int _shelterWellMaintainPercent = 70;
    [SerializeField] private int _shelterMediumMaintainPercent = 40;

    public Vector2Int ShelerControlInterval { get { return _shelerControlInterval; } }
    public int ShelterControlDelay { get { return _shelerControlDelay; } }
    public int ShelterControlBonusMoneyPerStar { get { return _shelerControlBonusMoney; } }
    public int ShelterWellMaintainPercent { get { return _shelterWellMaintainPercent; } }
    public int ShelterMediumMaintainPercent { get { return _shelterMediumMaintainPercent; } }
    public int ReputationPenaltyPerStar { get { return _reputationPenaltyPerStar; } }

    [Header("Adoptions")]
    [SerializeField] private int _fundsMin = 100;
    [SerializeField] private int _fundsMax = 500;
    public int FundsMin { get { return _fundsMin; } }
    public int FundsMax { get { return _fundsMax; } }

    [SerializeField] private int _adoptionHappinessThreshold = 10;
    [SerializeField] private int _adoptionUnhappinessThreshold = -10;

    public int AdoptionHappinessThreshold { get { return _adoptionHappinessThreshold; } }
    public int AdoptionUnhappinessThreshold { get { return _adoptionUnhappinessThreshold; } }

    [SerializeField] private int _maxPositivePerksPerHuman = 4;
    [SerializeField] private int _maxNegativePerksPerHuman = 4;

    [SerializeField] private Vector2Int _randomHumanGeneratingDelay = new Vector2Int(10, 60);

    public int MaxPositivePerksPerHuman { get { return _maxPositivePerksPerHuman; } }
    public int MaxNegativePerksPerHuman { get { return _maxNegativePerksPerHuman; } }

    public bool BlockCancelAd { get; set; } = false;

    public BlockSave BlockedSave;
    [field: SerializeField] public bool BlockedEnterBuildMode { get; set; } = false;
    [field: SerializeField] public bool DuringTutorial { get; set; } = false;
    
    [field: SerializeField] public bool FreePlay { get; set; } = false;

    /// <summary>
    /// Creates BlockedSave through the container so its logger is injected. This must come before
    /// LoadDefaultSettings, which clears BlockedSave. FreePlay is forced to true and the three
    /// position-reset flags to false, overriding the serialized values.
    /// </summary>
    public void Initialize()
    {
        BlockedSave = _diContainer.Instantiate<BlockSave>();

        DuringTutorial = false;
        FreePlay = true;
        ResetAnimalsPosition = false;
        ResetPlayerPositionToComputer = false;
        ResetPlayerPositionToDriveway = false;

        LoadDefaultSettings();
    }

    /// <summary>
    /// Resets only the flags held in CurrentSettings, except ShowPopups and AchievementsAllowed,
    /// plus all save-lock reasons and the build-mode lock.
    /// </summary>
    private void LoadDefaultSettings()
    {
        DefaultSettings.CopyTo(CurrentSettings);

        BlockedSave.RemoveAllReason();
        BlockedEnterBuildMode = false;
    }

    /// <summary>
    /// Returns true when either compute-shader flag is false, and false only when both report
    /// working.
    /// </summary>
    public bool ComputeShadersDoesNotWorks()
    {
        if (!DrawTextureComputerShaderWorks)
            return true;

        if (!DrawWorldComputeShaderWorks)
            return true;

        return false;
    }
}
