/*
 * Tracks reputation points and a level for the Main and Horses shelters, driven by SignalBus
 * events. Every change goes through the private ChangeReputation. It caps the amount when the
 * demo, prologue or beta flag is set, stores it and fires a RefreshShelterReputationEvent built by
 * ReputationInfo. ReputationInfo recomputes the level from the shared ReputationLevels thresholds
 * and signals level-ups. When IsGameSaved returns false, Start gives each shelter 12 points or max
 * reputation. On SecondLoadGameEvent, Load restores the amounts from SaveData and refreshes at the
 * end of the frame, and Save writes both amounts back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Zenject;

[System.Serializable]
public class Reputation
{
    /// <summary>
    /// Derived by ReputationInfo from ReputationAmount; only the amount is saved.
    /// </summary>
    public int ReputationLevel;
    public float ReputationAmount;
    public ShelterName ShelterName;
}


public class ReputationManager : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly ReputationSetting _reputationSettings;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly Logger _logger;

    public List<StatusLevel> ReputationLevels { get; private set; }

    /// <summary>
    /// Awake adds exactly one entry per shelter, and the Find lookups throughout assume that entry
    /// exists.
    /// </summary>
    public List<Reputation> Reputations = new List<Reputation>();
   
    /// <summary>
    /// Guards EnableMaxReputation, so the max bonus is added only once.
    /// </summary>
    private bool _maxReputationEnabled;
    public bool MaxReputationEnabled => _maxReputationEnabled;

    void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Subscribe<ChangeReputationEvent>(ChangeReputation);
        _signalBus.Subscribe<RefreshSettingsEvent>(EnableMaxReputation);
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Unsubscribe<ChangeReputationEvent>(ChangeReputation);
        _signalBus.Unsubscribe<RefreshSettingsEvent>(EnableMaxReputation);
    }

    private void Awake()
    {
        Reputations.Add(new Reputation() { ReputationAmount = 0, ReputationLevel = 1, ShelterName = ShelterName.Main});
        Reputations.Add(new Reputation() { ReputationAmount = 0, ReputationLevel = 1, ShelterName = ShelterName.Horses});
        
        List<StatusLevel> levels = new List<StatusLevel> {
            new StatusLevel(1, 300),
            new StatusLevel(2, 1500),
            new StatusLevel(3, 3500),
            new StatusLevel(4, 7000),
            new StatusLevel(5, 15000),
        };
        ReputationLevels = levels;
    }

    private void Start()
    {
        // Otherwise setup happens in Load, when SecondLoadGameEvent arrives.
        if (!_saveLoadGameManager.IsGameSaved())
            SetupAfterGameIsLoaded();
    }

    private void SetupAfterGameIsLoaded()
    {
        _maxReputationEnabled = _gameplaySettings.MaxReputation;
        
        if (_maxReputationEnabled)
        {
            // The flag is cleared first because EnableMaxReputation returns at once when it is
            // already set, so the bonus would never be added.
            _maxReputationEnabled = false;
            EnableMaxReputation();
            return;
        }
        // New games start each shelter at 0 + 12 = 12 points, with no notification.
        ChangeReputation(12, ShelterName.Main, false);
        ChangeReputation(12, ShelterName.Horses, false);
    }

    void OnAnimalTakenAway(AnimalTakenAwayEvent takenAwayEvent)
    {
        // Horses lower the Horses shelter and every other animal type lowers Main, by the
        // configured penalty made negative.
        if (takenAwayEvent.Animal.Type == AnimalType.Horse)
        {
            ChangeReputation(-_reputationSettings.AnimalTakenAwayRepPenlty, ShelterName.Horses);
        }

        if (takenAwayEvent.Animal.Type != AnimalType.Horse)
        {
            ChangeReputation(-_reputationSettings.AnimalTakenAwayRepPenlty, ShelterName.Main);
        }
    }

    private void ChangeReputation(ChangeReputationEvent myEvent)
    {
        ChangeReputation(myEvent.ReputationChange, myEvent.ShelterName, myEvent.AutoNotification);
    }

    private void EnableMaxReputation()
    {
        if (_maxReputationEnabled) return;
        if (!_gameplaySettings.MaxReputation) return;

        _maxReputationEnabled = true;
        // The last level's threshold is added to the current amount rather than set, so 100 points
        // become 100 plus that threshold, still subject to the demo, prologue and beta caps.
        ChangeReputation(ReputationLevels[ReputationLevels.Count - 1].ActivateThreshold, ShelterName.Horses, false);
        ChangeReputation(ReputationLevels[ReputationLevels.Count - 1].ActivateThreshold, ShelterName.Main, false);
        _logger.Log(UnityEngine.LogType.Log, "Reputation Manager", this, "Max reputation ENABLED.", "", "EnableMaxReputation");
    }
    
    /// <summary>
    /// Changes user reputation
    /// </summary>
    private void ChangeReputation(float change, ShelterName shelterName, bool autoNotification = true)
    {
        // A zero change fires no events at all.
        if (change == 0) return;
        var oldRepAmount = Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount;
        var newRepAmount = Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount + change;
        
        // Caps apply only when the flag is set and the new amount exceeds the cap. For example, in
        // demo, 180 + 50 = 230 becomes 200. Negative amounts are never raised to 0.
        if (newRepAmount > 200 && _gameplaySettings.IsDemo)
            newRepAmount = Mathf.Clamp(newRepAmount, 0, 200);
        if (newRepAmount > 500 && _gameplaySettings.IsPrologue)
            newRepAmount = Mathf.Clamp(newRepAmount, 0, 500);
        if (newRepAmount > 4300 && _gameplaySettings.IsBeta)
            newRepAmount = Mathf.Clamp(newRepAmount, 0, 4300);
        
        _logger.Log(UnityEngine.LogType.Log, "Reputation Manager", this,
            $"Reputation CHANGED by: {change} for shelter: \"{shelterName}\". Reputation after the change: {newRepAmount}", "", "ChangeReputation");
        
        Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount = newRepAmount;
        // With autoNotification true, ReputationInfo can also fire the level-up events.
        _signalBus.Fire(ReputationInfo(shelterName, autoNotification));

        // Every change that leaves the amount at or below 0 fires ShelterShutDown again.
        if (Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount <= 0) 
            _signalBus.Fire(new ShelterShutDown());

        // The notice carries the change as text, so a change of 25 shows "25" and a change of -10
        // shows "-10".
        if (!autoNotification) return;
        if (change > 0)
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ReputationBonus, 
                    new TranslationParameter(TranslationKeys.ReputationKey, $"{change.ToString()}")));
        else
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ReputationBonus, 
                new TranslationParameter(TranslationKeys.ReputationKey, $"{change.ToString()}")));

    }

    /// <summary>
    /// Returns info about the status and level and user reputation and level
    /// </summary>
    public RefreshShelterReputationEvent ReputationInfo(ShelterName shelterName, bool notification = true)
    {
        var reputation = Reputations.Find(x => x.ShelterName == shelterName);
        if (reputation == null) return null;

        var previousLevel = reputation.ReputationLevel;
        // The level is reset and rebuilt in ascending order, so it ends on the highest active
        // level, or 0 when none is active.
        reputation.ReputationLevel = 0;
        StatusLevel current = null;
        StatusLevel next = null;

        // ReputationLevels is shared by both shelters, so each level's Active state holds
        // whichever shelter was evaluated last; the level-up event fires when a level above the
        // shelter's previous level becomes active.
        for (int i = 0; i < ReputationLevels.Count; i++)
        {
            // True when this level's number is above the shelter's level before the call. For
            // example, moving from level 2 to active level 3 fires ReputationLevelUpEvent with
            // Level = 2, which is the list index, not the level number. Level 1 never notifies
            // from the starting level 1.
            bool wasActiveBeforeUpdate = ReputationLevels[i].Level > previousLevel;
            ReputationLevels[i].Update(Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount);
            if (ReputationLevels[i].Active)
            {
                if (wasActiveBeforeUpdate && notification)
                {
                    _signalBus.Fire(new ReputationLevelUpEvent(){Level = i});
                    _signalBus.Fire(new MissionNotificationEvent(TranslationKeys.NewReputationLevel));
                }

                if (ReputationLevels[i].Level >= Reputations.Find(x => x.ShelterName == shelterName).ReputationLevel)
                {
                    Reputations.Find(x => x.ShelterName == shelterName).ReputationLevel = ReputationLevels[i].Level;
                    current = ReputationLevels[i];
                    // At the top level next is the same entry, so Min equals Max.
                    if (i + 1 < ReputationLevels.Count)
                    {
                        next = ReputationLevels[i + 1];
                    }
                    else
                    {
                        next = current;
                    }
                }
            }
        }

        // With no active level, Min is 0 and Max is the first level's threshold.
        if (next == null)
            next = ReputationLevels[0];

        return new RefreshShelterReputationEvent()
        {
            Min = current != null ? current.ActivateThreshold : 0,
            Max = next.ActivateThreshold,
            Value = Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount,
            Level = Reputations.Find(x => x.ShelterName == shelterName).ReputationLevel,
            ShelterName = shelterName
        };
    }

    public int GetReputationLevel(ShelterName shelterName)
    {
        return Reputations.Find(x => x.ShelterName == shelterName).ReputationLevel;
    }
    
    private void Save()
    {
        var saveInfoMain = new ReputationSaveInfo
        {
            Reputation = Reputations.Find(x => x.ShelterName == ShelterName.Main).ReputationAmount,
        };
        
        var saveInfoHorses = new ReputationSaveInfo
        {
            Reputation = Reputations.Find(x => x.ShelterName == ShelterName.Horses).ReputationAmount,
        };
        _saveLoadGameManager.SaveData.RaputationSaveInfoHorses = saveInfoHorses;
        _saveLoadGameManager.SaveData.RaputationSaveInfoMain = saveInfoMain;
    }
    private void SetReputation(ShelterName shelterName, float amount)
    { 
        Reputations.Find(x => x.ShelterName == shelterName).ReputationAmount = amount;
    }

    private void Load()
    {
        // Taking the flag from settings keeps a later RefreshSettingsEvent from adding the max
        // bonus again.
        _maxReputationEnabled = _gameplaySettings.MaxReputation;
        // A SaveData holding RaputationSave but no RaputationSaveInfoMain has its amount moved
        // into Main and the field cleared, so the next Save writes only the per-shelter fields.
        if (_saveLoadGameManager.SaveData.RaputationSave != null &&
            _saveLoadGameManager.SaveData.RaputationSaveInfoMain == null)
        {
            SetReputation(ShelterName.Main, _saveLoadGameManager.SaveData.RaputationSave.Reputation);
            
            _saveLoadGameManager.SaveData.RaputationSave = null;
        }
        if (_saveLoadGameManager.SaveData.RaputationSaveInfoMain != null)
            SetReputation(ShelterName.Main, _saveLoadGameManager.SaveData.RaputationSaveInfoMain.Reputation);
        if (_saveLoadGameManager.SaveData.RaputationSaveInfoHorses != null)
            SetReputation(ShelterName.Horses, _saveLoadGameManager.SaveData.RaputationSaveInfoHorses.Reputation);

        // The refresh waits until the end of the frame and passes no notification, so a load shows
        // no level-up notices; ReputationLoadedEvent follows both refreshes.
        StartCoroutine(LateUpdateReputation());
    }

    private IEnumerator LateUpdateReputation()
    {
        yield return new WaitForEndOfFrame();
        _signalBus.Fire(ReputationInfo(ShelterName.Horses, false));
        _signalBus.Fire(ReputationInfo(ShelterName.Main, false));
        
        _signalBus.Fire(new ReputationLoadedEvent());
    } 
}
