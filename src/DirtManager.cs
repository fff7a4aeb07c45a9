/*
 * Keeps the dirt state and cleanliness percentage of one shelter and runs its recurring
 * cleanliness inspection. Dirt objects report through ChangedDirtState events, which update
 * per-type counters and trigger a recount. The recount also gathers cage cleanliness by firing an
 * event that carries a callback, then blends both into an integer percent and broadcasts it. Each
 * frame, while the shelter's DLC is available, a two-phase timer counts down to an announcement,
 * then through a delay to the inspection. The inspection grades the percent and fires notification
 * and email events, plus money or reputation events depending on the grade. Only the timers are
 * saved, in a per-shelter slot reached by reference.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DG.Tweening;

public class DirtManager : MonoBehaviour
{
    /// <summary>
    /// Filters incoming dirt events and selects the DLC gate and the save slot; it is also the
    /// shelter named in every event this class fires.
    /// </summary>
    [SerializeField] private ShelterName _shelterName = ShelterName.Main;

    /// <summary>
    /// Percentage points taken off a base of 100 for each counted dirt, rubbish or excrement item;
    /// the result is floored at 0 before blending.
    /// </summary>
    [SerializeField] private float _penaltyPercentageForDirt = 15;
    [SerializeField] private float _penaltyPercentageForRubbishes = 5;
    [SerializeField] private float _penaltyPercentageForExcrement = 5;

    /// <summary>
    /// Relative weights of the average cage percent and the dirt-based percent in the final blend;
    /// only their ratio matters, because the result is divided by their sum.
    /// </summary>
    [SerializeField] private float _cageDirtinessWage = 5;
    [SerializeField] private float _otherDirtinessWage = 1;

    /// <summary>
    /// Acts as a set of objects currently dirty in this shelter, so a repeated dirty or clean event
    /// for the same object does not change the counters twice.
    /// </summary>
    [SerializeField] private List<AbleToThrowOut> _dirtableObjects = new List<AbleToThrowOut>();

    /// <summary>
    /// _dirtsCount sums dust and puddles, and _excrementsCount sums poop and urine; only these sums
    /// and _rubbishCount feed the penalty, while the subtype counters serve the getters.
    /// </summary>
    private int _dirtsCount;
    private int _puddlesCount;
    private int _dustCounts;

    private int _rubbishCount;

    private int _excrementsCount;
    private int _poopsCount;
    private int _urineCount;

    /// <summary>
    /// Accumulators that each recount resets and then refills through AddCageCleanliness.
    /// </summary>
    private float _cages;
    private float _wholeCageCleanlinessPercent;

    [Inject] private readonly DLCManager _DLCManager;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _setting;
    [Inject] private readonly ReputationSetting _reputationSetting;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly ReputationManager _reputationManager;

    /// <summary>
    /// Compared with a strict greater-than against the truncated integer percent, so 96 or more is
    /// needed.
    /// </summary>
    private static float _reqPercentToAchievement  = 95;
    private int _cleanliness;

    /// <summary>
    /// _controllTimer counts seconds until the announcement, then _controllDelayTimer counts
    /// seconds from the announcement until the inspection.
    /// </summary>
    private float _controllTimer;
    private float _controllDelayTimer;


    private void Awake()
    {
        _signalBus.Subscribe<CountShelterCleanlinessEvent>(CountCleanlinessPercent);
        _signalBus.Subscribe<ChangedDirtState>(ChangedDirtState);

        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<SaveGameEvent>(Save);
    }

    private void OnDestroy()
    {
        _signalBus.Unsubscribe<CountShelterCleanlinessEvent>(CountCleanlinessPercent);
        _signalBus.Unsubscribe<ChangedDirtState>(ChangedDirtState);

        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
    }

    private void Start()
    {
        // With a saved game, the timers are left for Load to restore from the save slot instead of
        // drawing new ones.
        if (!_saveLoadGameManager.IsGameSaved())
        {
            RandomizeControllTimer();
        }

        CountCleanlinessPercent();
    }

    private void Update()
    {
        // Inspections and their timers pause while the DLC matching this shelter is unavailable.
        if (_DLCManager.IsDLCAvailable(DLC()) == false) { return; }

        CalculateControllTime();
    }

    /// <summary>
    /// The Horses shelter needs the Horses DLC; every other shelter maps to Basic.
    /// </summary>
    private DLCName DLC()
    {
        switch(_shelterName)
        {
            case ShelterName.Horses:
                return DLCName.Horses;
        }

        return DLCName.Basic;
    }

    private void CalculateControllTime()
    {
        // The announcement fires once, in the frame the timer crosses zero; that frame returns, so
        // the delay starts counting on the next frame.
        if(_controllTimer > 0)
        {
            _controllTimer -= Time.deltaTime;
            if (_controllTimer <= 0) { ControllAnnouncement(); }
            return;
        }

        if(_controllDelayTimer > 0)
        {
            _controllDelayTimer -= Time.deltaTime;
            return;
        }

        // Reached only when both timers are at or below zero, so a save restored with both at zero
        // inspects on the next frame without an announcement.
        PerformControll();
        RandomizeControllTimer();     
    }

    

    private void RandomizeControllTimer()
    {
        // Settings are in minutes: an interval of (10, 20) and a delay of 2 give 600 to 1200
        // seconds until the announcement and 120 more until the inspection.
        _controllTimer = Random.Range(_setting.ShelerControlInterval.x, _setting.ShelerControlInterval.y) * 60;
        _controllDelayTimer = _setting.ShelterControlDelay * 60;
    }

    private void ControllAnnouncement()
    {
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.PrepareForCleanlinessInspection));
        _signalBus.Fire(new SendEmailEvent(TranslationKeys.InspectionEmail));
    }

    private void PerformControll()
    {
        // Recounts first so the grade reflects the dirt and cage states at inspection time.
        CountCleanlinessPercent();

        bool ShouldReceiveAchievementPoint()
        {
            return _cleanliness > _reqPercentToAchievement;
        }

        bool IsWellMaintained()
        {
            return _cleanliness > _setting.ShelterWellMaintainPercent;
        }

        bool IsMediumMaintained()
        {
            return _cleanliness > _setting.ShelterMediumMaintainPercent;
        }

        // The achievement check does not depend on the grade; the grade branches below are tested
        // from best to worst, and each one returns.
        if(ShouldReceiveAchievementPoint()) { _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.CleanlinessControlPassedPerfectly }); }

        if (IsWellMaintained()) 
        {
            // The bonus counts stars as level plus one: 50 per star at level 2 pays 150, and level
            // 0 still pays one star.
            int cleanShelterBonus = _setting.ShelterControlBonusMoneyPerStar * (_reputationManager.GetReputationLevel(_shelterName) + 1);
            TranslationParameter[] parameters = new TranslationParameter[]
            {
                new TranslationParameter(TranslationKeys.ReputationKey, _reputationSetting.CleanShelterRepChange),
                new TranslationParameter(TranslationKeys.BonusKey, cleanShelterBonus)
            };

            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ShelterWellMaintained));

            _signalBus.Fire(new AddFundsEvent() { Value = cleanShelterBonus});
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.SuccedInspectionEmail) { ContentParameters = parameters });
            _signalBus.Fire(new ChangeReputationEvent() { ReputationChange = _reputationSetting.CleanShelterRepChange, ShelterName = _shelterName });
            return;
        }
        if(IsMediumMaintained()) 
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ShelterDecenltyMaintained));
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.ShelterDecentlyMaintainedEmail));
            return; 
        }

        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ShelterBadMaintained));
        _signalBus.Fire(new SendEmailEvent(TranslationKeys.NotSuccededInspectionEmail));
        // The penalty grows with stars and with the shortfall below the medium threshold: penalty
        // 5, level 2, medium 60 and cleanliness 30 give -5*2*30/60 = -5; at level 0 the change is
        // zero.
        _signalBus.Fire(new ChangeReputationEvent() { ReputationChange = -_setting.ReputationPenaltyPerStar * _reputationManager.GetReputationLevel(_shelterName) * (_setting.ShelterMediumMaintainPercent - _cleanliness) / _setting.ShelterMediumMaintainPercent, ShelterName = _shelterName });
    }

    private void ChangedDirtState(ChangedDirtState myEvent)
    {
        // Events for other shelters come over the same bus and are ignored.
        if(_shelterName != myEvent.ShelterName) { return; }

        if (myEvent.Dirted)
        {
            if(_dirtableObjects.Contains(myEvent.Object)) { return; }
            _dirtableObjects.Add(myEvent.Object);
            Dirted(myEvent.Object.DirtType);
        }
        else
        {
            if (!_dirtableObjects.Contains(myEvent.Object)) { return; }
            _dirtableObjects.Remove(myEvent.Object);
            Cleaned(myEvent.Object.DirtType);
        }
    } 

    /// <summary>
    /// DirtType values outside these five change no counter but still trigger a recount.
    /// </summary>
    private void Dirted(DirtType type)
    {
        switch(type)
        {
            case DirtType.Dirt:
                _dirtsCount++;
                _dustCounts++;
                break;
            case DirtType.Urine:
                _excrementsCount++;
                _urineCount++;
                break;
            case DirtType.Poop:
                _excrementsCount++;
                _poopsCount++;
                break;
            case DirtType.Puddle:
                _dirtsCount++;
                _puddlesCount++;
                break;
            case DirtType.Rubbish:
                _rubbishCount++;
                break;
        }

        CountCleanlinessPercent();
    }

    private void Cleaned(DirtType type)
    {
        switch (type)
        {
            case DirtType.Dirt:
                _dirtsCount--;
                _dustCounts--;
                break;
            case DirtType.Urine:
                _excrementsCount--;
                _urineCount--;
                break;
            case DirtType.Poop:
                _excrementsCount--;
                _poopsCount--;
                break;
            case DirtType.Puddle:
                _dirtsCount--;
                _puddlesCount--;
                break;
            case DirtType.Rubbish:
                _rubbishCount--;
                break;
        }

        CountCleanlinessPercent();
    }

    /// <summary>
    /// Callback handed to cages through GetWholeCageCleanlinessEvent; each call adds one cage and
    /// its percent to the running sums.
    /// </summary>
    public void AddCageCleanliness(float percent)
    {
        _cages++;
        _wholeCageCleanlinessPercent += percent;
    }

    public void CountCleanlinessPercent()
    {
        // Reset before firing so the average covers only the cages that answer this event.
        _cages = 0;
        _wholeCageCleanlinessPercent = 0;

        _signalBus.Fire(new GetWholeCageCleanlinessEvent()
        {
            AddCageCleanliness = AddCageCleanliness,
            ShelterName = _shelterName
        });

        // The sums are read right after Fire, so only calls made during that Fire count; with no
        // cages, the cage part is 0 and is still blended in, not skipped.
        float cagePercentage = _cages == 0? 0 : _wholeCageCleanlinessPercent / _cages;

        float shelterCleanlinessPercent = 100;

        shelterCleanlinessPercent -= _dirtsCount * _penaltyPercentageForDirt;
        shelterCleanlinessPercent -= _rubbishCount * _penaltyPercentageForRubbishes;
        shelterCleanlinessPercent -= _excrementsCount * _penaltyPercentageForExcrement;

        shelterCleanlinessPercent = shelterCleanlinessPercent < 0 ? 0 : shelterCleanlinessPercent;

        // With weights 5 and 1, one dirt (15) and one rubbish (5) leave 80, and cages averaging 90
        // give (80*1 + 90*5)/6 = 88.33, stored as 88; with no cages and no dirt, the result is
        // 100/6, stored as 16.
        shelterCleanlinessPercent = shelterCleanlinessPercent * _otherDirtinessWage + cagePercentage * _cageDirtinessWage;
        shelterCleanlinessPercent = shelterCleanlinessPercent / (_otherDirtinessWage + _cageDirtinessWage); 

        _cleanliness = (int)shelterCleanlinessPercent;

        _signalBus.Fire(new RefreshShelterCleanlinessStatisticsEvent()
        {
            Percent = _cleanliness,
            ShelterName = _shelterName
        });
    }
    #region Get();
    public int GetPuddlesCount()
    { 
        return _puddlesCount;  
    }

    public int GetDustsCount()
    {
        return _dustCounts;
    }

    public int GetRubbishesCount()
    {
        return _rubbishCount;
    }

    
    public int GetPoopsCount()
    {
        return _poopsCount;
    }

    public int GetUrineCount()
    {
        return _urineCount;
    }
    #endregion

    private void Load()
    {
        // Clears the aggregate counters before restoring the timers from this shelter's save slot.
        _dirtsCount = 0;
        _rubbishCount = 0;
        _excrementsCount = 0;

        Load(GetMySave());
    }

    private void Load(ShelterCleanlinessSave save)
    {
        // Without a save, the timers keep their current values.
        if (save == null) { return; }
        _controllTimer = save.ControllTime;
        _controllDelayTimer = save.DelayTime;
    }

    private void Save()
    {
        ShelterCleanlinessSave save = new ShelterCleanlinessSave()
        {
            ControllTime = _controllTimer,
            DelayTime = _controllDelayTimer,
        };

        // Assigns through the returned reference, replacing the slot inside the shared save data.
        GetMySave() = save;
    }

    /// <summary>
    /// Returns a reference into the save data, so reads and writes go straight to the per-shelter
    /// field.
    /// </summary>
    private ref ShelterCleanlinessSave GetMySave()
    {
        switch (_shelterName)
        {
            case ShelterName.Main:
                return ref _saveLoadGameManager.SaveData.CleanlinessSave;
            case ShelterName.Horses:
                return ref _saveLoadGameManager.SaveData.StudCleanlinessSave;
        }
        // A shelter without a slot logs an error and falls back to the Main slot.
        Debug.LogError($"There is no such save file for {_shelterName} cleanliness");
        return ref _saveLoadGameManager.SaveData.CleanlinessSave;
    }
}
