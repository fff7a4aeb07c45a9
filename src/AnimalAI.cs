/*
 * Runs one animal's action scheduler: a queue of IUsableByAnimal actions that is refilled on a
 * timer and worked through one action at a time each frame. While free will is on, Timing
 * periodically merges need actions from GetNeedActions, which subclasses supply, into the queue.
 * When nothing is queued or running, it also picks a random idle action. UpdateActions starts the
 * queue head, drives it through DoActions or BreakAction and calls FinishWithAction when it ends.
 * SignalBus events add or stop actions and toggle the agent and free will; those handlers ignore
 * events for another AnimalInfo, while the bowl lock and error log apply to every animal.
 */
using Obi;
using Sirenix.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using VisualDebug;
using Zenject;

public class AnimalAI : MonoBehaviour
{
    /// <summary>
    /// Seconds between scheduling passes in Timing; FinishWithAction also writes it into
    /// _offsetTimer, so a pass is due on the next Timing call.
    /// </summary>
    [SerializeField] protected int _timeOffset = 5; //Timings between action updates

    /// <summary>
    /// Free will flag: when false, Timing holds its timer at zero so no need or idle actions get
    /// queued, but actions already queued or added through AddAction still run.
    /// </summary>
    [SerializeField] protected bool _aiEnabled = true;

    /// <summary>
    /// Set from the action's ToString when it starts and to "No action" when it finishes; used in
    /// logs.
    /// </summary>
    [HideInInspector] public string Action = "";

    /// <summary>
    /// Only direct, active children of these transforms are read, once, in Start.
    /// </summary>
    [SerializeField] protected Transform _idleScriptsParent, _fledActionsParent;
    [SerializeField] protected GameObject _poopActionObj, _peeActionObj, _interactWithPlayerHavingSnackObj;
    [SerializeField] private AnimalCustomRigController _customRig;

    /// <summary>
    /// Candidate pool for CheckIdle; SumUpNeedActions also uses it to recognise idle actions, which
    /// need actions preempt.
    /// </summary>
    protected List<IUsableByAnimal> _idleScripts = new List<IUsableByAnimal>();
    protected List<IUsableByAnimal> _actionsWhileFledFromCage = new List<IUsableByAnimal>();

    /// <summary>
    /// Pending actions in arrival order; the head starts only once CanStartAction approves it, and
    /// SumUpNeedActions may replace this with a new Queue instance.
    /// </summary>
    [SerializeField] protected Queue<IUsableByAnimal> _actions = new Queue<IUsableByAnimal>();

    /// <summary>
    /// Reset to 0 whenever an action starts or finishes; only reported in logs here.
    /// </summary>
    public int ActionIndex; //Action index being done
    public AnimalBehaviourController Behaviour; //Object responsible for our animal locomotion and animation

    [Inject, HideInInspector] public readonly AnimalInfo AnimalInfo;
    [Inject] protected readonly ItemsOnSceneDataBase _itemsOnScene;
    [Inject] protected readonly MyAnimalsDataBase _animalsDataBase;
    [Inject] protected readonly AnimalSetting _animalSetting;
    [Inject] protected readonly SignalBus _signalBus;
    [Inject] protected readonly PlayerHandle _player;
    [Inject] protected readonly DebugManager _debugManager;
    [Inject] protected readonly Logger _logger;
    /// <summary>
    /// _currentAction is the action being run; the other three are looked up in Start and stay null
    /// when their object is unassigned.
    /// </summary>
    protected IUsableByAnimal _interactWithPlayerHavingItem, _currentAction, _poopAction, _peeAction;

    [Inject] protected readonly AnimalImpatienceThresholdDatabase _impatienceThresholds;

    /// <summary>
    /// Seconds accumulated toward _timeOffset.
    /// </summary>
    protected float _offsetTimer;

    protected float _randomBladder;

    /// <summary>
    /// _stopAction asks UpdateActions to break the running action and is cleared on every start and
    /// finish; _doNotUseBowls makes IsHungry and IsThirsty report false.
    /// </summary>
    protected bool _stopAction, _doNotUseBowls;

    /// <summary>
    /// Gate on UpdateActions; Timing sets it back to true on every pass, so
    /// ToggleUpdateActions(false) pauses actions only until the next pass.
    /// </summary>
    protected bool _doActions = true;

    protected string _sickPerkName = "Sick";

    public IUsableByAnimal CurrentAction { get { return _currentAction; } }

    public bool AiEnabled => _aiEnabled;

    public bool IsFleeing { get; set; }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Every animal receives each broadcast; the handlers below compare AnimalInfo where they
        // need to.
        _signalBus.Subscribe<StopAnimalInteractionEvent>(StopAnimaInteraction);
        _signalBus.Subscribe<ForceStopAnimalInteractionEvent>(ForceStopInteractions);
        _signalBus.Subscribe<ToggleAnimalAgentEvent>(ToggleAgent);
        _signalBus.Subscribe<ToggleFreeWillEvent>(EnableAI);
        _signalBus.Subscribe<AddAnimalActionEvent>(AddAction);
        _signalBus.Subscribe<LockUsingBowlsEvent>(LockUsingBowls);
        _signalBus.Subscribe<ErrorOccurredEvent>(CreateLog);
    }

    private void OnDisable()
    {
        // Mirrors the subscriptions so a disabled animal reacts to no signals.
        _signalBus.Unsubscribe<StopAnimalInteractionEvent>(StopAnimaInteraction);
        _signalBus.Unsubscribe<ForceStopAnimalInteractionEvent>(ForceStopInteractions);
        _signalBus.Unsubscribe<ToggleAnimalAgentEvent>(ToggleAgent);
        _signalBus.Unsubscribe<ToggleFreeWillEvent>(EnableAI);
        _signalBus.Unsubscribe<AddAnimalActionEvent>(AddAction);
        _signalBus.Unsubscribe<LockUsingBowlsEvent>(LockUsingBowls);
        _signalBus.Unsubscribe<ErrorOccurredEvent>(CreateLog);
    }

    // Start is called before the first frame update
    protected virtual void Start()
    {
        // Registers _actions by field name with the monitoring tool.
        MonitoringManager.Instance.AddMonitoredVariable(this, nameof(_actions), "", "main");

        LoadIdleScripts();
        LoadFledScripts();

        if (_poopActionObj != null)
        {
            _poopAction = _poopActionObj.GetComponent<IUsableByAnimal>();
        }

        if (_peeActionObj != null)
        {
            _peeAction = _peeActionObj.GetComponent<IUsableByAnimal>();
        }

        if (_interactWithPlayerHavingSnackObj != null)
        {
            _interactWithPlayerHavingItem = _interactWithPlayerHavingSnackObj.GetComponent<IUsableByAnimal>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing runs until the behaviour has an agent; Timing and ToggleAgent repeat this check.
        if (Behaviour.GetAgent() == null)
        {
            return;
        }

        // Order matters: Timing may queue actions, UpdateActions starts or advances one in the
        // same frame, and UpdateState and SetHeadAim then read the resulting current action.
        Timing();
        UpdateActions();
        UpdateState();
        SetHeadAim();
    }

    public bool IsSick()
    {
        return AnimalInfo.Parameters.CheckPerkExist(_sickPerkName);
    }

    public void ToggleUpdateActions(bool toggle)
    {
        _doActions = toggle;
    }

    private void CreateLog()
    {
        // Snapshot of type, name, location and the running action, written on every
        // ErrorOccurredEvent with no AnimalInfo filter.
        string zero = $"Animal type: {AnimalInfo.Type.ToString()} named {AnimalInfo.Name}\n" +
            $"Location: {AnimalInfo.LocationChecker.CurrentLocation.ToString()}" +
            $"\n{string.Format("Doing: {0}, action index {1}\n", Action, ActionIndex)}";

        _debugManager.CreateLog(zero);
    }

    private void LockUsingBowls(LockUsingBowlsEvent myEvent)
    {
        // No AnimalInfo check, so one event locks or unlocks bowls for every animal.
        _doNotUseBowls = myEvent.Toggle;
    }

    private void SetHeadAim()
    {
        // With no action the rig chooses its own targets; otherwise the action sets both the
        // aiming mode and the target.
        if (IsCurrentActionNull())
        {
            _customRig.HeadAiming = LookingAtTarget.Randomly;
            return;
        }

        _customRig.HeadAiming = _currentAction.LookAtTarget;
        _customRig.SetHeadAim(_currentAction.TargetToLookAt);
    }

    private void UpdateState()
    {
        if (IsCurrentActionNotNull())
        {
            // Important actions mark the animal VeryBusy, which blocks ToggleAgent, turning free
            // will off and StopInteraction.
            if (_currentAction.IsImportant)
            {
                AnimalInfo.Interaction.AnimalState = AnimalState.VeryBusy;
            }
            else
            {
                AnimalInfo.Interaction.AnimalState = AnimalState.Busy;
            }
        }

        if (IsCurrentActionNull())
        {
            // Free is reported only once the agent has stopped moving, so the previous state holds
            // while it is still walking.
            if (Behaviour.GetAgent().velocity.magnitude == 0)
            {
                AnimalInfo.Interaction.AnimalState = AnimalState.Free;
            }
        }
    }

    void LoadIdleScripts()
    {
        // Enumerating a Transform yields its direct children only; inactive children or ones
        // without an IUsableByAnimal component are skipped.
        foreach (Transform script in _idleScriptsParent)
        {
            if (script.gameObject.activeInHierarchy && script.TryGetComponent(out IUsableByAnimal action))
            {
                _idleScripts.Add(action);
            }
        }
    }

    private void LoadFledScripts()
    {
        if (_fledActionsParent == null)
        {
            return;
        }

        foreach (Transform script in _fledActionsParent)
        {
            if (script.gameObject.activeInHierarchy && script.TryGetComponent(out IUsableByAnimal action))
            {
                _actionsWhileFledFromCage.Add(action);
            }
        }
    }

    public bool ActionEnqueued(IUsableByAnimal action)
    {
        return _actions.Contains(action);
    }

    void UpdateActions()
    {
        // False after ToggleUpdateActions(false) until Timing's next pass.
        if (!_doActions)
        {
            return;
        }

        if (Behaviour == null)
        {
            _logger.Log(LogType.Error, "Animal AI", this,
                $"Behaviour somehow is null in AnimalAI (Animal {AnimalInfo.Type} named: {AnimalInfo.Name})");
            return;
        }

        // GetNextAction drops a head that cannot start, so a rejected action costs one call and
        // the next head is tried on the following frame.
        if (IsCurrentActionNull())
        {
            GetNextAction();
        }

        if (IsCurrentActionNull())
        {
            Behaviour.StayIdle();
            return;
        }

        // The action is shared and another animal holds it, so this animal gives it up;
        // FinishWithAction then skips the action's own FinishWithAction because its Animal is not
        // this.
        if (UsedActionInvalid)
        {
            Debug.LogError($"Action {_currentAction} is invalid");

            _logger.Log(LogType.Error, "Animal AI", this,
                $"Action {_currentAction} is invalid");

            FinishWithAction();
            return;
        }

        // On UnableToUse or a stop request, BreakAction gets as many frames as it needs to wind
        // down and returns true when the action may be released.
        if (ShouldStopCurrentAction)
        {
            if (TryingToBreakCurrentAction)
            {
                return;
            }

            Behaviour.StayIdle();
            FinishWithAction();
            return;
        }

        // DoActions returns false while the action is still running; once it returns true the
        // animal idles and the action is finished.
        if (UsingCurrentAction())
        {
            return;
        }

        Behaviour.StayIdle();
        FinishWithAction();
    }

    IUsableByAnimal NextAction()
    {
        // Peek keeps the head queued until CanStartAction approves it.
        return _actions.Count > 0 ? _actions.Peek() : null;
    }

    void GetNextAction()
    {
        // Also covers an empty queue: NextAction returns null, CanStartAction rejects it and
        // RemoveNextAction does nothing.
        if (!CanStartAction(NextAction()))
        {
            RemoveNextAction();
            return;
        }

        ActionIndex = 0;
        _currentAction = _actions.Dequeue();

        Action = _currentAction.ToString();

        _logger.Log(LogType.Log, "Animal AI", this,
            $"Animal \"{AnimalInfo.Type.ToString()}\" named " +
            $"\"{AnimalInfo.Name}\" STARTED action: {Action} (Action index: {ActionIndex}, " +
            $"Location: {AnimalInfo.LocationChecker.CurrentLocation.ToString()})");
        
        // Impatience acts as a budget: the same amount CanStartAction requires is passed negated
        // to ModifyStatus, so with threshold 30 the action needs Impatience of at least 30 and
        // ModifyStatus receives -30.
        AnimalInfo.InternalState.ModifyStatus(-CurrentImpatienceForAction(_currentAction), 0f, AnimalNeedType.Impatience);
        _currentAction.OnStartAction(this);
        // A stop requested for the previous action must not carry over.
        _stopAction = false;
    }

    public void FinishWithAction()
    {
        // An action taken over by another animal is not finished here, so its state for that
        // animal is left alone.
        if (IsCurrentActionNotNull() && _currentAction.Animal == this)
        {
            _logger.Log(LogType.Log, "Animal AI", this,
            $"Animal \"{AnimalInfo.Type.ToString()}\" named " +
            $"\"{AnimalInfo.Name}\" FINISHED action: {Action} (Action index: {ActionIndex}, " +
            $"Location: {AnimalInfo.LocationChecker.CurrentLocation.ToString()})");

            Action = "No action";
            _currentAction.FinishWithAction();
        }

        ActionIndex = 0;
        _stopAction = false;
        _currentAction = null;
        // Filling the timer makes the next Timing call run a scheduling pass at once instead of
        // waiting _timeOffset seconds.
        _offsetTimer = _timeOffset;

        // Starts the next queued action in the same frame; if that one is invalid or done at once,
        // UpdateActions calls FinishWithAction again, so several actions can end within one call.
        UpdateActions();
    }

    private void RemoveNextAction()
    {
        if (_actions.Count <= 0)
        {
            return;
        }

        _actions.Dequeue();
    }

    private void ToggleAgent(ToggleAnimalAgentEvent animalAgent)
    {
        ToggleAgent(animalAgent.Toggle, animalAgent.AnimalInfo);
    }

    /// <summary>
    /// Callers may pass any AnimalInfo; only this animal's is acted on.
    /// </summary>
    public void ToggleAgent(bool enable, AnimalInfo animal)
    {
        if (Behaviour.GetAgent() == null)
        {
            return;
        }

        if (AnimalInfo.Interaction.AnimalState == AnimalState.VeryBusy)
        {
            return;
        }

        if (animal != AnimalInfo)
        {
            return;
        }

        // Disabling with pending actions is refused: the queue is cleared and the running action
        // asked to stop, and the caller must try again once the animal is Free.
        if (_actions.Count > 0 & !enable)
        {
            StopAnimaInteraction(new StopAnimalInteractionEvent() { AnimalInfo = AnimalInfo });
            Debug.LogError("Can not disable the agent, animal first has to finish it's actions (call StopAnimalInteractionEvent first) and check that the status is 'free'");
            return;
        }

        if (!enable)
        {
            // Turning the agent off also turns free will off, but turning it on does not restore
            // free will; EnableAI does that.
            _aiEnabled = false;
        }

        Behaviour.ToggleAgent(enable);
    }

    private void EnableAI(ToggleFreeWillEvent animal)
    {
        EnablingAI(animal.Toggle, animal.AnimalInfo);
    }

    public void EnableAI(bool toggle)
    {
        EnablingAI(toggle, AnimalInfo);
    }

    private void EnablingAI(bool toggle, AnimalInfo animal)
    {
        if (Behaviour.GetAgent() == null)
        {
            return;
        }

        // Free will cannot be removed during a VeryBusy action, nor granted below while the agent
        // is off.
        if (!toggle && AnimalInfo.Interaction.AnimalState == AnimalState.VeryBusy)
        {
            return;
        }

        if (animal != AnimalInfo)
        {
            return;
        }

        if (toggle && !Behaviour.GetAgent().enabled)
        {
            return;
        }

        _aiEnabled = toggle;
    }

    private void ForceStopInteractions(ForceStopAnimalInteractionEvent animal)
    {
        if (animal.AnimalInfo != AnimalInfo)
        {
            return;
        }

        // Unlike StopInteraction, this ignores VeryBusy and drops the running action without
        // calling its FinishWithAction or touching _stopAction.
        ClearActions();

        _currentAction = null;
    }

    private void StopAnimaInteraction(StopAnimalInteractionEvent animal)
    {
        if (animal.AnimalInfo != AnimalInfo)
        {
            return;
        }

        StopInteraction();
    }

    public void StopCurrentAction()
    {
        _stopAction = true;
    }

    public void StopInteraction()
    {
        // Important running actions cannot be stopped this way; ForceStopInteractions can stop
        // them.
        if (IsCurrentActionNotNull() && AnimalInfo.Interaction.AnimalState == AnimalState.VeryBusy)
        {
            return;
        }

        if (_actions.Count == 0 && IsCurrentActionNull())
        {
            return;
        }

        // UpdateActions then breaks the running action through ShouldStopCurrentAction.
        _stopAction = true;
        _offsetTimer = 0;
        ClearActions();
    }

    public void ClearActions()
    {
        _actions.Clear();
    }

    void Timing()
    {
        if (Behaviour.GetAgent() == null)
        {
            return;
        }

        // The timer does not advance while the agent is off.
        if (!Behaviour.GetAgent().enabled)
        {
            return;
        }

        if (IsCurrentActionNotNull())
        {
            // A NotInterruptible action freezes the timer, so no needs or idle actions are merged
            // until it ends.
            if (IsCurrentActionNotNull() && _currentAction.NotInterruptible)
            {
                return;
            }

            if (_actions.Count > 0 && _currentAction.NotInterruptible)
            {
                return;
            }
        }

        if (!_aiEnabled)
        {
            // With free will off the timer is held at zero, so the first pass after re-enabling
            // comes a full _timeOffset later.
            _offsetTimer = 0;
            return;
        }

        // With _timeOffset 5 at 60 frames per second, a pass runs about every 300 frames.
        _offsetTimer += Time.deltaTime;

        if (_offsetTimer < _timeOffset)
        {
            return;
        }

        _offsetTimer = 0;
        // Reopens UpdateActions after ToggleUpdateActions(false).
        _doActions = true;

        // Needs are merged first, so CheckIdle sees a non-empty queue and adds nothing while a
        // need is pending.
        SumUpNeedActions();
        CheckAnimalActions();
    }

    protected virtual void CheckAnimalActions()
    {
        CheckSnackPlayer();
        CheckPlayerToy();
        CheckIdle(_idleScripts);
    }

    /// <summary>
    /// Hook for subclasses; empty here.
    /// </summary>
    public virtual void CheckPlayerToy() { }

    /// <summary>
    /// Hook for subclasses; empty here.
    /// </summary>
    public virtual void CheckSnackPlayer() { }

    public virtual void CheckIdle(List<IUsableByAnimal> allowedActions)
    {
        // Copies the list so the removals below do not shrink the caller's list, which is
        // _idleScripts itself in CheckAnimalActions.
        allowedActions = new List<IUsableByAnimal>(allowedActions);

        if (!_aiEnabled)
        {
            return;
        }

        if (_actions.Count > 0)
        {
            return;
        }

        if (IsCurrentActionNotNull())
        {
            return;
        }

        if (allowedActions.Count == 0)
        {
            return;
        }

        var value = UnityEngine.Random.Range(0, allowedActions.Count);
        IUsableByAnimal action = allowedActions[value];

        // A pick that is already running or queued ends this pass with no second draw.
        if (IsActuallyDoingOrWaitingFor(action))
        {
            return;
        }

        if (!CanStartAction(action))
        {
            // A pick that cannot start is removed and the draw repeated, at most once per
            // candidate: with [A, B] where A fails, the second call can only pick B.
            allowedActions.Remove(action);
            CheckIdle(allowedActions);
            return;
        }

        if (action != null)
        {
            _actions.Enqueue(action);
        }
    }

    public virtual List<IUsableByAnimal> GetNeedActions()
    {
        // Subclasses return the actions their needs call for; null or empty skips the merge.
        return null;
    }

    void SumUpNeedActions()
    {
        var needActions = GetNeedActions();

        if (needActions == null)
        {
            return;
        }

        if (needActions.Count == 0)
        {
            return;
        }

        // A running idle action is asked to stop as soon as any need action arrives.
        if (IsCurrentActionNotNull() && _idleScripts.Find(action => action.GetType() == _currentAction.GetType()) != null)
        {
            _stopAction = true;
        }

        List<IUsableByAnimal> list = _actions.ToList();

        list.AddRange(needActions);

        // Drops nulls, queued idle actions and anything of the running action's type, so a need
        // already being served is not queued twice.
        list.RemoveAll(x => x == null || _idleScripts.Contains(x) || (IsCurrentActionNotNull() && (x.GetType() == _currentAction.GetType())));

        // Keeps one action per type: GroupBy keeps groups in order of first appearance and Last
        // takes the newest, so queue [a1, b] plus needs [a2], with a1 and a2 of one type, gives
        // [a2, b].
        list = list.GroupBy(x => x.GetType()).Select(y => y.Last()).ToList();

        _actions = new Queue<IUsableByAnimal>(list);
    }

    public bool CanStartAction(IUsableByAnimal action)
    {
        if (action == null)
        {
            return false;
        }

        if (!action.CanDoAction(this))
        {
            return false;
        }

        // Impatience must reach the amount from CurrentImpatienceForAction; GetNextAction then
        // charges that amount.
        if (AnimalInfo.InternalState.Impatience < CurrentImpatienceForAction(action))
        {
            return false;
        }

        return true;
    }

    private float CurrentImpatienceForAction(IUsableByAnimal action)
    {
        // For no modifier or an Impatience modifier the threshold stands alone; for any other need
        // type, that need's current percent is passed along with it.
        if (action.ImpatienceNeedTypeModifier == AnimalNeedType.None ||
            action.ImpatienceNeedTypeModifier == AnimalNeedType.Impatience)

        {
            return _impatienceThresholds.GetThresholdPercent(action.ImpatienceThreshold);
        }

        return _impatienceThresholds.GetThresholdPercent(action.ImpatienceThreshold,
            AnimalInfo.InternalState.GetNeedPercent(action.ImpatienceNeedTypeModifier));
    }

    private void AddAction(AddAnimalActionEvent action)
    {
        if (action.AnimalInfo != AnimalInfo)
        {
            return;
        }

        AddAction(action.Action);

    }

    public void AddAction(IUsableByAnimal action)
    {
        if (!CanStartAction(action))
        {
            return;
        }

        // Compares instances only; a different instance of the same type is accepted.
        if (CurrentAction == action || _actions.Contains(action))
        {
            Debug.LogWarning("Animal arleady have this action in list");
            return;
        }

        _actions.Enqueue(action);

        // GetNextAction tries the queue head, which is this action only when the queue was empty.
        if (IsCurrentActionNull())
        {
            GetNextAction();
        }
    }

    public List<IUsableByAnimal> GetActions()
    {
        // Its callers take the first as the action being done (a pair's partner, a toy's or fight's busy check).
        return IsCurrentActionNull() ? _actions.ToList<IUsableByAnimal>() : _actions.Prepend(_currentAction).ToList();
    }

    public virtual bool GetBestAction(out IUsableByAnimal result, params ItemID[] items)
    {
        // The base animal searches accessories; subclasses can search another ItemType.
        return GetBestActionOfType(out result, ItemType.Accessorie, items);
    }

    public bool GetBestActionOfType(out IUsableByAnimal result, ItemType itemType, params ItemID[] items)
    {
        var actions = _itemsOnScene.GetAllowedActions(AnimalInfo, itemType, items.ToList<ItemID>());

        // Only the first allowed action is used, so the order GetAllowedActions returns decides
        // the choice.
        if (actions == null || actions.Count == 0 || actions[0] == null)
        {
            result = null;
            return false;
        }

        result = actions[0];
        return true;
    }

    protected virtual void CheckFledActions()
    {
        if (!IsFleeing)
        {
            return;
        }

        // Adds a random fled action only to an empty queue, and it still passes through
        // AddAction's checks.
        if (_actions.Count > 0)
        {
            return;
        }

        AddAction(_actionsWhileFledFromCage[UnityEngine.Random.Range(0, _actionsWhileFledFromCage.Count)]);
    }

    protected bool IsThirsty()
    {
        if (_doNotUseBowls)
        {
            return false;
        }

        // The fixed 70 is checked first, so MinThirst matters only when set above 70: with
        // MinThirst 80 a thirst of 75 counts, with 50 it adds nothing.
        if (AnimalInfo.InternalState.Thirst < 70)
        {
            return true;
        }

        if (AnimalInfo.InternalState.Thirst < _animalSetting.MinThirst)
        {
            return true;
        }

        return false;
    }

    protected bool IsHungry()
    {
        if (_doNotUseBowls)
        {
            return false;
        }

        // As in IsThirsty, MinHunger matters only when set above 70.
        if (AnimalInfo.InternalState.Hunger < 70)
        {
            return true;
        }

        if (AnimalInfo.InternalState.Hunger < _animalSetting.MinHunger)
        {
            return true;
        }

        return false;
    }

    public bool WantToPoop()
    {
        return AnimalInfo.InternalState.Bladder <= _animalSetting.MinBladder;
    }

    public bool IsBored()
    {
        return AnimalInfo.InternalState.Fun <= 50;
    }

    public bool IsActuallyDoingOrWaitingFor(IUsableByAnimal action)
    {
        return CurrentAction == action || _actions.Contains(action);
    }

    public bool IsCurrentActionNull()
    {
        // Interface == compares references only; Equals(null) also catches a destroyed Unity
        // component, which reports itself equal to null while the reference is still held.
        return _currentAction == null || _currentAction.Equals(null);
    }
    public bool IsCurrentActionNotNull()
    {
        return !IsCurrentActionNull();
    }

    bool UsingCurrentAction()
    {
        if (IsCurrentActionNull())
        {
            return false;
        }

        // Inverted so true means the action is still running.
        return !_currentAction.DoActions(Behaviour, this);
    }

    bool TryingToBreakCurrentAction
    {
        // True while BreakAction is still winding the action down.
        get { return !_currentAction.BreakAction(Behaviour, this); }
    }

    bool UsedActionInvalid
    {
        // CurrentlyUsed with a different Animal means another animal holds this shared action.
        get { return _currentAction.CurrentlyUsed && _currentAction.Animal != this; }
    }

    bool ShouldStopCurrentAction
    {
        get { return _currentAction.UnableToUse || _stopAction; }
    }

    public AnimalCustomRigController CustomRig => _customRig;
}
