/*
 * Tracks one animal's washing progress and hygiene, and drives tooltip and progress-bar feedback
 * while it is at a washing station. A self-rescheduling refresh loop asks three texture fill
 * counters for dirt, wetness and soap readings. Their answers return through ReturnPercent
 * handlers, which either store the values or, when compute shaders are unavailable, simulate them
 * from the tools held. Each refresh then runs the current wash state object. EnteredCleaning and
 * DoExit bracket a session: while _cleaning is set, hygiene follows dirtiness and passive hygiene
 * decay is frozen. A nested tooltip class picks the hint text, cursor and colour for each state
 * and held tool.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AnimalInfo))]
public class WashAnimal : MonoBehaviour, IWashAnimal, IHygieneParameter
{
    /// <summary>
    /// Percent thresholds on the 0–100 dirt and wet scales. With the defaults, SeemsToBeClean needs
    /// dirtiness below 30 and IsWet needs wettness of at least 80.
    /// </summary>
    [SerializeField] float _dirtPercentToBeDirty = 30f;
    [SerializeField] float _wetPercentToBeWashed = 80f;
    /// <summary>
    /// _refreshTime is the period of UpdateWithRefreshTime in seconds; _dryingRefreshTime is the
    /// period of TryToDryAnimal.
    /// </summary>
    [SerializeField] float _refreshTime = 0.2f;
    [SerializeField] float _combedOutDecreaseSpeed = 10f;
    [SerializeField] float _headRadius = 0.05f;
    /// <summary>
    /// _bubblesToBeSoaped is the floor for _bubblesAfterSoap; _maxBubblesOnDog is the bubble count
    /// at which VisibleSoapinessPercent reaches 1.
    /// </summary>
    [SerializeField] int _bubblesToBeSoaped = 75;
    [SerializeField] int _maxBubblesOnDog = 100;
    [SerializeField] float _dryingRefreshTime = 5;
    /// <summary>
    /// Seconds the player may neglect the animal during a session before AnimalLongNotCaredFor
    /// starts being called every frame.
    /// </summary>
    [SerializeField] float _notCaringForAllowedTime = 90;
    
    [SerializeField] float _minHygienePercentToBrush;

    [Inject] public readonly AnimalInfo AnimalInfo;
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly PlayerInfo _player;
    [Inject] readonly GameplaySettings _gameplaySettings;
    [Inject] readonly Logger _logger;
    [Inject] readonly DiContainer _diContainer;

    WashAnimalTooltips _animalTooltips;
    TextureFillCounter _dirtArea;
    TextureFillCounter _wetArea;
    TextureFillCounter _soapArea;
    Transform _headPosition;
    /// <summary>
    /// Grows through Combing and decays each frame in UpdateBrushedValue.
    /// </summary>
    float _combedOutValue = 0f;
    /// <summary>
    /// Set when a shader dirt reading arrives outside a session; it lets TryToDirtAnimalPartialy
    /// add dirt until the dirt matches the lost hygiene.
    /// </summary>
    bool _dirting;
    bool _cleaning;
    /// <summary>
    /// Wettness, dirtiness and soapiness use a 0–100 scale and come either from the counters or
    /// from the fallback simulation.
    /// </summary>
    float _wettness;
    float _dirtiness;
    float _soapiness;
    /// <summary>
    /// Latest bubble count received from PassBubblesCountEvent.
    /// </summary>
    int _currBubbles;

    int _bubblesAfterSoap;

    /// <summary>
    /// Bonus added to VisibleDryPercent by HelpDrying; nothing in this class resets it.
    /// </summary>
    float _additiveDryPercent; 
    float _startWettness;
    public bool Shampooned => _shampooned;
    public bool Cleaning => _cleaning;
    /// <summary>
    /// Dirtiness at the start of the session, used as the denominator of VisibleDirtyPercent.
    /// </summary>
    float _startDirtPercent;
    float _notCaringForTimer;
    float _shampooPercent;
    bool _shampooned;
    bool _washingHead;

    public string GUID { get; set; } = "Body";
    public float Wage { get; set; } = 5f;

    /// <summary>
    /// Hygiene runs from 0 to 100 and is the complement of dirtiness while cleaning.
    /// </summary>
    [SerializeField, ReadOnly] float _hygiene = 100f;
    [field: SerializeField] public float Hygiene
    {
        get => _hygiene;
        set => _hygiene = value;
    }
    public bool Enabled => enabled;
    [ReadOnly, HideInInspector] public Interaction WashMeTooltip => null;

    IWashState _currWashState;
    List<IWashState> _washStates;

    /// <summary>
    /// The counters are fetched in Awake, which Unity runs before OnEnable, so they exist by the
    /// time these handlers are attached.
    /// </summary>
    void OnEnable()
    {
        _signalBus.Subscribe<PassBubblesCountEvent>(SetBubblesCount);
        _signalBus.Subscribe<AddBubbleEvent>(AddBubble);

        _dirtArea.ReturnPercent += SetDirtiness;
        _wetArea.ReturnPercent += SetWettness;
        _soapArea.ReturnPercent += SetSopiness;
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<PassBubblesCountEvent>(SetBubblesCount);
        _signalBus.Unsubscribe<AddBubbleEvent>(AddBubble);

        _dirtArea.ReturnPercent -= SetDirtiness;
        _wetArea.ReturnPercent -= SetWettness;
        _soapArea.ReturnPercent -= SetSopiness;
    }

    /// <summary>
    /// States are created through the container so they receive injections, and each is bound to
    /// this component before the first ChangeState. NotWashing is the starting state and fires no
    /// completion event.
    /// </summary>
    void Awake()
    {
        _washStates = new List<IWashState>();
        _washStates.Add(_diContainer.Instantiate<AnimalNotWashingState>());
        _washStates.Add(_diContainer.Instantiate<AnimalCleanState>());
        _washStates.Add(_diContainer.Instantiate<AnimalDirtyState>());
        _washStates.Add(_diContainer.Instantiate<AnimalWetState>());
        _washStates.Add(_diContainer.Instantiate<AnimalSoapedState>());

        _washStates.ForEach(state => state.Initialize(this));
        ChangeState(WashState.NotWashing);

        _animalTooltips = _diContainer.Instantiate<WashAnimalTooltips>();

        _dirtArea = AnimalInfo.ShaderController.DirtCounter;
        _wetArea = AnimalInfo.ShaderController.WetCounter;
        _soapArea = AnimalInfo.ShaderController.SoapCounter;
    }

    void Start()
    {
        // The first refresh is delayed by _refreshTime, so _headPosition, set on the next line,
        // exists before WashingDogsHead reads it.
        Invoke("UpdateWithRefreshTime", _refreshTime);
        _headPosition = AnimalInfo.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth);
    }

    /// <summary>
    /// Reschedules itself before doing any work, cancelling a pending call first so only one stays
    /// queued. The fill requests run before the state logic. Drying is scheduled only when no
    /// drying call is pending, which restarts it after TryToDryAnimal has stopped.
    /// </summary>
    void UpdateWithRefreshTime()
    {
        if (IsInvoking("UpdateWithRefreshTime")) CancelInvoke("UpdateWithRefreshTime");
        Invoke("UpdateWithRefreshTime", _refreshTime);

        AskForDirting();
        AskForWettness();
        AskForSoapiness();

        CheckDogsReaction();
        CheckForAction();
        
        if(!IsInvoking("TryToDryAnimal"))
            Invoke("TryToDryAnimal", _dryingRefreshTime);
    }

    /// <summary>
    /// Per-frame work: neglect timing and combing decay both scale with Time.deltaTime.
    /// </summary>
    void Update()
    {
        CheckForCaredFor();
        UpdateBrushedValue();
    }

    /// <summary>
    /// Asking for the current state does nothing, so OnFinishState and OnStartState run only on a
    /// real change. Entering any state other than Dirty or NotWashing reports
    /// InteractionFullyCompleted.
    /// </summary>
    public void ChangeState(WashState state)
    {
        var newState = GetWashState(state);
        if (newState == _currWashState)
            return;
        if (_currWashState != null)
            _currWashState.OnFinishState();

        _currWashState = newState;
        _currWashState.OnStartState();

        switch (state)
        {
            case WashState.Dirty:
                break;
            case WashState.NotWashing:
                break;
            default:
                _signalBus.Fire(new PassActionEvent { Action = PlayerAction.InteractionFullyCompleted });
                break;
        }
    }

    /// <summary>
    /// Runs the current state's per-refresh logic. During a session, the progress bar is hidden
    /// whenever the player leaves usable mode.
    /// </summary>
    void CheckForAction()
    {
        if (_currWashState != null) _currWashState.DuringState();
        if (!_cleaning) return;
        if (!_player.PlayerHandle.UsableMode) { HideBar(); return; }
    }

    /// <summary>
    /// Edge-triggered: the head toggle event fires only when the WashingDogsHead result changes,
    /// and _washingHead holds the previous result.
    /// </summary>
    void CheckDogsReaction()
    {
        if (WashingDogsHead())
        {
            if (!_washingHead)
            {
                StartWashingDogsHead();
                _washingHead = true;
            }
                
        }
        else if (_washingHead)
        {
            EndWashingDogsHead();
            _washingHead = false;
        }
    }

    void StartWashingDogsHead()
    {
        _signalBus.Fire(new ToggleWashAnimalsHeadEvent { Washing = true });
    }

    void EndWashingDogsHead()
    {
        _signalBus.Fire(new ToggleWashAnimalsHeadEvent { Washing = false });
    }

    /// <summary>
    /// Starts a session. It chooses Clean or Dirty from the current dirtiness, resets the neglect
    /// timer and stores the starting dirtiness. For example, dirtiness 25 with the default
    /// threshold of 30 enters Clean.
    /// </summary>
    public void EnteredCleaning()
    {
        if (SeemsToBeClean()) ChangeState(WashState.Clean);
        else ChangeState(WashState.Dirty);

        _notCaringForTimer = 0f;
        _startDirtPercent = _dirtiness;
        _cleaning = true;
        string info = string.Empty;
        if (AnimalInfo != null)
            info += $"{AnimalInfo.Type} named \"{AnimalInfo.Name}\" ";
        info += $"Entered washing station with dirtiness percentage: {_startDirtPercent} - Cleaning STARTED";
        _logger.Log(LogType.Log, "Wash Animal", this, info, "", "EnteredCleaning", 215);
    }

    /// <summary>
    /// Ending is deferred: ExitedCleaning is attached as a one-shot handler that runs when the dirt
    /// counter answers the request, and it detaches itself.
    /// </summary>
    public void DoExit()
    {
        _dirtArea.ReturnPercent += ExitedCleaning;
        _dirtArea.RequestFillPercent();
    }

    /// <summary>
    /// Leaves the session, so hygiene stops following dirtiness and passive decay resumes. The head
    /// toggle is forced off in case the session ended mid-wash.
    /// </summary>
    void ExitedCleaning(float percent)
    {
        ChangeState(WashState.NotWashing);
        _cleaning = false;
        _dirtArea.ReturnPercent -= ExitedCleaning;
        string info = string.Empty;
        if (AnimalInfo != null)
            info += $"{AnimalInfo.Type} named \"{AnimalInfo.Name}\" ";
        info += $"Exited washing station with dirtiness percentage: {100f - Hygiene}- Cleaning FINISHED";
        _logger.Log(LogType.Log, "Wash Animal", this, info, "", "ExitedCleaning", 236);
        _signalBus.Fire(new ToggleWashAnimalsHeadEvent { Washing = false });
    }

    /// <summary>
    /// Stops without rescheduling while on the shower or when wettness is exactly zero;
    /// UpdateWithRefreshTime later restarts it. Otherwise it reschedules itself and dries by 100
    /// divided by wettness, so wettness 50 gives 2 and wettness 100 gives 1. Once visibly dry, it
    /// is called with 100.
    /// </summary>
    void TryToDryAnimal()
    {
        if (AnimalInfo.Interaction.IsOnModule(ModuleFunctionType.Shower)) return;
        if (_wettness == 0f) return;

        if (!IsInvoking("TryToDryAnimal"))
            Invoke("TryToDryAnimal", _dryingRefreshTime);

        if (IsDry())
            AnimalInfo.ShaderController.MakeDryPercently(100);
        else
        {
            AnimalInfo.AnimalConditionController.AnimalIsWet(_refreshTime + 0.1f);
            AnimalInfo.ShaderController.MakeDryPercently(100f / _wettness);
        }
    }

    /// <summary>
    /// Applies a stored dirt amount to both the dirt mask and the cover alpha.
    /// </summary>
    public void LoadAnimalsDirtiness(float percent)
    {
        AnimalInfo.ShaderController.MakeDirtPercently(percent);
        AnimalInfo.ShaderController.SetCoverAlpha(percent);
    }

    /// <summary>
    /// Adds dirt in steps of 0.1 per call while _dirting is set, until dirtiness exceeds 99 minus
    /// hygiene. With hygiene 60, it stops once dirtiness passes 39.
    /// </summary>
    public void TryToDirtAnimalPartialy()
    {
        if (!_dirting) return;

        AnimalInfo.ShaderController.SetCoverAlpha(1f);
        if (_dirtiness > 99f - Hygiene)
        {
            _dirting = false;
            return;
        }
        AnimalInfo.ShaderController.MakeDirtPercently(0.1f);
    }

    /// <summary>
    /// Decays the combed value at _combedOutDecreaseSpeed per second and fires the on toggle every
    /// frame the value stays positive. Once it drops below zero, it is clamped to zero and the off
    /// toggle fires once; at exactly zero nothing fires. With speed 10, a value of 5 lasts about
    /// half a second.
    /// </summary>
    void UpdateBrushedValue()
    {
        if (_combedOutValue < 0f)
        {
            _combedOutValue = 0f;
            _signalBus.Fire(new CombedOutToggleEvent { Toggle = false });
            return;
        }

        if (_combedOutValue == 0f) return;

        _combedOutValue -= Time.deltaTime * _combedOutDecreaseSpeed;
        _signalBus.Fire(new CombedOutToggleEvent { Toggle = true });
    }

    /// <summary>
    /// Accumulates shampoo into a value clamped to -1..100. The bar shows the fraction only on the
    /// shower module and -1 elsewhere. Reaching 100 logs the event, reports ShampooAnimal, sets
    /// _shampooned so later calls return at once until WashOffShampoo, and ends the state.
    /// </summary>
    public void ShampooAnimal(float value)
    {
        if (_shampooned) return;

        _shampooPercent += value;
        _shampooPercent = Mathf.Clamp(_shampooPercent, -1, 100);

        AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(
            AnimalInfo.Interaction.IsOnModule(ModuleFunctionType.Shower) ? _shampooPercent / 100 : -1f, 
            true, 
            true 
            );
        
        if (_shampooPercent >= 100)
        {
            string info = string.Empty;
            info += "Action of APPLYING SHAMPOO ";
            if (AnimalInfo != null)
                info += $"to {AnimalInfo.Type} named \"{AnimalInfo.Name}\" ";
            info += $"FINISHED";
            _logger.Log(LogType.Log, "Wash Animal", this, info, "", "ShampooAnimal", 311);
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.ShampooAnimal });
            _shampooned = true;
            EndState();
        }
    }

    /// <summary>
    /// Adds speed only while the value is below 100, so it can overshoot by one step: 95 plus 10
    /// gives 105.
    /// </summary>
    public void Combing(float speed)
    {
        _combedOutValue += _combedOutValue < 100f ? speed : 0f;
    }

    public WashState GetWashState() => _currWashState.WashState;

    public void ShowInfo()
    {
        if (_currWashState == null) return;
        _currWashState.ShowInfo(AnimalInfo, _shampooned, IsSoaped(), _dirtiness > 30);
    }

    /// <summary>
    /// Active only during a session. Usable mode or focusing this animal counts as care and resets
    /// the timer. Otherwise the timer grows until it exceeds _notCaringForAllowedTime; after that
    /// it stops growing and AnimalLongNotCaredFor is called every frame until care resumes.
    /// </summary>
    void CheckForCaredFor()
    {
        bool IsCaredFor()
        {
            if (_player.PlayerHandle.UsableMode) return true;
            if (_player.PlayerHandle.FocusedInteractable() == AnimalInfo.Interaction) return true;
            return false;
        }

        void RefreshNotCaredForPerk()
        {
            AnimalInfo.AnimalConditionController.AnimalLongNotCaredFor();
        }

        if (!_cleaning) return;

        if (IsCaredFor())
        {
            AnimalInfo.AnimalConditionController.AnimalCaredFor();
            _notCaringForTimer = 0f;
        }
        else if (_notCaringForTimer > _notCaringForAllowedTime)
            RefreshNotCaredForPerk();
        else
            _notCaringForTimer += Time.deltaTime;
    }

    /// <summary>
    /// Each Ask method only requests a reading; the result arrives through the matching
    /// ReturnPercent handler.
    /// </summary>
    public void AskForDirting()
    {
        _dirtArea.RequestFillPercent();
    }

    void AskForWettness()
    {
        _wetArea.RequestFillPercent();
    }

    void AskForSoapiness()
    {
        _soapArea.RequestFillPercent();
    }

    /// <summary>
    /// Raises _bubblesAfterSoap to the current bubble count but never lowers it.
    /// </summary>
    void AddBubble()
    {
        if (_bubblesAfterSoap > _currBubbles) return;
        _bubblesAfterSoap = _currBubbles;
    }

    /// <summary>
    /// Without compute shaders, the reported value is ignored and wettness is simulated. Each call
    /// adds fixedDeltaTime times 100 while the wetting tool is used on this animal, and also
    /// removes dirt when Soaped. The drying tool removes the same amount. With a fixedDeltaTime of
    /// 0.02, that is 2 points per call.
    /// </summary>
    void SetWettness(float value)
    {
        if (_gameplaySettings.ComputeShadersDoesNotWorks())
        {
            if (PlayerIsWashing())
            {
                if (_player.HoldWettingTool())
                {
                    if(GetWashState() == WashState.Soaped)
                        _dirtiness -= (Time.fixedDeltaTime * 100);
                    _wettness += (Time.fixedDeltaTime * 100);
                }

                if (_player.HoldDryingTool())
                    _wettness -= (Time.fixedDeltaTime * 100);
            }
            _dirtiness = Mathf.Clamp(_dirtiness, 0, 100);
            _wettness = Mathf.Clamp(_wettness, 0, 100);
        }
        else
        {
            _wettness = value;
        }
    }

    /// <summary>
    /// Shader path: during a session the reading sets hygiene to its complement, and outside one it
    /// arms _dirting. Fallback path: outside a session, dirtiness is rebuilt from hygiene, and the
    /// soaping tool removes fixedDeltaTime times 20 per call, which is 0.4 at 0.02.
    /// </summary>
    void SetDirtiness(float value)
    {
        if (_gameplaySettings.ComputeShadersDoesNotWorks())
        {
            if (!_cleaning) _dirtiness = 100 - Hygiene;

            if (PlayerIsWashing())
                if (_player.HoldSoapingTool())
                    _dirtiness -= (Time.fixedDeltaTime * 20);
            _dirtiness = Mathf.Clamp(_dirtiness, 0, 100);
            if (_cleaning)
                Hygiene = 100 - _dirtiness;
        }
        else
        {
            _dirtiness = value;
            if (_cleaning)
                Hygiene = 100 - _dirtiness;
            else
                _dirting = true;
        }
    }

    /// <summary>
    /// Fallback simulation: soaping adds and wetting removes fixedDeltaTime times 100 per call,
    /// clamped to 0..100.
    /// </summary>
    void SetSopiness(float value)
    {
        if (_gameplaySettings.ComputeShadersDoesNotWorks())
        {
            if (PlayerIsWashing())
            {
                if (_player.HoldSoapingTool())
                    _soapiness += (Time.fixedDeltaTime * 100);
                if (_player.HoldWettingTool())
                    _soapiness -= (Time.fixedDeltaTime * 100);
            }
            _soapiness = Mathf.Clamp(_soapiness, 0, 100);
        }
        else
        {
            _soapiness = value;
        }
    }

    /// <summary>
    /// True only in usable mode with this animal's interaction focused.
    /// </summary>
    bool PlayerIsWashing()
    {
        if (!_player.PlayerHandle.UsableMode) return false;
        if (_player.PlayerHandle.FocusedInteractable() == null) return false;
        if (_player.PlayerHandle.FocusedInteractable() != AnimalInfo.Interaction) return false;
        return true;
    }

    void SetBubblesCount(PassBubblesCountEvent myEvent)
    {
        _currBubbles = myEvent.Value;
    }

    /// <summary>
    /// The checks compare the visible fractions against 1; IsNotDirty instead uses raw dirtiness of
    /// at most 2.
    /// </summary>
    public bool IsWashedOff() => VisibleWashedOffPercent() >= 1;
    public bool IsWet() => _wettness >= _wetPercentToBeWashed;
    bool IsDirty() => _dirtiness >= 100f;
    public bool IsNotDirty() => _dirtiness <= 2f;
    public bool IsDry() => VisibleDryPercent() >= 1f;
    public bool IsSoaped() => VisibleSoapinessPercent() >= 1f;

    public void ShowWettnessPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(VisibleWettnessPercent(), true, true); 
    public void ShowSoapinessPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(VisibleSoapinessPercent(), true, true);

    void ShowDirtinessPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(VisibleDirtyPercent(), true, true);
    void ShowCleanlinessPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(1f - VisibleDirtyPercent(), true, true);

    public void ShowDryPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(VisibleDryPercent(), true, true);
    public void ShowWashedOffPercent() => AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(VisibleWashedOffPercent(), true, true);

    void HideBar()
    {
        AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(-1f, false, true);
    }

    /// <summary>
    /// Averages wetness weighted by missing soap with missing soap alone. Fully wet with 0 bubbles
    /// gives (1+1)/2 = 1; fully wet with 50 of 100 bubbles gives (0.5+0.5)/2 = 0.5.
    /// </summary>
    float VisibleWashedOffPercent()
    {
        float a = (Mathf.Clamp(VisibleWettnessPercent() * (1f - VisibleSoapinessPercent()), 0f, 1f) + Mathf.Clamp(1f - VisibleSoapinessPercent(), 0f, 1f)) / 2f;
        return a;
    }

    /// <summary>
    /// Wettness as a fraction of _wetPercentToBeWashed: 40 of 80 gives 0.5.
    /// </summary>
    float VisibleWettnessPercent()
    {
        return Mathf.Clamp(_wettness / _wetPercentToBeWashed, 0f, 1f);
    }

    /// <summary>
    /// Bubble count as a fraction of _maxBubblesOnDog, so IsSoaped needs all 100 bubbles by
    /// default, not _bubblesToBeSoaped.
    /// </summary>
    public float VisibleSoapinessPercent()
    {
        return Mathf.Clamp((float)_currBubbles / (float)_maxBubblesOnDog, 0, 1f);
    }

    /// <summary>
    /// Not clamped, so the HelpDrying bonus can push it to 1 or above while wettness is still
    /// nonzero.
    /// </summary>
    public float VisibleDryPercent()
    {
        return 1f - VisibleWettnessPercent() + _additiveDryPercent;
    }

    /// <summary>
    /// Dirtiness relative to the session start: 30 at entry and 15 now gives 0.5.
    /// </summary>
    float VisibleDirtyPercent()
    {
        return _dirtiness / _startDirtPercent;
    }

    /// <summary>
    /// Completes a step only on the shower module during a session, hiding the bar first.
    /// </summary>
    public void EndState()
    {
        if (!AnimalInfo.Interaction.IsOnModule(ModuleFunctionType.Shower)) return;
        if (!_cleaning) return;
        AnimalInfo.Interaction.TooltipsHandler.SetProgressBar(-1f, false, true);
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.InteractionFullyCompleted });
    }

    bool HoldWashingTool()
    {
        if (_player.HoldSoapingTool()) return true;
        if (_player.HoldWettingTool()) return true;
        if (_player.HoldDryingTool()) return true;

        return false;
    }

    /// <summary>
    /// True when the squared distance from the focused point to the mouth bone does not exceed
    /// _headRadius, a washing tool is held, and usable mode is on.
    /// </summary>
    private bool WashingDogsHead()
    {
        if (Vector3.SqrMagnitude(_player.PlayerHandle.FocusedPoint() - _headPosition.position) > _headRadius)
            return false;
        if (!HoldWashingTool())
            return false;
        if (!_player.PlayerHandle.UsableMode)
            return false;
        return true;
    }

    /// <summary>
    /// Linear search over the registered states; the first match wins and null is returned when
    /// none matches.
    /// </summary>
    IWashState GetWashState(WashState state)
    {
        foreach (IWashState washState in _washStates)
        {
            if (washState.WashState == state)
                return washState;
        }
        return null;
    }

    public void Enable(bool enable) => enabled = enable;
    public float GetHygiene() => Hygiene;
    /// <summary>
    /// Adds 0.5 to the dry bonus per second of calls.
    /// </summary>
    public void HelpDrying() => _additiveDryPercent += Time.deltaTime * 0.5f;
    public void ResetBubblesAfterSoap() => _bubblesAfterSoap = _bubblesToBeSoaped;
    /// <summary>
    /// Sets the floor to the larger of the current bubbles and _bubblesToBeSoaped: 60 gives 75, and
    /// 90 gives 90.
    /// </summary>
    public void RefreshBubbleAmountAfterSoap() => _bubblesAfterSoap = _currBubbles > _bubblesToBeSoaped ? _currBubbles : _bubblesToBeSoaped;
    public void RefreshStartWettnessPercent() => _startWettness = _wettness;
    public bool SeemsToBeClean() => _dirtiness < _dirtPercentToBeDirty;

    public void WashOffShampoo()
    {
        _shampooned = false;
        _shampooPercent = 0f;
    }

    /// <summary>
    /// Passive decay at decreaseStrength per second, clamped to 0..100. It is frozen during a
    /// session, when hygiene follows dirtiness instead.
    /// </summary>
    public float UpdateHygienePerFrame(float decreaseStrength)
    {
        if (_cleaning) return Hygiene;
        Hygiene -= decreaseStrength * Time.deltaTime;
        Hygiene = Mathf.Clamp(Hygiene, 0f, 100);
        return Hygiene;
    }
        
    /// <summary>
    /// One-off decrease with the same session freeze and clamp.
    /// </summary>
    public float UpdateHygieneImmediately(float decreaseStrength)
    {
        if (_cleaning) return Hygiene;
        Hygiene -= decreaseStrength;
        Hygiene = Mathf.Clamp(Hygiene, 0f, 100);
        return Hygiene;
    }

    public void SetHygiene(float hygiene)
    {
        Hygiene = hygiene;
    }

    /// <summary>
    /// Restores hygiene and its dirt complement, and passes the dirt to the shader as a 0..1
    /// fraction (hygiene 70 gives 0.3). It then requests a fresh reading and, during a session,
    /// chooses Clean or Dirty again.
    /// </summary>
    public void LoadHygiene(float hygiene)
    {
        SetHygiene(hygiene);
        _dirtiness = 100f - hygiene;
        AnimalInfo.ShaderController.MakeDirtPercently(_dirtiness / 100f);
        AskForDirting();

        if (_cleaning)
        {
            if (SeemsToBeClean()) ChangeState(WashState.Clean);
            else ChangeState(WashState.Dirty);
        }
    }

    /// <summary>
    /// The comparison is strict, so hygiene equal to the minimum blocks brushing.
    /// </summary>
    public bool AllowToBrush() => Hygiene > _minHygienePercentToBrush;
    public bool IsClean() => SeemsToBeClean();
}

/// <summary>
/// Builds the tooltip text, cursor and warning colour from the wash state and the held tool.
/// </summary>
[System.Serializable]
public class WashAnimalTooltips
{
    [SerializeField] string _defLeftTooltip = "";

    [Inject] PlayerInfo _player;

    CursorType _cursor;
    string _info;
    string _warning;
    Color _color;

    /// <summary>
    /// SetInfo fills the cached fields, which are then pushed to the animal's tooltip handler.
    /// </summary>
    public void ShowInfo(AnimalInfo animal, WashState state, bool shampooned, bool soaped, bool dirty)
    {
        SetInfo(animal, state, shampooned, soaped, dirty);

        animal.Interaction.TooltipsHandler.UseMyTarget();
        animal.Interaction.TooltipsHandler.ShowCursor(_cursor);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Left, _info);
        animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Warning, _warning, _color);
    }

    /// <summary>
    /// Shampoo overrides the state's message unless the animal is already Soaped; unlisted states
    /// keep the previous values.
    /// </summary>
    void SetInfo(AnimalInfo animal, WashState state, bool shampooned, bool soaped, bool dirty)
    {
        if(shampooned && state != WashState.Soaped)
        {
            InfoWhileShampooned(animal);
            return;
        }

        switch (state)
        {
            case WashState.Clean:
                InfoWhileCleaned(animal);
                break;
            case WashState.Dirty:
                InfoWhileDirty(animal);
                break;
            case WashState.Soaped:
                InfoWhileSoapy(animal);
                break;
            case WashState.WashedOff:
                InfoWhileWet(animal, shampooned, soaped, dirty);
                break;
            default: break;
        }
    }

    /// <summary>
    /// Each InfoWhile method checks tools in the order wetting, drying, soaping, then none. The
    /// warning turns green when the held tool suits the next step.
    /// </summary>
    void InfoWhileShampooned(AnimalInfo animal)
    {
        _info = _defLeftTooltip;
        _warning = TranslationKeys.ScrubBySponge;
        _color = Color.yellow;

        if (_player.HoldWettingTool())
        {
            _info = TranslationKeys.Drench;
            _cursor = CursorType.Shower;
        }
        else if(_player.HoldDryingTool())
        {
            _info = TranslationKeys.Dry;
            _cursor = CursorType.Dry;
        }
        else if (_player.HoldSoapingTool())
        {
            _info = TranslationKeys.Soap;
            _cursor = CursorType.Wash;
            _color = Color.green;
        }
        else
        {
            _info = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            _cursor = CursorType.Pickup;
        }
    }

    /// <summary>
    /// Clean keeps a green warning whatever tool is held.
    /// </summary>
    void InfoWhileCleaned(AnimalInfo animal)
    {
        _warning = TranslationKeys.Clean;
        _info = _defLeftTooltip;
        _color = Color.green;

        if (_player.HoldWettingTool())
        {
            _info = TranslationKeys.Drench;
            _cursor = CursorType.Shower;
        }
        else if (_player.HoldDryingTool())
        {
            _info = TranslationKeys.Dry;
            _cursor = CursorType.Dry;
        }
        else if (_player.HoldSoapingTool())
        {
            _info = TranslationKeys.Soap;
            _cursor = CursorType.Wash;
        }
        else
        {
            _info = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            _cursor = CursorType.Pickup;
        }
    }

    /// <summary>
    /// Dirty: only the soaping tool turns the warning green, and with no tool the cursor is Normal
    /// rather than Pickup.
    /// </summary>
    void InfoWhileDirty(AnimalInfo animal)
    {
        _info = _defLeftTooltip;
        _warning = TranslationKeys.PourShampooBeforeWashing;
        _color = Color.yellow;

        if (_player.HoldWettingTool())
        {
            _info = TranslationKeys.Drench;
            _cursor = CursorType.Shower;
        }
        else if (_player.HoldDryingTool())
        {
            _info = TranslationKeys.Dry;
            _cursor = CursorType.Dry;
        }
        else if (_player.HoldSoapingTool())
        {
            _info = TranslationKeys.Soap;
            _color = Color.green;
            _cursor = CursorType.Wash;
        }
        else
        {
            _info = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            _cursor = CursorType.Normal;
        }
    }

    /// <summary>
    /// Soapy: rinsing with the wetting tool is the step marked green.
    /// </summary>
    void InfoWhileSoapy(AnimalInfo animal)
    {
        _info = _defLeftTooltip;
        _warning = TranslationKeys.DrenchWithGardenHose;
        _color = Color.yellow;

        if (_player.HoldWettingTool())
        {
            _info = TranslationKeys.Wash;
            _cursor = CursorType.Shower;
            _color = Color.green;
        }
        else if (_player.HoldDryingTool())
        {
            _info = TranslationKeys.Dry;
            _cursor = CursorType.Dry;
        }
        else if (_player.HoldSoapingTool())
        {
            _info = TranslationKeys.Soap;
            _cursor = CursorType.Wash;
        }
        else
        {
            _info = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            _cursor = CursorType.Normal;
        }
    }

    /// <summary>
    /// The warning names the next step: rinse when soaped, scrub when dirty or shampooned,
    /// otherwise dry. Green marks the tool that matches that step.
    /// </summary>
    void InfoWhileWet(AnimalInfo animal, bool shampooned, bool soaped, bool dirty)
    {
        _info = _defLeftTooltip;
        _warning = soaped ? TranslationKeys.DrenchWithGardenHose : ((dirty || shampooned) ? TranslationKeys.ScrubBySponge : TranslationKeys.DryWithDryer);
        _color = Color.yellow;

        if (_player.HoldWettingTool())
        {
            _info = TranslationKeys.Drench;
            _cursor = CursorType.Shower;
            if (soaped) _color = Color.green;
        }
        else if (_player.HoldDryingTool())
        {
            _info = TranslationKeys.Dry;
            _cursor = CursorType.Dry;
            if (!(dirty || shampooned)) _color = Color.green;
        }
        else if (_player.HoldSoapingTool())
        {
            _info = TranslationKeys.Soap;
            _cursor = CursorType.Wash;
            if (dirty || shampooned) _color = Color.green;
        }
        else
        {
            _info = "";
            animal.Interaction.TooltipsHandler.ShowInfo(TooltipType.Right, TranslationKeys.PickUp);
            _cursor = CursorType.Normal;
        }
    }
}
