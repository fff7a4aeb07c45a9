/*
 * Shows a popup summary each time an animal is taken away: a localized line naming the animal, a
 * line with the reputation penalty, and a randomly picked background, head and body picture.
 * Taken-away signals only add the animal to a queue. A repeating timer then opens at most one
 * queued entry per tick, and only when nothing is already showing, the player is not in usable
 * mode, build mode is off and the Player action map is active. Opening fires block, pause and
 * interaction-lock signals and plays the "Show" trigger. Close fires the opposite signals and
 * plays "Hide", and pressing the exit-UI input calls it.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AnimalTakenAwaySummary : MonoBehaviour
{
    public AnimalTakenAwaySummary()
    {
    }

    [Inject]
    private readonly SignalBus _signalBus = null;

    [Inject]
    private readonly InputData _input = null;

    [Inject]
    private readonly ReputationSetting _reputationSettings = null;

    [Inject]
    private readonly PlayerHandle _player = null;

    [Inject]
    private readonly BuildMode _buildMode = null;

    [Header("Main")]
    [SerializeField]
    private Animator _animator = null;

    [Header("Labels")]
    [SerializeField]
    private Localize _animalLocalize = null;

    [SerializeField]
    private Localize _reputationLocalize = null;

    [SerializeField]
    private LocalizationParamsManager _animalParams = null;

    [SerializeField]
    private LocalizationParamsManager _reputationParams = null;

    [Header("Images")]
    [SerializeField]
    private Image _background = null;

    [SerializeField]
    private Image _animalHead = null;

    [SerializeField]
    private Image _animalBody = null;

    [SerializeField]
    private Sprite[] _backgroundSprites = null;

    [SerializeField]
    private Sprite[] _dogHeadSprites = null;

    [SerializeField]
    private Sprite[] _dogBodySprites = null;

    [SerializeField]
    private Sprite[] _catHeadSprites = null;

    [SerializeField]
    private Sprite[] _catBodySprites = null;

    private List<AnimalInfo> _delayedInfos = new List<AnimalInfo>();
    /// <summary>
    /// Pending summaries in arrival order, each shown once. TryAppendToQueue rejects an entry that
    /// Contains already finds in the queue, so a repeated signal for a waiting animal is dropped.
    /// </summary>
    private Queue<AnimalInfo> _queueInfos = new Queue<AnimalInfo>();

    private bool _keysBlocked = false;
    /// <summary>
    /// True from Open until Close. While true, the queue is not drained and the exit-UI input
    /// closes the popup.
    /// </summary>
    private bool _showing = false;

    /// <summary>
    /// Used both as the first delay and as the repeat interval of the queue poll, in seconds.
    /// </summary>
    private const float _delayInfoTime = 0.5f;
    private const string _show = "Show";
    private const string _hide = "Hide";

    private void Start()
    {
        // The first poll runs 0.5 s after Start and then every 0.5 s. With three animals queued,
        // each one waits for the previous popup to close and then for the next tick.
        InvokeRepeating(nameof(ProcessAnimalQueue), _delayInfoTime, _delayInfoTime);
    }

    private void OnEnable()
    {
        // Subscriptions last only while enabled, so animals taken away while this is disabled are
        // never queued.
        _signalBus.Subscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Subscribe<EndProjectingEvent>(UnblockKeys);
        _signalBus.Subscribe<StartProjectingEvent>(BlockKeys);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Unsubscribe<StartProjectingEvent>(BlockKeys);
        _signalBus.Unsubscribe<EndProjectingEvent>(UnblockKeys);
    }

    private void Update()
    {
        ProcessInput();
    }

    private void BlockKeys()
    {
        _keysBlocked = true;
    }

    private void UnblockKeys()
    {
        _keysBlocked = false;
    }

    private void ProcessAnimalQueue()
    {
        // The gate is checked before dequeuing, so entries stay queued until every condition
        // allows a popup.
        if (CantShowInfo())
        {
            return;
        }
        if (_queueInfos.Count <= 0)
        {
            return;
        }

        AnimalInfo animalInfo = _queueInfos.Dequeue();


        // Every animal shows the same penalty from the reputation settings, turned into text for
        // the localization parameter.
        Open(animalInfo.Type, animalInfo.Name, _reputationSettings.AnimalTakenAwayRepPenlty.ToString());
    }

    private bool CantShowInfo()
    {
        if (_showing)
        {
            return true;
        }
        if (_player.UsableMode)
        {
            return true;
        }
        if (_buildMode.BuildModeState != BuildModeState.Off)
        {
            return true;
        }
        if (_input.ActionMap != ActionMap.Player)
        {
            return true;
        }
        return false;
    }

    private void TryAppendToQueue(AnimalInfo animal)
    {
        if (_queueInfos.Contains(animal))
        {
            return;
        }
        _queueInfos.Enqueue(animal);
    }


    private void OnAnimalTakenAway(AnimalTakenAwayEvent takenAwayEvent)
    {
        TryAppendToQueue(takenAwayEvent.Animal);
    }

    /// <summary>
    /// The picture and labels are filled in before the signals fire and the Show trigger plays, so
    /// the popup never appears with stale content.
    /// </summary>
    private void Open(AnimalType animatType, string animalName, string reputationHit)
    {
        RandomizePicture(animatType, animalName, reputationHit);
        _signalBus.Fire(new BlockPlayerEvent(true, this, false));
        _signalBus.Fire(new PauseEvent() { PauseGame = true, caller = this });
        _signalBus.Fire(new ToggleInteractionEvent() { Lock = true });

        _showing = true;
        _animator.SetTrigger(_show);
    }

    /// <summary>
    /// Close fires the same three signals as Open with the opposite values, so the two must change
    /// together. Close does not check _showing and fires them even when no popup is open.
    /// </summary>
    public void Close()
    {
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new PauseEvent() { PauseGame = false, caller = this });
        _signalBus.Fire(new ToggleInteractionEvent() { Lock = false });
        _showing = false;
        _animator.SetTrigger(_hide);
    }

    private void ProcessInput()
    {
        // Input can only close the popup. Opening happens only through the queue poll.
        if (_showing && _input.ExitUIPressed)
        {
            Close();
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so each index falls in 0..Length-1. Each
    /// sprite array must be non-empty, or indexing at 0 throws. Any type other than Dog uses the
    /// cat arrays.
    /// </summary>
    private void RandomizePicture(AnimalType animatType, string animalName, string reputationHit)
    {
        // The animal's name is translated before it is set as a parameter, and the term is set
        // after its parameter is in place.
        _animalParams.SetParameterValue(TranslationKeys.AnimalNameKey, TranslationKeys.Translate(animalName), true);
        _animalLocalize.SetTerm(TranslationKeys.AnimalTakenSummary);

        _reputationParams.SetParameterValue(TranslationKeys.ReputationKey, reputationHit, true);
        _reputationLocalize.SetTerm(TranslationKeys.AnimalTakeSummaryReputation);

        _background.sprite = _backgroundSprites[Random.Range(0, _backgroundSprites.Length)];
        _animalHead.sprite = animatType == AnimalType.Dog ? _dogHeadSprites[Random.Range(0, _dogHeadSprites.Length)] : _catHeadSprites[Random.Range(0, _catHeadSprites.Length)];
        _animalBody.sprite = animatType == AnimalType.Dog ? _dogBodySprites[Random.Range(0, _dogBodySprites.Length)] : _catBodySprites[Random.Range(0, _catBodySprites.Length)];
    }
}
