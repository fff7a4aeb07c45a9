/*
 * Simulates one animal's needs and turns them into a running general status score. Hunger, thirst,
 * bladder, fun, hygiene, health and impatience are kept in 0–100, while general status points run
 * from 0 up to the top status level's threshold. Each unpaused frame, Update moves every need by
 * its own rate, turns need levels into a general status change once per tick, drains the head of
 * each queued timed change, reclassifies conditions (firing signals on change) and pushes a mood
 * value to the behaviour controller. Other code changes values through ModifyStatus, SetState or
 * the subscribed signals, and saves or restores queued timed changes through the modifier methods.
 * Loading should sit between StartLoadingNeeds and NeedsLoaded so that condition changes raise no
 * notifications.
 */
using Bitmapped.Maintenance2;
using Bitmapped.Maintenance2.DailyRewards;
using Bitmapped.Maintenance2.Tutorial;
using Bitmapped.Maintenance3;
using Bitmapped.Maintenance3.Rewards;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using static Constants;

public class AnimalInternalState : MonoBehaviour
{
	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly AnimalSetting _animalSetting;
	[Inject] private readonly GameplaySettings _gameplaySettings;
	[Inject] private readonly AnimalParameters _stateModifier;
	[Inject] private readonly GameDifficulty _gameDifficulty;
	[Inject] private readonly AnimalInfo _animalInfo;
	[Inject] private readonly GameTimeController _timeController;
	[Inject] private readonly AnimalIconStatusesController _iconStatusesController;
	[Inject] private readonly HelperBonusesManager _helperBonuses;

	/// <summary>
	/// Bounds for every need value. ClampStatuses enforces them after each change; general status
	/// points use a different upper bound.
	/// </summary>
	public const float MinStateValue = 0f;
	public const float MaxStateValue = 100f;

	[Header("Statuses")]
	[SerializeField] private float _generalStatusPoints;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _hunger;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _thirst;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _bladder;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _fun;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _hygiene;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _health = 100f;
	[SerializeField, Range(MinStateValue, MaxStateValue)] private float _impatience = 0f;
	[Header("Debuff Perks")]
	[SerializeField] private AnimalPerk _starvedPerk;
	[SerializeField] private AnimalPerk _dehydratedPerk;

	[Header("Other")]
	[SerializeField] private int _maxInteractionRepeats = 10;

	/// <summary>
	/// Key of the most recent AddTrustiness call and its weighted repeat count. ResetBoringness
	/// clears both 60 seconds after the last call.
	/// </summary>
	private string _lastInteractionKey = "";
	private float _lastInteractionCounter = 0f;
	private string _sickPerkName = "Sick";

	/// <summary>
	/// Seconds for impatience to climb from 0 to MaxStateValue: 100 / 300 is about 0.33 per second.
	/// </summary>
	private float _timeToFullImpatience = 5f * 60f;
	/// <summary>
	/// Seconds gathered toward the next general status tick. It is clamped to
	/// GeneralStateTickInterval and reset to 0 when a tick fires.
	/// </summary>
	private float _tickProgress = 0f;

	/// <summary>
	/// Set by CombedOutToggleEvent; while true, UpdateHygiene skips the passive hygiene decline.
	/// </summary>
	private bool _combedOut;
	private bool _sick;

	/// <summary>
	/// Queues of timed changes, one per need. Each queue is sorted by PerSecond in descending
	/// order, and UpdateStatuses only advances the head entry.
	/// </summary>
	private List<StatusModifier> _generalModifiers = new List<StatusModifier>();
	private List<StatusModifier> _ImpatienceModifier = new List<StatusModifier>();
	private List<StatusModifier> _hungerModifiers = new List<StatusModifier>();
	private List<StatusModifier> _thirstModifiers = new List<StatusModifier>();
	private List<StatusModifier> _funModifiers = new List<StatusModifier>();
	private List<StatusModifier> _hygieneModifiers = new List<StatusModifier>();
	private List<StatusModifier> _bladderModifiers = new List<StatusModifier>();
	private List<StatusModifier> _healthModifiers = new List<StatusModifier>();

	public float StartGeneralStatusPoints { get; private set; }
	public List<StatusLevel> GeneralStatusLevels { get; private set; }
	public bool BadCondition => _badCondition;
	public bool CriticalCondition => _criticalCondition;

	public float GeneralStatusPoints => _generalStatusPoints;
	/// <summary>
	/// Highest reachable point total. It is the threshold of the last level built in Awake.
	/// </summary>
	public float GeneralStatusMaxPoints => GeneralStatusLevels[GeneralStatusLevels.Count - 1].ActivateThreshold;

	/// <summary>
	/// Scans from the highest level down, so the highest active level wins. Returns 0 when no level
	/// is active.
	/// </summary>
	public float GeneralStatusLevel
	{
		get
		{
			for (int i = GeneralStatusLevels.Count - 1; i >= 0; i--)
			{
				if (GeneralStatusLevels[i].Active)
					return GeneralStatusLevels[i].Level;
			}

			return 0;
		}
	}

	public float GeneralStatusPercent => _generalStatusPoints / GeneralStatusLevels[GeneralStatusLevels.Count - 1].ActivateThreshold;

	/// <summary>
	/// Fraction from 0 to 1 of the way to the next general status tick, recalculated every unpaused
	/// frame.
	/// </summary>
	public float TickProgress { get; private set; }

	public event GeneralStateChanged OnGeneralStateChanged;

	public float Hunger => _hunger;
	public float Thirst => _thirst;
	public float Bladder => _bladder;
	public float Fun => _fun;
	public float Hygiene => _hygiene;
	public float Health => _health;
	public float Impatience => _impatience;

	/// <summary>
	/// Equals 1 for an animal the player has not adopted. Otherwise it scales the need declines and
	/// the health regeneration.
	/// </summary>
	private float _playerAdoptedAnimalModifier =>
		_animalInfo.PlayerOwnAdoptionInfo.IsAdopted == false ? 1f : _animalSetting.AnimalTakenByPlayerModifier;

	private void Awake()
	{
		// Five levels in ascending order, with thresholds taken from Constants. The last one sets
		// GeneralStatusMaxPoints and gets an extra drop value.
		GeneralStatusLevels = new List<StatusLevel>();
		GeneralStatusLevels.Add(new StatusLevel(1, StatusLevel1));
		GeneralStatusLevels.Add(new StatusLevel(2, StatusLevel2));
		GeneralStatusLevels.Add(new StatusLevel(3, StatusLevel3));
		GeneralStatusLevels.Add(new StatusLevel(4, StatusLevel4));
		GeneralStatusLevels.Add(new StatusLevel(5, StatusLevel5, StatusLevel5Drop));

		// The temp copies start equal to the values so the first condition check sees a change of
		// zero and sends no notification.
		_tempHungry = _hunger = UnityEngine.Random.Range(30f, 70f);
		_tempThirst = _thirst = UnityEngine.Random.Range(30f, 70f);
		_bladder = UnityEngine.Random.Range(30f, 70f);
		_tempFun = _fun = UnityEngine.Random.Range(30f, 70f);
		_tempHygiene = _hygiene = UnityEngine.Random.Range(30f, 70f);
		_tempHealth = _health;
		// The five needs weigh 7.15 each and health weighs 14.3. With all needs at 50 and health
		// at 100 this gives 5 × 50 × 7.15 + 100 × 14.3 = 3217.5 points.
		_tempGeneralStatus = _generalStatusPoints = Hunger * 7.15f + Thirst * 7.15f + Bladder * 7.15f + Fun * 7.15f + Hygiene * 7.15f + Health * 14.3f;
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable. When general status reaches 0 the component is
	/// disabled, which also stops these handlers.
	/// </summary>
	private void OnEnable()
	{
		_signalBus.Subscribe<CleanedToPercentEvent>(SetCleanliness);
		_signalBus.Subscribe<CombedOutToggleEvent>(CombedOutToggle);
		_signalBus.Subscribe<MakeAllAnimalsHappyEvent>(MakeAnimalFullHappy);
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<CleanedToPercentEvent>(SetCleanliness);
		_signalBus.Unsubscribe<CombedOutToggleEvent>(CombedOutToggle);
		_signalBus.Unsubscribe<MakeAllAnimalsHappyEvent>(MakeAnimalFullHappy);
	}

	private void Start()
	{
		// Starting the timer full means the first unpaused Update applies a general status tick at
		// once.
		_tickProgress = _animalSetting.GeneralStateTickInterval;
	}

	private void Update()
	{
		// While game time is stopped, nothing decays, ticks or drains, and mood is left unchanged.
		if (_timeController.TimeIsStopped())
			return;

		// Needs are moved before the general tick reads them. Queued timed changes come next, and
		// conditions and mood are derived last from the final values.
		UpdateImpatience();

		UpdateHunger();
		UpdateThirst();
		UpdateBladder();
		UpdateFun();
		UpdateHygiene();
		UpdateHealth();
		UpdateGeneralStatus();
		UpdateStatuses();
		CheckConditions();
		CalculateMood();
	}

	private void MakeAnimalFullHappy()
	{
		_hunger = MaxStateValue;
		_thirst = MaxStateValue;
		_bladder = MaxStateValue;
		_fun = MaxStateValue;
		_hygiene = MaxStateValue;
		_health = MaxStateValue;
		// The point value is not clamped here. The next ClampStatuses call, which runs early in
		// the next unpaused Update, cuts it to the top level threshold.
		_generalStatusPoints = 800f * 10f;
		_impatience = 0f;
	}

	/// <summary>
	/// Only queues with entries are written, tagged with their need type. Queued impatience changes
	/// are not included.
	/// </summary>
	public AnimalStatusesModifiers[] PassStatesModifiersToSaveSystem()
	{
		List<AnimalStatusesModifiers> modifiers = new List<AnimalStatusesModifiers>();
		WriteModifiers(ref modifiers, _hungerModifiers, AnimalNeedType.Hunger);
		WriteModifiers(ref modifiers, _thirstModifiers, AnimalNeedType.Thirst);
		WriteModifiers(ref modifiers, _funModifiers, AnimalNeedType.Fun);
		WriteModifiers(ref modifiers, _hygieneModifiers, AnimalNeedType.Hygiene);
		WriteModifiers(ref modifiers, _bladderModifiers, AnimalNeedType.Bladder);
		WriteModifiers(ref modifiers, _healthModifiers, AnimalNeedType.Health);
		WriteModifiers(ref modifiers, _generalModifiers, AnimalNeedType.GeneralStatus);

		// Returns null rather than an empty array when every queue is empty.
		if (modifiers.Count == 0)
			return null;

		return modifiers.ToArray();
	}

	private void CalculateMood()
	{
		// A "Sick" perk forces the target to 0. Otherwise the target is the share of maximum
		// general status, for example 4000 of 8000 points giving 0.5.
		float generalStatusPercent = _stateModifier.CheckPerkExist(_sickPerkName) ? 0f : _generalStatusPoints / GeneralStatusMaxPoints;
		// A smoothing time of two frames' duration lets the value reach its target within a few
		// frames without jumping. Lerp from 0 to 1 then clamps it to 0–1.
		_sadness = Mathf.SmoothDamp(_sadness, generalStatusPercent, ref _sadnessRef, Time.deltaTime * 2f);

		_animalInfo.AnimalBehaviourController.SetMood(Mathf.Lerp(0f, 1f, _sadness));
	}

	private void CheckConditions()
	{
		// Both flags are recomputed from scratch every call, so they never stay stale.
		_badCondition = false;
		_criticalCondition = false;

		// Bladder is not checked. General status points compete for the lowest value on their own,
		// larger scale.
		float lowestCondition = MaxStateValue;
		CheckCondition(ref lowestCondition, _hunger, AnimalNeedType.Hunger);
		CheckCondition(ref lowestCondition, _thirst, AnimalNeedType.Thirst);
		CheckCondition(ref lowestCondition, _fun, AnimalNeedType.Fun);
		CheckCondition(ref lowestCondition, _hygiene, AnimalNeedType.Hygiene);
		CheckCondition(ref lowestCondition, _health, AnimalNeedType.Health);
		CheckCondition(ref lowestCondition, _generalStatusPoints, AnimalNeedType.GeneralStatus);

		// CriticalStateThreshold.x is the critical limit and .y the bad limit. With (10, 30), a
		// lowest value of 20 sets bad, 10 or less sets critical, and 30 or more sets neither.
		if (lowestCondition < _animalSetting.CriticalStateThreshold.y && lowestCondition > _animalSetting.CriticalStateThreshold.x)
		{
			_badCondition = true;
			_criticalCondition = false;
			return;
		}

		if (lowestCondition <= _animalSetting.CriticalStateThreshold.x)
		{
			_badCondition = false;
			_criticalCondition = true;
		}
	}

	/// <summary>
	/// Value of each need at the previous condition check. The difference tells
	/// CheckConditionStateChanged whether the need rose or fell.
	/// </summary>
	private float _tempHungry;
	private float _tempThirst;
	private float _tempFun;
	private float _tempHygiene;
	private float _tempHealth;
	private float _tempGeneralStatus;

	/// <summary>
	/// Velocity state owned by SmoothDamp across frames.
	/// </summary>
	private float _sadnessRef;
	private float _sadness;

	/// <summary>
	/// Condition last reported for each need. An event fires only when a new classification differs
	/// from this.
	/// </summary>
	private AnimalNeedState _lastHungryState;
	private AnimalNeedState _lastThirstState;
	private AnimalNeedState _lastFunState;
	private AnimalNeedState _lastHygieneState;
	private AnimalNeedState _lastHealthState;
	private AnimalNeedState _lastGeneralState;

	private bool _badCondition;
	private bool _criticalCondition;

	private void CheckCondition(ref float lowestCondition, float valueOfNeed, AnimalNeedType need)
	{
		// Tracks the minimum across all calls of one CheckConditions pass.
		if (valueOfNeed < lowestCondition)
			lowestCondition = valueOfNeed;

		float badThreshold = _animalSetting.CriticalStateThreshold.y;
		float criticalThreshold = _animalSetting.CriticalStateThreshold.x;

		switch (need)
		{
			case AnimalNeedType.Health:
				// Below x is critical. Below y, or any disease from DiseasesController, is bad.
				// Anything else is normal.
				if (_health < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastHealthState, AnimalNeedState.Critical, _health - _tempHealth, TranslationKeys.VerySick);
				else if (_health < badThreshold || _animalInfo.DiseasesController.IsSick())
					CheckConditionStateChanged(need, ref _lastHealthState, AnimalNeedState.Bad, _health - _tempHealth, TranslationKeys.Sick);
				else
					CheckConditionStateChanged(need, ref _lastHealthState, AnimalNeedState.Normal, _health - _tempHealth);
				_tempHealth = _health;
				break;
			case AnimalNeedType.Hunger:
				if (_hunger < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastHungryState, AnimalNeedState.Critical, _hunger - _tempHungry, TranslationKeys.VeryHugry);
				else if (_hunger < badThreshold)
					CheckConditionStateChanged(need, ref _lastHungryState, AnimalNeedState.Bad, _hunger - _tempHungry, TranslationKeys.Hungry);
				else
					CheckConditionStateChanged(need, ref _lastHungryState, AnimalNeedState.Normal, _hunger - _tempHungry);
				_tempHungry = _hunger;
				break;
			case AnimalNeedType.Thirst:
				if (_thirst < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastThirstState, AnimalNeedState.Critical, _thirst - _tempThirst, TranslationKeys.VeryThirsty);
				else if (_thirst < badThreshold)
					CheckConditionStateChanged(need, ref _lastThirstState, AnimalNeedState.Bad, _thirst - _tempThirst, TranslationKeys.Thirsty);
				else
					CheckConditionStateChanged(need, ref _lastThirstState, AnimalNeedState.Normal, _thirst - _tempThirst);
				_tempThirst = _thirst;
				break;
			case AnimalNeedType.Hygiene:
				if (_hygiene < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastHygieneState, AnimalNeedState.Critical, _hygiene - _tempHygiene, TranslationKeys.VeryDirty);
				else if (_hygiene < badThreshold)
					CheckConditionStateChanged(need, ref _lastHygieneState, AnimalNeedState.Bad, _hygiene - _tempHygiene, TranslationKeys.Dirty);
				else
					CheckConditionStateChanged(need, ref _lastHygieneState, AnimalNeedState.Normal, _hygiene - _tempHygiene);
				_tempHygiene = _hygiene;
				break;
			case AnimalNeedType.Fun:
				if (_fun < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastFunState, AnimalNeedState.Critical, _fun - _tempFun, TranslationKeys.VeryBored);
				else if (_fun < badThreshold)
					CheckConditionStateChanged(need, ref _lastFunState, AnimalNeedState.Bad, _fun - _tempFun, TranslationKeys.Bored);
				else
					CheckConditionStateChanged(need, ref _lastFunState, AnimalNeedState.Normal, _fun - _tempFun);
				_tempFun = _fun;
				break;
			case AnimalNeedType.GeneralStatus:
				// Reaching 0 points fires the loss and taken-away signals and disables the
				// component, which stops Update and unsubscribes the signals.
				if (_generalStatusPoints <= 0)
				{
					_signalBus.Fire(new PassActionEvent() { Action = PlayerAction.AnimalLost });
					_signalBus.Fire(new AnimalTakenAwayEvent() { Animal = _animalInfo });
					enabled = false;
				}
				else if (_tempGeneralStatus > badThreshold && _generalStatusPoints < badThreshold)
					CheckConditionStateChanged(need, ref _lastGeneralState, AnimalNeedState.Bad, _generalStatusPoints - _tempGeneralStatus, TranslationKeys.VeryNeglected);
				else if (_tempGeneralStatus > criticalThreshold && _generalStatusPoints < criticalThreshold)
					CheckConditionStateChanged(need, ref _lastGeneralState, AnimalNeedState.Critical, _generalStatusPoints - _tempGeneralStatus, TranslationKeys.Neglected);
				else
					CheckConditionStateChanged(need, ref _lastGeneralState, AnimalNeedState.Normal, _generalStatusPoints - _tempGeneralStatus);
				_tempGeneralStatus = _generalStatusPoints;
				break;
		}
	}

	/// <summary>
	/// True between StartLoadingNeeds and NeedsLoaded. It suppresses player notifications but not
	/// condition events.
	/// </summary>
	private bool _loading;

	private void CheckConditionStateChanged(AnimalNeedType animalsNeed, ref AnimalNeedState stateToActualise, AnimalNeedState currState, float needChange, string notificationText = "")
	{
		// Repeating the same classification does nothing, so each transition is reported once.
		if (stateToActualise == currState)
			return;

		stateToActualise = currState;
		// The condition event fires for every transition, whether loading or not and whether the
		// need rose or fell.
		_signalBus.Fire(new AnimalConditionChangedEvent()
		{
			Animal = _animalInfo,
			Need = animalsNeed,
			NeedState = currState,
		});

		// A notification needs a falling or unchanged value and a text. For example, hunger going
		// from 31 to 29.9 with bad limit 30 changes Normal to Bad with a change of -1.1 and sends
		// Hungry; recovering upward sends nothing.
		if (_loading)
			return;

		if (needChange > 0)
			return;

		if (notificationText == "")
			return;

		_signalBus.Fire(new SendNotificationEvent(notificationText,
		   new TranslationParameter(TranslationKeys.AnimalNameKey, _animalInfo.Name)));
	}

	private void WriteModifiers(ref List<AnimalStatusesModifiers> modifiers, List<StatusModifier> statusModifier, AnimalNeedType needType)
	{
		if (statusModifier.Count == 0)
			return;

		AnimalStatusesModifiers toWrite = new AnimalStatusesModifiers();
		// The need type is stored as its integer value. LoadAnimalStatusesModifiers casts it back.
		toWrite.EnumStateTypeID = (int)needType;

		List<AnimalStatusesModifier> singleTypeModifiers = new List<AnimalStatusesModifier>();
		for (int i = 0; i < statusModifier.Count; i++)
		{
			AnimalStatusesModifier temp = new AnimalStatusesModifier();
			temp.PerSecond = statusModifier[i].PerSecond;
			temp.Remaining = statusModifier[i].Remaining;
			singleTypeModifiers.Add(temp);
		}
		toWrite.Modifier = singleTypeModifiers.ToArray();
		modifiers.Add(toWrite);
	}

	public void LoadAnimalStatusesModifiers(AnimalStatusesModifiers[] modifiers)
	{
		// Queues are emptied first, so a null or empty save leaves no timed changes from before.
		_hungerModifiers.Clear();
		_thirstModifiers.Clear();
		_funModifiers.Clear();
		_hygieneModifiers.Clear();
		_bladderModifiers.Clear();
		_healthModifiers.Clear();
		_generalModifiers.Clear();

		if (modifiers == null)
			return;

		if (modifiers.Length == 0)
			return;

		for (int i = 0; i < modifiers.Length; i++)
		{
			AnimalNeedType stateType = (AnimalNeedType)modifiers[i].EnumStateTypeID;
			switch (stateType)
			{
				case AnimalNeedType.Health:
					LoadModifier(ref _healthModifiers, modifiers[i]);
					break;
				case AnimalNeedType.Hunger:
					LoadModifier(ref _hungerModifiers, modifiers[i]);
					break;
				case AnimalNeedType.Thirst:
					LoadModifier(ref _thirstModifiers, modifiers[i]);
					break;
				case AnimalNeedType.Hygiene:
					LoadModifier(ref _hygieneModifiers, modifiers[i]);
					break;
				case AnimalNeedType.Bladder:
					LoadModifier(ref _bladderModifiers, modifiers[i]);
					break;
				case AnimalNeedType.Fun:
					LoadModifier(ref _funModifiers, modifiers[i]);
					break;
				case AnimalNeedType.GeneralStatus:
					LoadModifier(ref _generalModifiers, modifiers[i]);
					break;
				default:
					// Unknown ids, and Impatience, which has no case here, are logged and skipped.
					Debug.LogError("There is no such internal state type as: " + ((AnimalNeedType)modifiers[i].EnumStateTypeID).ToString());
					break;
			}
		}
	}

	/// <summary>
	/// Treats strength as a rate per second. It is applied instantly in proportion to this frame's
	/// duration, so it must be called every frame to have its full effect.
	/// </summary>
	public void ModifyStatusPerFrame(float strength, AnimalNeedType statusType, bool actionDoneByPlayer = false)
	{
		if (actionDoneByPlayer)
			TryShowStatusIcon(strength, 0, statusType);

		ModifyStatus(strength * Time.deltaTime, 0, statusType);
	}

	public void ModifyStatus(float amount, float changeTime, AnimalNeedType statusType, bool actionDoneByPlayer = false)
	{
		float actionModifier = 1;
		if (actionDoneByPlayer)
			TryShowStatusIcon(amount, changeTime, statusType);

		ModifyStatusInternal(amount * actionModifier, changeTime, statusType);
	}

	private void TryShowStatusIcon(float amount, float changeTime, AnimalNeedType statusType)
	{
		// For a duration of 1 second or less, the amount counts as the rate. An amount of 20 over
		// 10 seconds is 2 per second and shows no icon; 20 over 1 second shows one.
		float perSecond = changeTime <= 1 ? amount : amount / changeTime;
		if (perSecond == 0)
			return;

		if (Mathf.Abs(perSecond) < 7f)
			return;

		_iconStatusesController.Show(changeTime, amount > 0, statusType);
	}

	private void ModifyStatusInternal(float amount, float changeTime, AnimalNeedType statusType)
	{
		if (amount == 0)
			return;

		// A duration of zero or less changes the value now. A positive duration queues the amount
		// to be spread over that many seconds.
		if (changeTime <= 0)
		{
			InstantModifyStatus(amount, statusType);
			return;
		}

		// Only warns; the change is still queued.
		if (changeTime >= 30 * 60f)
			Debug.LogWarning($"You requested long boost time ({changeTime:f} seconds) for {statusType}. Long lasting boost time mind be forgotten or hard to understand by players.");

		AddToBoostList(amount, changeTime, statusType);
	}

	public void AddTrustiness(float value, string key, float boringness = 1f)
	{
		// Repeating the same key adds boringness to the counter, and a new key restarts it at 1.
		// With max 10 and boringness 1, the 11th call in a row makes IsBored true.
		if (key == _lastInteractionKey)
			_lastInteractionCounter += boringness;
		else
		{
			_lastInteractionCounter = 1f;
			_lastInteractionKey = key;
		}

		if (IsInvoking(nameof(ResetBoringness)))
			CancelInvoke(nameof(ResetBoringness));

		// Every call restarts the 60-second countdown, so the counter only resets after a full
		// minute without interactions.
		Invoke(nameof(ResetBoringness), 60f);
	}

	public void CheckWhim(AnimalCraving animalCarving)
	{
		if (animalCarving != _animalInfo.AnimalCraving.GetCraving())
			return;

		// Only a match with the current craving queues the general status boost, spread over 2
		// seconds, and resets the craving.
		ModifyStatus(_animalSetting.GeneralStatusBoostWithMatchingCraving, 2, AnimalNeedType.GeneralStatus);
		_signalBus.Fire(new ResetCravingEvent());
	}

	public void CombedOutToggle(CombedOutToggleEvent myEvent)
	{
		_combedOut = myEvent.Toggle;
	}

	public void ResetCarving()
	{
		_signalBus.Fire(new ResetCravingEvent());
	}

	public bool IsBored(string key)
	{
		return _lastInteractionKey == key && _lastInteractionCounter > _maxInteractionRepeats;
	}

	public int GetMaxInteractionsRepeat()
	{
		return _maxInteractionRepeats;
	}

	public void SetCleanliness(CleanedToPercentEvent clean)
	{
		// Written directly without clamping; the next ClampStatuses call brings it into range.
		_hygiene = clean.Percent;
	}

	public bool LowHP() => Health < _animalSetting.SickThreshold;
	/// <summary>
	/// Returns the value just assigned. While true, UpdateHealth skips regeneration.
	/// </summary>
	public bool SetSick(bool sick) => _sick = sick;

	public void SetState(float value, AnimalNeedType state)
	{
		switch (state)
		{
			case AnimalNeedType.Health:
				_health = value;
				break;
			case AnimalNeedType.Hunger:
				_hunger = value;
				break;
			case AnimalNeedType.Thirst:
				_thirst = value;
				break;
			case AnimalNeedType.Hygiene:
				// Hygiene is owned by HygieneController. The local value is read back from it
				// rather than set directly.
				_animalInfo.HygieneController.SetHygiene(value);
				_hygiene = _animalInfo.HygieneController.GetWholeHygiene();
				break;
			case AnimalNeedType.Bladder:
				_bladder = value;
				break;
			case AnimalNeedType.Fun:
				_fun = value;
				break;
			case AnimalNeedType.GeneralStatus:
				// Also moving the temp value makes the next check see zero change, so setting
				// points directly never counts as a threshold crossing.
				_tempGeneralStatus = _generalStatusPoints = value;
				break;
			case AnimalNeedType.Impatience:
				_impatience = value;
				break;
			default:
				Debug.LogError("There is no such internal state type as: " + state.ToString());
				break;
		}
		ClampStatuses();
	}

	public void SetMaxInteractionRepeat(int amount)
	{
		_maxInteractionRepeats = amount;
	}

	/// <summary>
	/// Only the head of each queue advances per frame, so queued changes for one need run one after
	/// another rather than together.
	/// </summary>
	private void UpdateStatuses()
	{
		if (_hungerModifiers.Count > 0)
		{
			_hunger += CalculatingChange(_hungerModifiers[0]);
			// The head is removed once CalculatingChange has used up its remaining amount exactly.
			if (_hungerModifiers[0].Remaining == 0)
				_hungerModifiers.RemoveAt(0);
		}

		if (_thirstModifiers.Count > 0)
		{
			_thirst += CalculatingChange(_thirstModifiers[0]);
			if (_thirstModifiers[0].Remaining == 0)
				_thirstModifiers.RemoveAt(0);
		}

		if (_funModifiers.Count > 0)
		{
			_fun += CalculatingChange(_funModifiers[0]);
			if (_funModifiers[0].Remaining == 0)
				_funModifiers.RemoveAt(0);
		}

		if (_hygieneModifiers.Count > 0)
		{
			_hygiene += CalculatingChange(_hygieneModifiers[0]);
			if (_hygieneModifiers[0].Remaining == 0)
				_hygieneModifiers.RemoveAt(0);
		}

		if (_bladderModifiers.Count > 0)
		{
			_bladder += CalculatingChange(_bladderModifiers[0]);
			if (_bladderModifiers[0].Remaining == 0)
				_bladderModifiers.RemoveAt(0);
		}

		if (_healthModifiers.Count > 0)
		{
			_health += CalculatingChange(_healthModifiers[0]);
			if (_healthModifiers[0].Remaining == 0)
				_healthModifiers.RemoveAt(0);
		}

		if (_generalModifiers.Count > 0)
		{
			_generalStatusPoints += CalculatingChange(_generalModifiers[0]);
			if (_generalModifiers[0].Remaining == 0)
				_generalModifiers.RemoveAt(0);
		}
		ClampStatuses();
	}

	private void UpdateImpatience()
	{
		// At 300 seconds to full, each second adds 100 / 300 ≈ 0.33, applied instantly and clamped
		// at 100.
		ModifyStatusInternal(Time.deltaTime * MaxStateValue / _timeToFullImpatience, 0f, AnimalNeedType.Impatience);
	}

	private void AddToBoostList(float amount, float changeTime, AnimalNeedType statusType)
	{
		// Remaining keeps the sign of the amount, so a negative change counts up toward 0.
		StatusModifier newRequest = new StatusModifier()
		{
			PerSecond = amount / changeTime,
			Remaining = amount
		};

		List<StatusModifier> list = GetStatusModifierList(statusType);
		list.Add(newRequest);
		if (list.Count <= 1)
			return;

		// Sorts by rate in descending order, so the fastest gain runs first and losses go last.
		// For +20 over 10 seconds (2 per second) and +30 over 5 seconds (6 per second), the second
		// entry runs first.
		list.Sort((a, b) => (a.PerSecond == b.PerSecond) ? 0 : (a.PerSecond < b.PerSecond) ? 1 : -1);
	}

	private void InstantModifyStatus(float amount, AnimalNeedType statusType)
	{
		switch (statusType)
		{
			case AnimalNeedType.Health:
				_health += amount;
				break;
			case AnimalNeedType.Hunger:
				_hunger += amount;
				break;
			case AnimalNeedType.Thirst:
				_thirst += amount;
				break;
			case AnimalNeedType.Hygiene:
				// The hygiene controller receives the negated amount and returns the new overall
				// hygiene, which becomes the local value.
				_hygiene = _animalInfo.HygieneController.UpdateHygiene(-amount);
				break;
			case AnimalNeedType.Bladder:
				_bladder += amount;
				break;
			case AnimalNeedType.Fun:
				_fun += amount;
				break;
			case AnimalNeedType.Impatience:
				_impatience += amount;
				break;
			case AnimalNeedType.GeneralStatus:
				_generalStatusPoints += amount;
				break;
			default:
				Debug.LogException(new Exception("There is no such internal state type as: " + statusType.ToString()));
				break;
		}
		ClampStatuses();
	}

	private void ClampStatuses()
	{
		_health = Mathf.Clamp(_health, 0f, MaxStateValue);
		_hunger = Mathf.Clamp(_hunger, 0f, MaxStateValue);
		_thirst = Mathf.Clamp(_thirst, 0f, MaxStateValue);
		_hygiene = Mathf.Clamp(_hygiene, 0f, MaxStateValue);
		_bladder = Mathf.Clamp(_bladder, 0f, MaxStateValue);
		_fun = Mathf.Clamp(_fun, 0f, MaxStateValue);
		_impatience = Mathf.Clamp(_impatience, 0f, MaxStateValue);
		// General status points are capped by the top level threshold instead of MaxStateValue.
		_generalStatusPoints = Mathf.Clamp(_generalStatusPoints, 0f,
			GeneralStatusLevels[GeneralStatusLevels.Count - 1].ActivateThreshold);
	}

	private List<StatusModifier> GetStatusModifierList(AnimalNeedType statusType)
	{
		switch (statusType)
		{
			case AnimalNeedType.Health: return _healthModifiers;
			case AnimalNeedType.Hunger: return _hungerModifiers;
			case AnimalNeedType.Thirst: return _thirstModifiers;
			case AnimalNeedType.Hygiene: return _hygieneModifiers;
			case AnimalNeedType.Bladder: return _bladderModifiers;
			case AnimalNeedType.Fun: return _funModifiers;
			case AnimalNeedType.GeneralStatus: return _generalModifiers;
			case AnimalNeedType.Impatience: return _ImpatienceModifier;
			default:
				Debug.LogException(new Exception("There is no such internal state type as: " + statusType.ToString()));
				return null;
		}
	}

	/// <summary>
	/// The step is capped at what remains. With PerSecond 10, Remaining 0.05 and deltaTime 0.016,
	/// the raw 0.16 becomes 0.05, and Remaining drops to exactly 0.
	/// </summary>
	private float CalculatingChange(StatusModifier stateModifier)
	{
		float change = stateModifier.PerSecond * Time.deltaTime;
		if (change > 0)
			change = Mathf.Clamp(change, 0f, stateModifier.Remaining);
		else
			change = Mathf.Clamp(change, stateModifier.Remaining, 0f);


		// StatusModifier is a class, so this change stays in the queued entry.
		stateModifier.Remaining -= change;
		return change;
	}

	private void ResetBoringness()
	{
		_lastInteractionCounter = 1f;
		_lastInteractionKey = "";
	}

	private void LoadModifier(ref List<StatusModifier> modifier, AnimalStatusesModifiers loadedModifier)
	{
		for (int i = 0; i < loadedModifier.Modifier.Length; i++)
		{
			modifier.Add(new StatusModifier()
			{
				PerSecond = loadedModifier.Modifier[i].PerSecond,
				Remaining = loadedModifier.Modifier[i].Remaining
			});
		}
	}

	private void UpdateHygiene()
	{
		// Forced to full both in the tutorial and when the setting keeps animals always clean.
		if (_animalSetting.AnimalAlwaysClean || _gameplaySettings.DuringTutorial)
		{
			_animalInfo.HygieneController.SetHygiene(MaxStateValue);
			_hygiene = _animalInfo.HygieneController.GetWholeHygiene();
			return;
		}

		if (_combedOut) // if _combOut is true decleaning is turned off
			return;

		float timeToDirtyWithCleanCageMultiplier = 0f;
		if (_animalInfo != null && _animalInfo.AnimalCageInfo != null && _animalInfo.AnimalCageInfo.IsInsideCage == true)
		{
			CageDirtiness cageDirtiness = _animalInfo.AnimalCageInfo.MyCage.GetComponent<CageDirtiness>();
			// A cage cleaner than 80 cuts the decline by its cleanliness fraction. At a
			// HygieneDecline of 1 and cage cleanliness 90, the net rate is 1 − 0.9 = 0.1 per
			// second; at 80 or below the full rate applies.
			if (cageDirtiness != null && cageDirtiness.Cleaness > 80f)
				timeToDirtyWithCleanCageMultiplier = _stateModifier.HygieneDecline * (cageDirtiness.Cleaness / MaxStateValue);
		}

		// Unlike hunger, thirst, bladder and fun, the adoption modifier is not applied to this
		// rate.
		float hygieneSpeedModifier = -Time.deltaTime * (_stateModifier.HygieneDecline - timeToDirtyWithCleanCageMultiplier);
		hygieneSpeedModifier *= GetHelpersNeedSpeedModifier();

		ModifyStatusInternal(hygieneSpeedModifier, 0f, AnimalNeedType.Hygiene);

		ClampStatuses();
	}
	private void UpdateHunger()
	{
		ModifyStatusInternal(-Time.deltaTime * _stateModifier.HungerDecline * GetHelpersNeedSpeedModifier() * _playerAdoptedAnimalModifier, 0f, AnimalNeedType.Hunger);

		// The decline has already run and clamped, so an empty need is exactly 0. Each such frame
		// drains health by BadStateHealthDecline per second and adds the starved perk.
		if (Hunger <= 0)
		{
			ModifyStatus(_animalSetting.BadStateHealthDecline * -Time.deltaTime, 0, AnimalNeedType.Health);
			_stateModifier.AddPerk(_starvedPerk);

			_starving = true;
		}
		else if (_starving == true && Hunger > 0)
		{
			_stateModifier.RemovePerk(_starvedPerk);
			_starving = false;
		}
	}
	private void UpdateThirst()
	{
		ModifyStatusInternal(-Time.deltaTime * _stateModifier.ThirstDecline * GetHelpersNeedSpeedModifier() * _playerAdoptedAnimalModifier, 0f, AnimalNeedType.Thirst);

		// Mirrors hunger. At 0, health drains and the dehydrated perk is added, and the flag
		// removes the perk once thirst recovers.
		if (Thirst <= 0)
		{
			ModifyStatus(_animalSetting.BadStateHealthDecline * -Time.deltaTime, 0, AnimalNeedType.Health);
			_stateModifier.AddPerk(_dehydratedPerk);

			_dehydrated = true;
		}
		else if (_dehydrated == true && Thirst > 0)
		{
			_stateModifier.RemovePerk(_dehydratedPerk);
			_dehydrated = false;
		}
	}

	private void UpdateBladder()
	{
		ModifyStatusInternal(-Time.deltaTime * _stateModifier.BladderDecline * GetHelpersNeedSpeedModifier() * _playerAdoptedAnimalModifier, 0f, AnimalNeedType.Bladder);
	}

	private void UpdateFun()
	{
		ModifyStatusInternal(-Time.deltaTime * _stateModifier.FunDecline * GetHelpersNeedSpeedModifier() * _playerAdoptedAnimalModifier, 0f, AnimalNeedType.Fun);
	}

	private void UpdateHealth()
	{
		// While flagged as sick, health gets no regeneration, but it can still fall.
		if (_sick)
			return;

		ModifyStatusInternal(Time.deltaTime * _stateModifier.HealthRegeneration * _playerAdoptedAnimalModifier, 0f, AnimalNeedType.Health);
	}

	private void UpdateGeneralStatus()
	{
		// Clamping stops a long frame from carrying extra time into the next tick, so at most one
		// tick fires per frame.
		_tickProgress += Time.deltaTime;
		_tickProgress = Mathf.Clamp(_tickProgress, 0f, _animalSetting.GeneralStateTickInterval);
		TickProgress = _tickProgress / _animalSetting.GeneralStateTickInterval;
		if (_tickProgress < _animalSetting.GeneralStateTickInterval)
			return;

		_tickProgress = 0f;

		bool lossOrGain = false;
		// Needs are clamped, so a depleted need is exactly 0. If any of the six is empty, every
		// positive contribution in this tick is dropped.
		if (Hunger == 0 || Thirst == 0 || Bladder == 0 || Fun == 0 || Hygiene == 0 || Health == 0)
			lossOrGain = true;

		float hunger = _animalSetting.HungerEffect(Hunger) * _gameDifficulty.NeedChangeMultiplier;
		float thirsty = _animalSetting.ThirstEffect(Thirst) * _gameDifficulty.NeedChangeMultiplier;
		float bladder = _animalSetting.BladderEffect(Bladder) * _gameDifficulty.NeedChangeMultiplier;
		float fun = _animalSetting.FunEffect(Fun) * _gameDifficulty.NeedChangeMultiplier;
		float hygiene = _animalSetting.HygieneEffect(Hygiene) * _gameDifficulty.NeedChangeMultiplier;
		float health = _animalSetting.HealthEffect(Health) * _gameDifficulty.NeedChangeMultiplier;

		// Only gains are zeroed; losses still apply.
		hunger = lossOrGain && hunger > 0 ? 0 : hunger;
		thirsty = lossOrGain && thirsty > 0 ? 0 : thirsty;
		bladder = lossOrGain && bladder > 0 ? 0 : bladder;
		fun = lossOrGain && fun > 0 ? 0 : fun;
		hygiene = lossOrGain && hygiene > 0 ? 0 : hygiene;
		health = lossOrGain && health > 0 ? 0 : health;

		// For contributions +2, +2, +1, −3, +1, +2 the sum is +5. With fun at 0 the gains are
		// dropped and the sum is −3. Either result is multiplied by GeneralStateModifier and
		// applied instantly.
		float generalStatusModification = (hunger + thirsty + bladder + fun + hygiene + health) * _stateModifier.GeneralStateModifier;
		ModifyStatusInternal(generalStatusModification, 0, AnimalNeedType.GeneralStatus);

		// Levels are refreshed after clamping, so perk unlocks see the point total for this tick.
		for (int i = 0; i < GeneralStatusLevels.Count; i++) 
			GeneralStatusLevels[i].Update(GeneralStatusPoints);

		_stateModifier.UpdatePerkUnlocks(GeneralStatusLevels);

		// Listeners receive the contributions after gains were dropped, plus the flag saying
		// whether that happened.
		OnGeneralStateChanged?.Invoke(hunger, thirsty, bladder, fun, hygiene, health, lossOrGain);
	}

	private float GetHelpersNeedSpeedModifier()
	{
		// Returns 1 when no helper bonus manager was injected. Otherwise horses use their own
		// multiplier and every other type uses the dogs and cats one.
		if (_helperBonuses == null)
			return 1;

		if (_animalInfo.Type != AnimalType.Horse)
			return _helperBonuses.SlowerAnimalNeedDecilneDogsCats;

		return _helperBonuses.SlowerAnimalNeedDecilneHorses;
	}

	private bool _starving;
	private bool _dehydrated;

	/// <summary>
	/// One queued timed change. Remaining counts down toward 0 with the same sign as PerSecond.
	/// </summary>
	private class StatusModifier
	{
		public float Remaining;
		public float PerSecond;
	}

	/// <summary>
	/// Call before applying saved values, then call NeedsLoaded once all values are set.
	/// </summary>
	public void StartLoadingNeeds()
	{
		_loading = true;
	}

	public void NeedsLoaded()
	{
		// Reclassifies the loaded values while _loading is still true, so condition events fire
		// but notifications do not.
		CheckConditions();
		_loading = false;
	}

	public float GetNeedPercent(AnimalNeedType needType)
	{
		// General status is returned as a fraction of the top threshold, from 0 to 1.
		if (needType == AnimalNeedType.GeneralStatus)
			return _generalStatusPoints / GeneralStatusLevels[GeneralStatusLevels.Count - 1].ActivateThreshold;

		// Bladder and Impatience are not in the list, so asking for them returns −1.
		AnimalNeed need = GetAnimalNeedStates().Find(n => n.Need == needType);
		if (need == null)
			return -1;

		return need.Value;
	}

	public List<AnimalNeed> GetAnimalNeedStates()
	{
		// A new list is built on each call from the live values and the last reported conditions,
		// so changes to it do not reach this component.
		List<AnimalNeed> animalNeedStatuses = new List<AnimalNeed>
		{
			new AnimalNeed(AnimalNeedType.Hunger, _lastHungryState, _hunger),
			new AnimalNeed(AnimalNeedType.Thirst, _lastThirstState, Thirst),
			new AnimalNeed(AnimalNeedType.Fun, _lastFunState, _fun),
			new AnimalNeed(AnimalNeedType.Health, _lastHealthState, _health),
			new AnimalNeed(AnimalNeedType.GeneralStatus, _lastGeneralState, _generalStatusPoints),
			new AnimalNeed(AnimalNeedType.Hygiene, _lastHygieneState, _hygiene),
		};
		return animalNeedStatuses;
	}

	public void SetStartGeneralStatus(float generalStatusPoints)
	{
		StartGeneralStatusPoints = generalStatusPoints;
	}

	public void ResetImpatience()
	{
		_impatience = 0;
	}
}
