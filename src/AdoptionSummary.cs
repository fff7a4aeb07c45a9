/*
 * Shows an end-of-adoption report for a human and animal pairing, scores how well they matched,
 * and pays out reputation and funds. An AdoptionSummaryEvent from the SignalBus starts Open, which
 * pauses and blocks the player; ShowPanel then copies the pairing into a MatchInfo and plays
 * GeneratePanelsSeq: general status points, one panel per perk or condition, a rating, the
 * reputation counter, the global total and any leaderboard move. Satisfaction builds up in
 * _currSatisfaction as panels appear, and the reputation, bonuses and rating are all derived from
 * it and from the min and max that the MatchInfo allows. The bonus email, funds and reputation
 * change are fired only after the sequence ends. Close skips a running sequence, and a later call
 * tears the pairing down and unpauses the game.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

public class AdoptionSummary : MonoBehaviour
{
    /// <summary>
    /// Inspector-editable match data with the same shape that TestOpen takes.
    /// </summary>
    [SerializeField] private MatchInfo _testSummary;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly InputData _input;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly GameDifficulty _gameDifficulty;
    [Inject] private readonly FundsManager _fundsManager;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly AnimalsFiles _animalFiles;
    [Inject] private readonly HumanPortraitsDatabase _humanPortraitsDatabase;
    [Inject] private readonly ReputationManager _reputationManager;
    [Inject] private readonly LeaderboardManager _leaderboardManager;
    [Inject] private readonly LeaderboardBase _leaderboardBase;
    [Inject] private readonly AudioClipDataBase _audioDatabase;

    [Header("Animal")] 
    [SerializeField] private GameObject _bad;
    [SerializeField] private GameObject _good;
    [SerializeField] private GameObject _awesome;
    /// <summary>
    /// Percent thresholds of normalized satisfaction. Rate uses them with &gt;=, and
    /// TrySendEmailWithBonuses pays a grant only strictly above _minGoodPercent.
    /// </summary>
    [SerializeField] private int _minGoodPercent = 30;
    [SerializeField] private int _minAwesomePercent = 75;

    [SerializeField] private TextMeshProUGUI _animalsName;
    [SerializeField] private Image _animalsIcon;
    [SerializeField] private Animator _animator;

    [Header("Human")] 
    [SerializeField] private TextMeshProUGUI _humansName;
    [SerializeField] private Image _humansIcon;

    [Header("Statistics")] 
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private Transform _animalPanelLayout;
    [SerializeField] private Transform _humanDesiredLayout;
    [SerializeField] private Transform _humanNotDesiredLayout;
    [SerializeField] private Transform _humanConditions;
    [SerializeField] private Transform _animalsDesiredConditionsLayout;
    [SerializeField] private Transform _animalsNotDesiredConditionsLayout;
    [SerializeField] private TraitSummaryPanel _panelPrefab;
    /// <summary>
    /// Real-time seconds between the summary event and the panel opening.
    /// </summary>
    [SerializeField] private float _showDelay = 2;

    [SerializeField] private Image _generalStatusFromSlider;
    [SerializeField] private Image _heartFill;
    /// <summary>
    /// Maps normalized satisfaction (0..1) to the heart image's fill amount.
    /// </summary>
    [SerializeField] private AnimationCurve _heartFillup = new AnimationCurve();

    [SerializeField] private TextMeshProUGUI _generalStatusPoints;
    [SerializeField] private TextMeshProUGUI _currReceivedReputationTxt;
    [SerializeField] private TextMeshProUGUI _currReceivedReputationGhostTxt;
    [SerializeField] private TextMeshProUGUI _difficultMultiplier;
    [SerializeField] private TextMeshProUGUI _globalReputationPoints;
    [SerializeField] private TextMeshProUGUI _rankingPlace;

    [SerializeField] private CanvasGroup _reputationGhostCanvas;
    [SerializeField] private CanvasGroup _globalReputationCanvas;

    [SerializeField] private GameObject _ranking;
    [SerializeField] private GameObject _arrowRankingUp;
    [SerializeField] private GameObject _arrowRankingDown;

    /// <summary>
    /// Most satisfaction points the general status can add. It is also counted in
    /// MaxSatisfactionPoints, so a perfect score needs full general status.
    /// </summary>
    [SerializeField] private int _maxSatisfactionPointsFromGeneralStatus = 5;

    /// <summary>
    /// Running score, updated at once whenever points are added. _animatedSatisfaction only trails
    /// it for display, so the final score never depends on a tween finishing.
    /// </summary>
    private int _currSatisfaction;
    private float _animatedSatisfaction;
    /// <summary>
    /// Pairing being shown. While set, further summary events are ignored, and Close clears it.
    /// </summary>
    private Human _human;
    private bool _shown;
    /// <summary>
    /// True while GeneratePanelsSeq runs. Close reads it to decide between skipping and closing.
    /// </summary>
    private bool _animating;
    /// <summary>
    /// Set when a skip has started, so repeated exit presses during the fast replay do not restart
    /// it.
    /// </summary>
    private bool _skipping;

    /// <summary>
    /// Pitch range that looping counter sounds ramp across, from low to high, in PlaySound.
    /// </summary>
    private const float MinPitch = 0.9f;
    private const float MaxPitch = 1.3f;

    /// <summary>
    /// Each human perk and animal condition adds 0.05 to the difficulty multiplier. Four traits
    /// give 0.2.
    /// </summary>
    private const float _bonusPointsPerPerks = 0.05f;
    /// <summary>
    /// Bonus added to the multiplier when the general status is at its full level. Lower statuses
    /// scale it down linearly.
    /// </summary>
    private const float _maxDifficultyPointsForGeneralStatus = 0.25f;
    /// <summary>
    /// Animator trigger names for opening and closing the panel.
    /// </summary>
    private const string _show = "Show";
    private const string _hide = "Hide";

    [System.Serializable]
    private class PersonSet
    {
        public Sprite[] Person1;
        public Sprite[] Person2;
        public int CutOffPoint;
        public int Weight = 100;
    }

    /// <summary>
    /// Copies of the human's and animal's trait lists taken at one moment, so later changes to the
    /// Human do not alter a running summary.
    /// </summary>
    [System.Serializable]
    private class MatchInfo
    {
        public AnimalInfo AnimalInfo;
        public int StartGeneralStatus;
        public int EndGeneralStatus;
        public List<AnimalPerk> PositivePerks = new List<AnimalPerk>();
        public List<AnimalPerk> NegativePerks = new List<AnimalPerk>();
        public List<HumanCondition> HumanCondition = new List<HumanCondition>();
        public List<AnimalPerk> AnimalPerks = new List<AnimalPerk>();
        public List<HumanCondition> DesiredCondition = new List<HumanCondition>();
        public List<HumanCondition> NotDesiredCondition = new List<HumanCondition>();

        public MatchInfo(Human human)
        {
            // With a null human or animal every list stays empty, AnimalInfo is null and both
            // statuses are 0.
            if (human == null) return;
            if (human.Animal == null) return;

            AnimalInfo = human.Animal;
            PositivePerks = new List<AnimalPerk>(human.PositivePerks);
            NegativePerks = new List<AnimalPerk>(human.NegativePerks);
            HumanCondition = new List<HumanCondition>(human.Condition);

            // The float status points are truncated to int.
            StartGeneralStatus = (int) human.Animal.InternalState.StartGeneralStatusPoints;
            EndGeneralStatus = (int)human.Animal.InternalState.GeneralStatusPoints;
            
            AnimalPerks = new List<AnimalPerk>(human.Animal.Parameters.GetAllPerks());
            DesiredCondition = new List<HumanCondition>(human.Animal.Parameters.DesiredConditions);
            NotDesiredCondition = new List<HumanCondition>(human.Animal.Parameters.NotDesiredConditions);
        }
    }

    void Start()
    {
    }

    private void OnEnable()
    {
        // The subscription is paired with OnDisable, so summary events arriving while this object
        // is disabled are not handled.
        _signalBus.Subscribe<AdoptionSummaryEvent>(SumUp);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AdoptionSummaryEvent>(SumUp);
    }
    
    private void Update()
    {
        // The exit-UI input drives Close every frame, both to skip the animation and to close the
        // panel.
        ProcessInput();
    }

    private void SumUp(AdoptionSummaryEvent myEvent)
    {
        // Only one pairing is handled at a time. An event that arrives while one is shown is
        // dropped, not queued.
        if (myEvent.Human == null) return;
        if (_human != null) return;
        
        _human = myEvent.Human;
        StartCoroutine(Open(myEvent.Human, _showDelay));
    }

    public void Close()
    {
        // Does nothing before OnOpen has run, including during the initial _showDelay wait.
        if (!_shown) return;
        if (_animating && _human != null)
        {
            // First press while animating: stop every running coroutine and replay ShowPanel with
            // zero timing. CleanupPanel resets the score, so points are not counted twice, and the
            // stopped run never reached its reward step, so rewards are granted once.
            if (_skipping == false)
            {
                _skipping = true;
                StopAllCoroutines();
                StartCoroutine(ShowPanel(_human, 0));
            }
            // Returning here means a press during the fast replay is swallowed. Closing takes a
            // press after _animating turns false.
            return;
        }

        // Reaching this point means the sequence has finished, so rewards have already been
        // applied before the pairing is destroyed.
        _skipping = false;
        
        if (_human != null)
            _signalBus.Fire(new DestroyAnimalEvent() {AnimalInfo = _human.Animal});
        
        _signalBus.Fire(new DestroyHumanEvent() {Human = _human});
        _signalBus.Fire(new UpdateListsOfAdoptedAnimalsEvent());
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new PauseEvent() { PauseGame = false, caller = this});
        _signalBus.Fire(new ChangeCursorUIEvent() { Cursor = CursorUIType.Click});

        _shown = false;
        _animator.SetTrigger(_hide);

        // Clearing the pairing last lets SumUp accept the next adoption.
        _human = null;
    }

    private IEnumerator Open(Human human, float delay)
    {
        // Real-time wait, so the delay is the same whatever Time.timeScale is.
        yield return new WaitForSecondsRealtime(delay);
        OnOpen();
        yield return StartCoroutine(ShowPanel(human));
    }

    /// <summary>
    /// Order matters: CleanupPanel zeroes the score before the sequence adds points, and the email
    /// and reputation steps read the final _currSatisfaction only after the sequence completes.
    /// time is the base step that every wait and tween in the sequence is scaled from. 0 gives the
    /// instant replay used by skipping.
    /// </summary>
    private IEnumerator ShowPanel(Human human, float time = 0.7f)
    {
        MatchInfo matchInfo = new MatchInfo(human);
        
        CleanupPanel();
        SetupInformations(human);
        yield return StartCoroutine(GeneratePanelsSeq(matchInfo, time));
        TrySendEmailWithBonuses(human);
        AddReputation(matchInfo);
    }

    /// <summary>
    /// Variant of Open driven by a ready-made MatchInfo. It fills no names or icons and sends no
    /// email, and it only applies the reputation change.
    /// </summary>
    private IEnumerator TestOpen(MatchInfo matchInfo, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        CleanupPanel();
        
        OnOpen();
        yield return StartCoroutine(GeneratePanelsSeq(matchInfo, time: 0.7f));
        AddReputation(matchInfo);
    }

    private void OnOpen()
    {
        // Blocks and pauses with this component as caller. Close later fires the matching unblock
        // and unpause events.
        _signalBus.Fire(new BlockPlayerEvent(true, this, false));
        _signalBus.Fire(new PauseEvent() { PauseGame = true, caller = this});
        _shown = true;
        _animator.SetTrigger(_show);
    }

    private void ProcessInput()
    {
        if (_input.ExitUIPressed)
        {
            Close();
        }
    }
    
    private float GeneralStatusNormalized(MatchInfo matchInfo)
    {
        // Both statuses are passed, but the result comes from the end status alone, divided by
        // Constants.StatusLevel5.
        return GeneralStatusNormalized(matchInfo.StartGeneralStatus, matchInfo.EndGeneralStatus);
    }

    private float GeneralStatusNormalized(int from,int to)
    {
        return to / Constants.StatusLevel5;
    }

    /// <summary>
    /// Timeline in units of time: wait 1, general points 2, trait panels, rating, reputation
    /// counter, wait 2, global total 6, wait 1, ranking. Rate runs after all trait panels, so it
    /// sees the complete satisfaction score.
    /// </summary>
    private IEnumerator GeneratePanelsSeq(MatchInfo matchInfo, float time = 0.7f)
    {
        _animating = true;
        
        yield return new WaitForSecondsRealtime(time);

        yield return StartCoroutine(HandleGeneralPoints(matchInfo, time * 2));
        
        yield return StartCoroutine(GenerateTraitsPanel(matchInfo, time));

        Rate(matchInfo);
        
        yield return StartCoroutine(ShowReputationPoints(matchInfo, time));

        yield return new WaitForSecondsRealtime(time * 2);
        
        yield return StartCoroutine(UpdateGlobalReputationPoints(matchInfo, time * 6));
        
        yield return new WaitForSecondsRealtime(time);

        yield return StartCoroutine(CheckForRanking(matchInfo, time));

        _animating = false;
    }

    private void AddReputation(MatchInfo matchInfo)
    {
        // Same base plus bonus formula that ShowReputationPoints displays, so the awarded amount
        // matches the counter shown.
        int reputationPoints = ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo));
        reputationPoints += TotalBonusPoints(matchInfo);

        // Every animal type other than a horse counts toward the main shelter.
        ShelterName shelterName = matchInfo.AnimalInfo.Type == AnimalType.Horse ? ShelterName.Horses : ShelterName.Main;
        var changeReputationEvent = new ChangeReputationEvent() {ReputationChange = reputationPoints, ShelterName = shelterName};
        _signalBus.Fire(changeReputationEvent);
    }

    private void TrySendEmailWithBonuses(Human human)
    {
        MatchInfo matchInfo = new MatchInfo(human);
        // Recomputed from the Human rather than reusing ShowPanel's MatchInfo. Both copy the same
        // data, so min and max agree.
        float matchPercentage = NormalizedSatisfaction(_currSatisfaction, matchInfo);
        
        // A match of 95% or more also counts as a happy-customer action, independently of the
        // grant below.
        if (matchPercentage >= 0.95f)
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.HappyCustomer});
        
        if (matchPercentage * 100 > _minGoodPercent)
        {            
            // Grant = random base × match fraction × difficulty grant multiplier × match
            // multiplier, then rounded. For example, base 100, match 0.8, multiplier 1 and match
            // multiplier 1.35 give 108.
            float funds = Random.Range(_gameplaySetting.FundsMin, _gameplaySetting.FundsMax);
            funds *= matchPercentage;
            funds *= _gameDifficulty.BonusGrantsMultiplier;
            funds *= TotalMatchDifficultyPoints(matchInfo);
            funds = Mathf.RoundToInt(funds);
            List<TranslationParameter> parameters = new List<TranslationParameter> ();
            parameters.Add(new TranslationParameter(TranslationKeys.AnimalTypeKey, TranslationKeys.GetAnimalTypeTranslation(human.Animal.Type)));
            parameters.Add(new TranslationParameter(TranslationKeys.AnimalNameKey, human.Animal.Name));
            TranslationParameter amount = new TranslationParameter(TranslationKeys.AmountKey, (int)funds);
            parameters.Add(amount);
            TranslationParameter name = new TranslationParameter(TranslationKeys.NameKey, TranslationKeys.GetHumanFullNameTranslation(human));
            parameters.Add(name);
            // The same parameter array feeds the email's subject and body, so both can reference
            // the animal type, name, amount and full name.
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.ThanksForAnimalEmail)
            {
                NameKey = TranslationKeys.GetHumanNameKey(human),
                SurnameKey = TranslationKeys.GetHumanSurnameKey(human),
                ContentParameters = parameters.ToArray(),
                TopicParameters = parameters.ToArray()
            });
            // Funds are credited here directly, in addition to the email that announces them.
            _fundsManager.ChangeFunds((int)funds, received: true);
        }
    }

    private IEnumerator GenerateTraitsPanel(MatchInfo matchInfo, float delay)
    {
        // Working copies track which animal perks and human conditions have not yet appeared in a
        // matched pair. Whatever remains is shown at the end as unmatched.
        List<AnimalPerk> animalPerksToLateSpawn = new List<AnimalPerk>(matchInfo.AnimalPerks);
        List<HumanCondition> humanConditionsToLateSpawn = new List<HumanCondition>(matchInfo.HumanCondition);
        
        //animal conditions
        foreach (HumanCondition condition in matchInfo.DesiredCondition)
        {
            TraitMatchState traitMatchState = TraitMatchState.Neutral;
            TraitSummaryPanel conditionPanel = CreatePanel(_animalsDesiredConditionsLayout);
            int points = _animalSetting.AdoptionNotMatchedPositivePerk;

            // The match is tested against the full human list, not the working copy, so a desired
            // condition listed twice scores as matched both times, even though Remove drops only
            // one entry.
            if (matchInfo.HumanCondition.Contains(condition))
            {
                points = _animalSetting.AdoptionMatchedPositivePerk;
                traitMatchState = TraitMatchState.VeryCorrect;

                TraitSummaryPanel humanConditionPanel = CreatePanel(_humanConditions);
                humanConditionPanel.InitializeCondition(condition, traitMatchState);
                humanConditionPanel.PlaySound();
                
                // A matched condition already gets its panel here, so it is removed to avoid a
                // second neutral panel later.
                humanConditionsToLateSpawn.Remove(condition);
            }

            conditionPanel.InitializeCondition(condition, traitMatchState);
            conditionPanel.PlaySound();
            // Points are added to the score at once, while the slider animates over half a step,
            // in step with the panel pop-in.
            AddPointsToSatisfactionSlider(matchInfo, points, delay/2);
            yield return StartCoroutine(AnimatePanel(conditionPanel, delay));
        }

        foreach (HumanCondition condition in matchInfo.NotDesiredCondition)
        {
            TraitSummaryPanel conditionPanel = CreatePanel(_animalsNotDesiredConditionsLayout);
            int points = _animalSetting.AdoptionNotMatchedNegativePerk;
            TraitMatchState traitMatchState = TraitMatchState.Neutral;
            
            if (matchInfo.HumanCondition.Contains(condition))
            {
                points = _animalSetting.AdoptionMatchedNegativePerk;
                // A condition the animal does not want but the human has is marked Incorrect and
                // scores the matched-negative value.
                traitMatchState = TraitMatchState.Incorrect;

                TraitSummaryPanel humanConditionPanel = CreatePanel(_humanConditions);
                humanConditionPanel.InitializeCondition(condition, traitMatchState);
                humanConditionPanel.PlaySound();

                humanConditionsToLateSpawn.Remove(condition);
            }
            
            conditionPanel.InitializeCondition(condition, traitMatchState);
            conditionPanel.PlaySound();
            AddPointsToSatisfactionSlider(matchInfo, points,delay / 2);
            yield return StartCoroutine(AnimatePanel(conditionPanel, delay));
        }

        // Human conditions the animal has no opinion on are shown as neutral and add no points.
        foreach (HumanCondition condition in humanConditionsToLateSpawn)
        {
            TraitSummaryPanel conditionPanel = CreatePanel(_humanConditions);
            conditionPanel.InitializeCondition(condition, TraitMatchState.Neutral);
            conditionPanel.PlaySound();
            yield return StartCoroutine(AnimatePanel(conditionPanel, delay));
        }

        //perks
        foreach (AnimalPerk p in matchInfo.PositivePerks)
        {
            // Checks the working copy, not the animal's full list, so a perk the human lists twice
            // matches the animal only once. The second copy scores as unmatched.
            bool containsAnimalPerk = animalPerksToLateSpawn.Contains(p);
            int points = _animalSetting.AdoptionNotMatchedPositivePerk;

            TraitSummaryPanel traitSummaryPanel = CreatePanel(_humanDesiredLayout);
            traitSummaryPanel.Initialize(p.Name, containsAnimalPerk, true);
            traitSummaryPanel.PlaySound();
            if (containsAnimalPerk)
            {
                TraitSummaryPanel animalPanel = CreatePanel(_animalPanelLayout);
                animalPanel.Initialize(p.Name, containsAnimalPerk, true);
                animalPanel.PlaySound();
                animalPerksToLateSpawn.Remove(p);
                // The animal-side panel is started without waiting, so it pops in alongside the
                // human-side panel rather than after it.
                StartCoroutine(AnimatePanel(animalPanel, delay));
                points = _animalSetting.AdoptionMatchedPositivePerk;
            }
            
            AddPointsToSatisfactionSlider(matchInfo, points, delay / 2);
            yield return StartCoroutine(AnimatePanel(traitSummaryPanel, delay));
        }

        foreach (AnimalPerk p in matchInfo.NegativePerks)
        {
            bool containsAnimalPerk = animalPerksToLateSpawn.Contains(p);
            int points = _animalSetting.AdoptionNotMatchedNegativePerk;

            TraitSummaryPanel traitSummaryPanel = CreatePanel(_humanNotDesiredLayout);
            traitSummaryPanel.Initialize(p.Name, containsAnimalPerk, positiveTrait: false);
            traitSummaryPanel.PlaySound();
            if (containsAnimalPerk)
            {
                TraitSummaryPanel animalPanel = CreatePanel(_animalPanelLayout);
                animalPanel.Initialize(p.Name, containsAnimalPerk, positiveTrait: false);
                animalPanel.PlaySound();
                animalPerksToLateSpawn.Remove(p);
                StartCoroutine(AnimatePanel(animalPanel, delay));
                points = _animalSetting.AdoptionMatchedNegativePerk;
            }

            AddPointsToSatisfactionSlider(matchInfo, points, delay / 2);
            yield return StartCoroutine(AnimatePanel(traitSummaryPanel, delay));
        }

        //what is left
        foreach (AnimalPerk p in animalPerksToLateSpawn)
        {
            TraitSummaryPanel animalPanel = CreatePanel(_animalPanelLayout);
            animalPanel.InitializeNotMentioned(p.Name);
            animalPanel.PlaySound();

            yield return StartCoroutine(AnimatePanel(animalPanel, delay));
        }
    }

    private IEnumerator ShowReputationPoints(MatchInfo matchInfo, float time)
    {
        // Starts the multiplier text oversized and transparent, so the tweens below shrink it in
        // while fading it up.
        _difficultMultiplier.transform.localScale = Vector3.one * 4;
        _difficultMultiplier.color = new Vector4(1, 1, 1, 0f);
        // Skipped when time is 0, so the instant replay adds no wait here.
        if(time != 0)
            yield return new WaitForSecondsRealtime(time);
        
        // For example, four traits (0.2) and a general status at 60% of full (0.15) display as
        // "x1.35".
        _difficultMultiplier.text = $"x{TotalMatchDifficultyPoints(matchInfo):0.00}";
        
        _difficultMultiplier.transform.DOScale(1f, time).SetEase(Ease.OutBack).SetUpdate(isIndependentUpdate: true);

        _difficultMultiplier.DOColor(new Vector4(1, 1, 1, 1), time).SetUpdate(isIndependentUpdate: true);

        while (DOTween.IsTweening(_difficultMultiplier.transform))
        {
            yield return 0;
        }

        //animatedPoints is separated variable so we can safely update receivedReputationPoints 
        int receivedReputationPoints = ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo));
        int animatedPoints = receivedReputationPoints;
        receivedReputationPoints += TotalBonusPoints(matchInfo);
        
        // Counts up from the base reputation to base plus bonus, so the difficulty bonus is shown
        // as it is added.
        DOTween.To(() => animatedPoints, x => animatedPoints = x, receivedReputationPoints, time).SetUpdate(isIndependentUpdate: true).OnUpdate( () =>
        {
            RefreshCurrReceivedReputationText(animatedPoints);
        });
        
        PlaySound(SoundID.AdoptionSummary_SummaryNumbersLoop1, time);
        
        while (DOTween.IsTweening(animatedPoints))
        {
            yield return 0;
        }
    }

    private IEnumerator UpdateGlobalReputationPoints(MatchInfo matchInfo, float time)
    {
        // Reputation has not been applied yet (AddReputation runs after the sequence), so the
        // manager still holds the totals from before this adoption.
        int receivedReputationPoints = ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo));
        receivedReputationPoints += TotalBonusPoints(matchInfo);

        _globalReputationCanvas.DOFade(1, time / 2).SetUpdate(isIndependentUpdate: true);
        yield return new WaitForSecondsRealtime(time/3);
        
        int animatedReceivedReputationPoints = receivedReputationPoints;
        
        // Global total is the sum of the first two reputation entries, so the manager must hold at
        // least two.
        int startReputationPoints = (int)_reputationManager.Reputations[0].ReputationAmount + (int)_reputationManager.Reputations[1].ReputationAmount;
        int endReputationPoints = startReputationPoints + receivedReputationPoints;

        int animatedGlobalReputationPoints = startReputationPoints;

        animatedReceivedReputationPoints = receivedReputationPoints;
        
        // Two tweens of equal length run together: the received amount counts down to 0 while the
        // global total counts up by the same amount, so the points visibly move across.
        DOTween.To(() => animatedReceivedReputationPoints, x => animatedReceivedReputationPoints = x, 0,
            time).SetUpdate(isIndependentUpdate: true).OnUpdate(() =>
        {
            RefreshCurrReceivedReputationText(animatedReceivedReputationPoints);
        }).OnComplete(() =>
        {
            // Once the transfer ends, the live counter is cleared and the amount stays as faded
            // ghost text.
            _currReceivedReputationTxt.text = "";
            _currReceivedReputationGhostTxt.text = StringFormatter.ToThousands(receivedReputationPoints);
            _reputationGhostCanvas.DOFade(1, time / 4).SetUpdate(isIndependentUpdate: true);
        });

        PlaySound(SoundID.AdoptionSummary_SummaryNumbersLoop2, time);

        DOTween.To(() => animatedGlobalReputationPoints, x => animatedGlobalReputationPoints = x, endReputationPoints,
            time).SetUpdate(isIndependentUpdate: true).OnUpdate(() =>
        {
            _globalReputationPoints.text = StringFormatter.ToThousands(animatedGlobalReputationPoints) ?? "";
        });

        yield return new WaitForSecondsRealtime(time);
    }

    /// <summary>
    /// Compares the leaderboard place before and after adding this adoption's reputation in the
    /// animal's shelter. Places are 0-based indices, and a smaller index is a better place.
    /// </summary>
    private IEnumerator CheckForRanking(MatchInfo matchInfo, float time)
    {
        ShelterName shelterName = matchInfo.AnimalInfo.Type == AnimalType.Horse ? ShelterName.Horses : ShelterName.Main;
        
        int receivedReputationPoints = ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo));
        receivedReputationPoints += TotalBonusPoints(matchInfo);
        int startReputationPoints = (int)_reputationManager.Reputations[0].ReputationAmount + (int)_reputationManager.Reputations[1].ReputationAmount;
        int endReputationPoints = startReputationPoints + receivedReputationPoints;
        
        int startGlobalRanking = _leaderboardManager.CurrentPlaceIndex(startReputationPoints, shelterName);
        int endGlobalRanking = _leaderboardManager.CurrentPlaceIndex(endReputationPoints, shelterName);

        // With no change in place, the ranking stays hidden, at the oversized, transparent state
        // CleanupPanel left it in.
        if (startGlobalRanking == endGlobalRanking) yield break;
        
        // A smaller end index means the player climbed, so the up arrow shows. For example, 7 to 4
        // shows up, and 4 to 7 shows down.
        _arrowRankingUp.SetActive(endGlobalRanking < startGlobalRanking ? true : false);
        _arrowRankingDown.SetActive(endGlobalRanking > startGlobalRanking ? true : false);

        string currLeagueKey = _leaderboardBase.GetCorrectCompetetiveLeague(_leaderboardManager.CurrentLeague(shelterName)).NameKey;
        string currLeagueLoc = TranslationKeys.Translate(currLeagueKey);

        // Dims the reputation ghost text so the new ranking stands out.
        _reputationGhostCanvas.DOFade(.5f, time / 2).SetUpdate(isIndependentUpdate: true);
        // The index is shown 1-based, so index 4 displays as "#5".
        _rankingPlace.text = $"{currLeagueLoc}\n#{endGlobalRanking + 1}";
        _ranking.transform.DOScale(1f, time).SetEase(Ease.OutBack).SetUpdate(isIndependentUpdate: true);
        _rankingPlace.DOColor(new Vector4(1, 1, 1, 1), time).SetUpdate(isIndependentUpdate: true);

        PlaySound(SoundID.AdoptionSummary_GetNewRank);

        yield return new WaitForSecondsRealtime(time);
    }

    /// <summary>
    /// The panel grows over the full delay, but the caller waits only half of it, so consecutive
    /// panels overlap in a cascade.
    /// </summary>
    private IEnumerator AnimatePanel(TraitSummaryPanel panel, float delay)
    {
        panel.transform.localScale = Vector3.zero;
        panel.transform.DOScale(1f, delay).SetEase(Ease.OutBack).SetUpdate(isIndependentUpdate: true);
        yield return new WaitForSecondsRealtime(delay/2);
    }

    private TraitSummaryPanel CreatePanel(Transform layout)
    {
        // Instantiated through the DI container so the panel's own injected fields are filled.
        TraitSummaryPanel panel = _diContainer.InstantiatePrefab(_panelPrefab, layout).GetComponent<TraitSummaryPanel>();
        panel.gameObject.SetActive(true);
        return panel;
    }

    /// <summary>
    /// Converts the end general status into satisfaction points. For example, a normalized status
    /// of 0.6 with a cap of 5 gives 3 points, shown counting up as "+3".
    /// </summary>
    private IEnumerator HandleGeneralPoints(MatchInfo matchInfo, float time = 1)
    {
        int animatedPoints = 0;

        float satisfactionToAddFromGeneralStatus = GeneralStatusNormalized(matchInfo) * _maxSatisfactionPointsFromGeneralStatus;
        AddPointsToSatisfactionSlider(matchInfo, Mathf.RoundToInt(satisfactionToAddFromGeneralStatus), time);
        // The bar fills from the start value set in SetupInformations to the end status, over the
        // same time as the counter.
        _generalStatusFromSlider.DOFillAmount(matchInfo.EndGeneralStatus / Constants.StatusLevel5, time).SetUpdate(isIndependentUpdate: true);

        DOTween.To(() => animatedPoints, x => animatedPoints = x, Mathf.RoundToInt(satisfactionToAddFromGeneralStatus), time).SetUpdate(isIndependentUpdate: true).OnUpdate( () =>
        {
            UpdateGeneralPoints(animatedPoints);
        });

        PlaySound(SoundID.AdoptionSummary_SummaryNumbersLoop2, time);

        yield return new WaitForSecondsRealtime(time);
    }


    /// <summary>
    /// Resets every display element and the score to the state the sequence expects to animate
    /// from. The global total shows the current pre-adoption reputation.
    /// </summary>
    private void CleanupPanel()
    {
        _humansName.text = "";
        _animalsName.text = "";

        _generalStatusFromSlider.fillAmount = 0f;
        _animalsIcon.sprite = null;
        _humansIcon.sprite = null;

        _good.SetActive(false);
        _awesome.SetActive(false);
        _bad.SetActive(false);
        _arrowRankingDown.SetActive(false);
        _arrowRankingUp.SetActive(false);

        _globalReputationPoints.text = StringFormatter.ToThousands(_reputationManager.Reputations[0].ReputationAmount + _reputationManager.Reputations[1].ReputationAmount);
        _generalStatusPoints.text = "";
        _difficultMultiplier.text = "";

        // Zeroing both score values is what lets a skipped sequence replay from scratch without
        // double counting.
        _currSatisfaction = 0;
        _heartFill.fillAmount = 0f;
        
        _animatedSatisfaction = 0;

        _difficultMultiplier.transform.localScale = Vector3.one * 4;
        _difficultMultiplier.color = new Vector4(1, 1, 1, 0f);

        _ranking.transform.localScale = Vector3.one * 4;
        _rankingPlace.color = new Vector4(1, 1, 1, 0f);

        _globalReputationCanvas.alpha = 0f;
        _reputationGhostCanvas.alpha = 0f;
        _currReceivedReputationGhostTxt.text = "";

        _currReceivedReputationTxt.text = "";

        _rankingPlace.text = "";
        
        ClearTraitLayouts();
    }

    private void SetupInformations(Human human)
    {
        _humansName.text = TranslationKeys.GetHumanFullNameTranslation(human);
        _animalsName.text = human.Animal.Name;

        _generalStatusFromSlider.fillAmount = human.Animal.InternalState.StartGeneralStatusPoints / Constants.StatusLevel5;

        _animalsIcon.sprite = _animalFiles.GetAnimalIcon(human.Animal);
        _humansIcon.sprite = _humanPortraitsDatabase.GetPortrait(human);
    }

    private void ClearTraitLayouts()
    {
        ClearTraitLayout(_humanDesiredLayout);
        ClearTraitLayout(_humanNotDesiredLayout);
        ClearTraitLayout(_humanConditions);
        ClearTraitLayout(_animalPanelLayout);
        ClearTraitLayout(_animalsDesiredConditionsLayout);
        ClearTraitLayout(_animalsNotDesiredConditionsLayout);
    }
    
    private void ClearTraitLayout(Transform layout)
    {
        // Iterates backwards because destroying children while walking forward would shift the
        // indices.
        for (int i = layout.transform.childCount - 1; i >= 0; i--)
        {
            GameObject gob = layout.transform.GetChild(i).gameObject;
            // Only children active in the hierarchy are removed, so inactive children of a layout
            // are kept.
            if (gob.activeInHierarchy)
            {
                // Stops the child's scale and fade tweens before destroying it.
                DOTween.Kill(gob);
                Destroy(gob);
            }
        }
    }

    private void AddPointsToSatisfactionSlider(MatchInfo matchInfo, int value, float time)
    {
        // The score is updated at once, and the tween below is only visual, so the result is final
        // even if the tween is later killed.
        _currSatisfaction += value;

        // Min and max are captured once here and reused by every update callback of this tween.
        int min = MinSatisfactionPoints(matchInfo);
        int max = MaxSatisfactionPoints(matchInfo);

        // Restarts any running satisfaction tween, so the slider heads from its current displayed
        // value to the new total rather than queuing.
        if (DOTween.IsTweening("animatedSatisfaction"))
            DOTween.Kill("animatedSatisfaction");

        DOTween.To(() => _animatedSatisfaction, x => _animatedSatisfaction = x, _currSatisfaction, time).SetUpdate(isIndependentUpdate: true).OnUpdate(() =>
            {
                // Negative running scores are shown as 0. ReceivedReputationPoints would clamp
                // them against min anyway.
                float satisfactionToEvaluate = _animatedSatisfaction < 0 ? 0 : _animatedSatisfaction;
                float satisfactionNormalized = NormalizedSatisfaction(satisfactionToEvaluate, matchInfo);

                RefreshCurrReceivedReputationText(ReceivedReputationPoints(satisfactionToEvaluate, min, max));
                _heartFill.fillAmount = _heartFillup.Evaluate(satisfactionNormalized);
            })
            .SetId("animatedSatisfaction");
        
        PlaySound(SoundID.AdoptionSummary_SummaryNumbersLoop1, time);
    }

    private void UpdateGeneralPoints(int points)
    {
        _generalStatusPoints.text = $"+{points}";
    }
    
    private void RefreshCurrReceivedReputationText(int points)
    {
        _currReceivedReputationTxt.text = points.ToString();
    }


    /// <summary>
    /// Maps a score to reputation. The score is shifted by min and clamped to 0..(max-min),
    /// normalized, then read off the ReputationBySatisfaction curve and truncated. For example, min
    /// -10, max 25 and score 15 give 25 / 35 ≈ 0.71. If min equals max, the curve is read at 0.5.
    /// </summary>
    private int ReceivedReputationPoints(float value, int min = 0, int max = 1)
    {
        max -= min;
        value -= min;
        value = Mathf.Clamp(value, 0, max);

        float valueNormalized = 0.5f;

        if (max != 0)
            valueNormalized = value / max;
        
        return (int)_animalSetting.ReputationBySatisfaction.Evaluate(valueNormalized);
    }

    /// <summary>
    /// Each bonus is the base reputation times its difficulty part, rounded separately. With base
    /// 40, 0.2 and 0.15 give 8 + 6 = 14, so 54 in total, matching the displayed x1.35.
    /// </summary>
    private int TotalBonusPoints(MatchInfo matchInfo) => RecalculateBonusTraitPoints(matchInfo) + RecalculateBonusGeneralStatusPoints(matchInfo);

    private int RecalculateBonusTraitPoints(MatchInfo matchInfo) => 
        Mathf.RoundToInt(ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo)) * MatchDifficultyPerks(matchInfo));
    
    private int RecalculateBonusGeneralStatusPoints(MatchInfo matchInfo) => 
        Mathf.RoundToInt(ReceivedReputationPoints(_currSatisfaction, MinSatisfactionPoints(matchInfo), MaxSatisfactionPoints(matchInfo)) * MatchDifficultyGeneralStatus(matchInfo));
    
    /// <summary>
    /// The displayed multiplier: 1 plus the trait and general-status difficulty parts.
    /// </summary>
    private float TotalMatchDifficultyPoints(MatchInfo matchInfo) => MatchDifficultyPerks(matchInfo) + MatchDifficultyGeneralStatus(matchInfo) + 1;
    
    /// <summary>
    /// Counts the human's perks and the animal's conditions (the traits that score points). The
    /// leading 0f makes the sum floating point.
    /// </summary>
    private float MatchDifficultyPerks(MatchInfo matchInfo) => (0f + matchInfo.PositivePerks.Count + matchInfo.DesiredCondition.Count+ matchInfo.NegativePerks.Count + matchInfo.NotDesiredCondition.Count) * _bonusPointsPerPerks;

    private float MatchDifficultyGeneralStatus(MatchInfo matchInfo) => GeneralStatusNormalized(matchInfo) * _maxDifficultyPointsForGeneralStatus;

    /// <summary>
    /// Best possible score: every positive trait matched, every negative one avoided, and the full
    /// general-status bonus. A null MatchInfo falls back to 100.
    /// </summary>
    private int MaxSatisfactionPoints(MatchInfo matchInfo)
    {
        if (matchInfo == null) return 100;

        return _animalSetting.AdoptionMatchedPositivePerk * matchInfo.PositivePerks.Count + 
               _animalSetting.AdoptionMatchedPositivePerk * matchInfo.DesiredCondition.Count + 
               _animalSetting.AdoptionNotMatchedNegativePerk * matchInfo.NegativePerks.Count + 
               _animalSetting.AdoptionNotMatchedNegativePerk * matchInfo.NotDesiredCondition.Count + 
               _maxSatisfactionPointsFromGeneralStatus;
    }

    /// <summary>
    /// Worst possible score: every positive trait missed and every negative one hit. General status
    /// is left out, as it can add 0 at worst. A null MatchInfo falls back to 0.
    /// </summary>
    private int MinSatisfactionPoints(MatchInfo matchInfo)
    {
        if (matchInfo == null) return 0;
        
        return _animalSetting.AdoptionNotMatchedPositivePerk * matchInfo.PositivePerks.Count +
               _animalSetting.AdoptionNotMatchedPositivePerk * matchInfo.DesiredCondition.Count +
               _animalSetting.AdoptionMatchedNegativePerk * matchInfo.NegativePerks.Count +
               _animalSetting.AdoptionMatchedNegativePerk * matchInfo.NotDesiredCondition.Count;
    }

    private float NormalizedSatisfaction(float satisfaction, MatchInfo matchInfo)
    {
        if (matchInfo == null) return 0;

        int max = MaxSatisfactionPoints(matchInfo);
        int min = MinSatisfactionPoints(matchInfo);

        // A score at max is reported as 1 before the range check. A zero range also counts as a
        // perfect match. The result is not clamped here.
        if (satisfaction == max) return 1;
        
        if (max - min == 0) return 1;

        return (float)(satisfaction - min) / (max - min);
    }

    /// <summary>
    /// Exactly one of the bad, good or awesome badges is shown. For example, 80% shows awesome, 50%
    /// shows good and 20% shows bad at the default thresholds. Good and awesome play the same
    /// sound.
    /// </summary>
    private void Rate(MatchInfo matchInfo)
    {
        float matchPercentage = NormalizedSatisfaction(_currSatisfaction, matchInfo) * 100;

        if (matchPercentage >= _minAwesomePercent)
        {
            RateAnimation(_awesome.transform);
            PlaySound(SoundID.AdoptionSummary_GoodMatch);
        }
        else if (matchPercentage >= _minGoodPercent)
        {
            RateAnimation(_good.transform);
            PlaySound(SoundID.AdoptionSummary_GoodMatch);
        }
        else
        {
            RateAnimation(_bad.transform);
            PlaySound(SoundID.AdoptionSummary_BadMatch);
        }
    }
    
    private void RateAnimation(Transform t)
    {
        // Starts from zero scale before activating, so the badge never flashes at full size.
        t.transform.localScale = Vector3.zero;
        t.gameObject.SetActive(true);

        t.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce, 3f).SetUpdate(isIndependentUpdate: true);
        t.transform.DOPunchRotation(Vector3.one * 50, 1f,10,1).SetUpdate(isIndependentUpdate: true);
    }

    /// <summary>
    /// Plays a looping counter sound whose pitch rises across the whole time, then stops it when
    /// the pitch tween completes. Each call replaces whatever clip the shared source was playing.
    /// </summary>
    private void PlaySound(SoundID id, float time)
    {
        if (DOTween.IsTweening(_audioSource.pitch))
            DOTween.Kill(_audioSource.pitch);
        
        _audioSource.clip = _audioDatabase.GetClip(id);
        _audioSource.pitch = MinPitch;
        _audioSource.loop = true;
        _audioSource.DOPitch(MaxPitch, time).SetUpdate(isIndependentUpdate: true).OnComplete(AudioSourceStop);
        _audioSource.Play();
    }
    
    /// <summary>
    /// One-shot version: plays the clip once at the base pitch, with no ramp or loop.
    /// </summary>
    private void PlaySound(SoundID id)
    {
        if (DOTween.IsTweening(_audioSource.pitch))
            DOTween.Kill(_audioSource.pitch);
        
        _audioSource.clip = _audioDatabase.GetClip(id);
        _audioSource.pitch = MinPitch;
        _audioSource.loop = false;
        _audioSource.Play();
    }

    private void AudioSourceStop()
    {
        // Completion callback for the pitch ramp, ending the looped clip.
        _audioSource.Stop();
    }
}
