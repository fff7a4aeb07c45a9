/*
 * Drives the interactive status panel for the animal the player is near. SignalBus events hand it
 * an animal, toggle or hide it, and block input while projecting. Each frame Update runs input
 * handling, need-bar refresh, hold timing and distance checks in that order. These share
 * _panelState, _holdTimer and the current _animalParameters/_animalState pair. A short release
 * toggles between Hidden and Normal, a completed long hold flips to or from Full, and walking
 * beyond _hidingDistance drops the animal. Need changes spawn floating +/- texts that fly toward
 * the general bar, which refreshes once they arrive.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AnimalStatuses : MonoBehaviour
{
    [Inject] private readonly SignalBus    _signalBus;
    [Inject] private readonly InputData    _input;
    [Inject] private readonly PlayerInfo   _player;
    [Inject] private readonly GameDifficulty _gameDifficulty;
    
    [Header("Main")]
    [SerializeField] private DreamSticker _dreamSticker;
    [SerializeField] private TraitPanel[] _traits;
    [SerializeField] private Animator _animator;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private GameObject _contentWrapper;
    
    [Header("General Status")]
    [SerializeField] private GameObject[] _generalStatusesFills;
    [SerializeField] private Image _generalStatus;
    [SerializeField] private TextMeshProUGUI _xpAmount;
    [SerializeField] private float _maxHoldingTime = 2.0f;
    [SerializeField] private float _hidingDistance = 5f;

    [Header("Localization")]
    [SerializeField] private LocalizationParamsManager   _adoptability;
    [SerializeField] private Localize                    _hygieneLocalize;
    
    [Header("Needs")]
    [SerializeField] private Sprite _furSprite;
    [SerializeField] private Sprite _hygieneSprite;
    [SerializeField] private Image _hygieneIcon;

    [SerializeField] private Image _hungerStatus;
    [SerializeField] private Image _thirstStatus;
    [SerializeField] private Image _bladderStatus;
    [SerializeField] private Image _happinessStatus;
    [SerializeField] private Image _hygieneStatus;
    [SerializeField] private Image _healthStatus;

    [SerializeField] private TextMeshProUGUI _hungerFloatingText;
    [SerializeField] private TextMeshProUGUI _thirstFloatingText;
    [SerializeField] private TextMeshProUGUI _bladderFloatingText;
    [SerializeField] private TextMeshProUGUI _happinessFloatingText;
    [SerializeField] private TextMeshProUGUI _hygieneFloatingText;
    [SerializeField] private TextMeshProUGUI _healthFloatingText;
    
    [Header("Floating Texts")]
    [SerializeField] private float _floatingTextTime = 1f;
    [SerializeField] private Color _positiveFloatingText = Color.green;
    [SerializeField] private Color _negativeFloatingText = Color.red;
    [SerializeField] private Vector2 _destinationOffset = new Vector2(-40, 40);
    [SerializeField] private AnimationCurve  _floatingTextEasing =
        new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    
    [SerializeField] private Image _tickProgress;
    
    /// <summary>
    /// Tracks which pose the animator was last sent to. Transitions call ShowStatuses before
    /// assigning this field, because ShowStatuses decides the tooltip from the previous value.
    /// </summary>
    private PanelState _panelState;

    private AnimalInternalState _animalState;
    private AnimalParameters _animalParameters;

    /// <summary>
    /// Seconds the status key has been held. It is set to the sentinel 90 once a long hold has
    /// toggled the panel, so the release that follows is not handled as another press.
    /// </summary>
    private float _holdTimer;
    
    private enum PanelState
    {
        Hidden,
        Normal,
        Full,
        /// <summary>
        /// Set after walking away from the animal or when the UI is toggled on. Input and tooltip
        /// checks treat it as not Hidden, while UpdateStatuses leaves it alone.
        /// </summary>
        TipHidden
    }

    /// <summary>
    /// True between StartProjectingEvent and EndProjectingEvent; while set, InputListener and
    /// HoldTimeCounter do nothing.
    /// </summary>
    private bool _keysBlocked;

    /// <summary>
    /// Number of trait slots. Start and SetTraits index _traits up to this count, so the serialized
    /// array must hold at least nine panels.
    /// </summary>
    private const int TraitAmount = 9;

    /// <summary>
    /// Each subscription here has a matching unsubscribe in OnDisable, so a disabled panel stops
    /// reacting to signals.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleAnimalStatusesUIEvent>(ToggleUI);
        _signalBus.Subscribe<PassAnimalToStatusesControllerEvent>(SetAnimal);
        _signalBus.Subscribe<NotLookingAtAnimalEvent>(NotLookingAtAnimal);
        _signalBus.Subscribe<ShowAnimalStatusesEvent>(ShowAnimalStatusesByEvent);
        _signalBus.Subscribe<HideAnimalStatusesUIEvent>(HideStatuses);
        _signalBus.Subscribe<StartProjectingEvent>(BlockKeys);
        _signalBus.Subscribe<EndProjectingEvent>(UnblockKeys);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleAnimalStatusesUIEvent>(ToggleUI);
        _signalBus.Unsubscribe<PassAnimalToStatusesControllerEvent>(SetAnimal);
        _signalBus.Unsubscribe<NotLookingAtAnimalEvent>(NotLookingAtAnimal);
        _signalBus.Unsubscribe<ShowAnimalStatusesEvent>(ShowAnimalStatusesByEvent);
        _signalBus.Unsubscribe<HideAnimalStatusesUIEvent>(HideStatuses);
        _signalBus.Unsubscribe<StartProjectingEvent>(BlockKeys);
        _signalBus.Unsubscribe<EndProjectingEvent>(UnblockKeys);
    }

    /// <summary>
    /// Starts with every trait slot transparent and every level fill off. HideStatuses skips the
    /// tooltip here because no animal is set yet, but still sends the Hide trigger.
    /// </summary>
    private void Start() {
        for (var i = 0; i < TraitAmount; i++) {
            _traits[i].GetComponent<CanvasGroup>().alpha = 0;
        }
        
        for (int i = 0; i < _generalStatusesFills.Length; i++) {
            _generalStatusesFills[i].SetActive(false);
        }
        
        HideStatuses();
    }

    /// <summary>
    /// Order matters: InputListener reads _holdTimer before HoldTimeCounter resets it to 0 on
    /// release. A release after a completed long hold therefore still sees 90 and is ignored.
    /// </summary>
    private void Update() {
        InputListener();
        UpdateStatuses();
        HoldTimeCounter();
        DistanceHiding();
    }
    
    private void InputListener()
    {
        // With no animal the panel is hidden once, then every later frame returns here early.
        if (_animalParameters == null) {
            if (_panelState == PanelState.Hidden) return;
            HideStatuses();
            return;
        }
        
        if (_keysBlocked) {
            return;
        }
        
        // Short press
        if (_input.AnimalStatusesReleased && _holdTimer < _maxHoldingTime && _holdTimer != 90f) {
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.ShowAnimalStatuses});
            // Hiding
            if (_panelState != PanelState.Hidden) {
                ResetAllTriggers();
                ShowStatuses(false);
                _animator.SetTrigger("Hide");
                _panelState = PanelState.Hidden;
                return;
            }

            // Showing
            if (_panelState == PanelState.Hidden) {
                ResetAllTriggers();
                ShowStatuses(true);
                _animator.SetTrigger("Show Normal");
                _panelState = PanelState.Normal;
                return;
            }
        }
        
        // Long press
        if (_input.AnimalStatusesReleased && _holdTimer >= _maxHoldingTime && _holdTimer != 90f) {
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.ShowAnimalStatuses});
            // To full
            if (_panelState == PanelState.Hidden) {
                ResetAllTriggers();
                ShowStatuses(true);
                _animator.SetTrigger("Show Fully");
                _panelState = PanelState.Full;
                return;
            }
                
            // Full to Normal
            if (_panelState == PanelState.Full) {
                ResetAllTriggers();
                ShowStatuses(true);
                _animator.SetTrigger("Hide Full To Normal");
                _panelState = PanelState.Normal;
                return;
            }

            // Normal to Full
            if (_panelState == PanelState.Normal) {
                ResetAllTriggers();
                ShowStatuses(true);
                _animator.SetTrigger("Show Full");
                _panelState = PanelState.Full;
                return;
            }
        }
    }

    /// <summary>
    /// ShowStatuses runs before _panelState changes so the tooltip logic still sees the previous,
    /// visible state.
    /// </summary>
    private void HideStatuses()
    {
        ResetAllTriggers();
        ShowStatuses(false);
        _animator.SetTrigger("Hide");
        _panelState = PanelState.Hidden;
    }
    
    /// <summary>
    /// Jumps the animator straight to the tip states instead of using triggers. Showing sets
    /// TipHidden first, so ShowStatuses(true) leaves the tooltip untouched, and UpdateStatuses
    /// fills the bars immediately.
    /// </summary>
    private void ToggleUI(ToggleAnimalStatusesUIEvent toggleEvent) {
        if (toggleEvent.Active) {
            _animator.Play(0);
            _panelState = PanelState.TipHidden;
            _animator.Play("Animal Statuses Tip Show");
            ShowStatuses(true);
            UpdateStatuses();
        } else {
            _panelState = PanelState.Hidden;
            _animator.Play("Animal Statuses Tip Hidden");
        }
    }
    
    /// <summary>
    /// While the key is held, time accumulates until _maxHoldingTime. On the next held frame the
    /// panel flips at once (Hidden or Normal to Full, Full to Normal), and the timer becomes 90 so
    /// this happens once per hold. Releasing resets the timer to 0.
    /// </summary>
    private void HoldTimeCounter()
    {
        if (_animalParameters == null) {
            return;
        }
        
        if (_keysBlocked) {
            return;
        }
        
        // Holding
        if (_input.AnimalStatusesIsHeld) {
            // Counting time
            if (_holdTimer < _maxHoldingTime) {
                _holdTimer += Time.deltaTime;
            }
            // Finished holding, toggling UI to FULL
            else if (_holdTimer != 90.0f) {
                _holdTimer = 90.0f;
                ResetAllTriggers();
                // Hidden -> Full
                if (_panelState == PanelState.Hidden) {
                    ShowStatuses(true);
                    _animator.SetTrigger("Show Full");
                    _panelState = PanelState.Full;
                }
                // Normal -> Full
                else if (_panelState == PanelState.Normal) {
                    ShowStatuses(true);
                    _animator.SetTrigger("Show Full");
                    _panelState = PanelState.Full;
                }
                // Full -> Normal
                else if (_panelState == PanelState.Full) {
                    ShowStatuses(true);
                    _animator.SetTrigger("Hide Full To Normal");
                    _panelState = PanelState.Normal;
                }
            }
        } 
        else {
            _holdTimer = 0.0f;
        }
    }
    
    /// <summary>
    /// At _hidingDistance or farther from the player, the panel drops the animal and its traits
    /// handler. _animalState and its OnGeneralStateChanged handler stay attached, so the next
    /// SetAnimal can detach them.
    /// </summary>
    private void DistanceHiding() {
        if (_animalParameters == null) return;
        if (Vector3.Distance(_player.transform.position, _animalParameters.transform.position) >= _hidingDistance)
        {
            ShowStatuses(false);
            ResetAllTriggers();
            _animalParameters.OnTraitsChanged -= SetTraits;
            _animalParameters = null;
            _animator.SetTrigger("Hide tip");
            _panelState = PanelState.TipHidden;
        }
    }
    
    private void BlockKeys() {
        _keysBlocked = true;
    }
    
    private void UnblockKeys() {
        _keysBlocked = false;
    }

    private string _toolTipText = "";
    
    /// <summary>
    /// Rebinds the panel to a new animal. Handlers on the previous state and parameters are removed
    /// first, so an animal that is passed again is not subscribed twice.
    /// </summary>
    private void SetAnimal(PassAnimalToStatusesControllerEvent myEvent)
    {
        if (_animalState) {
            _animalState.OnGeneralStateChanged -= OnGeneralStateChanged;
        }

        if (_animalParameters) {
            _animalParameters.OnTraitsChanged -= SetTraits;
        }
        else {
            // No current animal (the first one, or one dropped by DistanceHiding): start from the
            // tip pose in the Hidden state.
            ResetAllTriggers();
            _animator.SetTrigger("Show tip");
            _panelState = PanelState.Hidden;
        }
        
        _animalState = myEvent.AnimalInfo.InternalState;
        
        _animalState.OnGeneralStateChanged += OnGeneralStateChanged;
        
        // Fills the general bar right away instead of waiting for the animal's first state change.
        UpdateGeneralStatusElements();

        _name.text = myEvent.AnimalInfo.Name;

        _animalParameters = myEvent.AnimalInfo.Parameters;

        SetTraits(_animalParameters.GetTraits());
        _animalParameters.OnTraitsChanged += SetTraits;

        // Stored so ShowStatuses(false) can restore this prompt later. It is sent now only while
        // the panel is Hidden and the event asks for it.
        _toolTipText = TranslationKeys.QToShowInfo;
        if (_panelState == PanelState.Hidden && myEvent.ShowAdditionalTooltip) {
            _signalBus.Fire(new SetTooltipEvent(TooltipType.AnimalStatus, _toolTipText, new[] {
                new TranslationParameter("ANIMAL", myEvent.AnimalInfo.Name)
            }));
        }

        // Cats get the fur label and icon for the hygiene need; every other type gets hygiene.
        if (myEvent.AnimalInfo.Type == AnimalType.Cat) {
            _hygieneLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + _furName);
            _hygieneIcon.sprite = _furSprite;
        }
        else {
            _hygieneLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + _hygieneName);
            _hygieneIcon.sprite = _hygieneSprite;
        }
        
        _dreamSticker.SetDreamStickerInfo(myEvent.AnimalInfo);
    }

    
    private readonly string _hygieneName = "Hygiene";
    private readonly string _furName = "Fur";

    /// <summary>
    /// Makes every slot transparent, then reveals one slot per trait in order. Hidden traits show a
    /// placeholder, and traits past the ninth are logged and dropped. An empty array leaves all
    /// slots invisible.
    /// </summary>
    private void SetTraits(Trait[] traits)
    {
        for (var i = 0; i < TraitAmount; i++) {
            _traits[i].GetComponent<CanvasGroup>().alpha = 0;
        }
            
        for (var j = 0; j < traits.Length; j++) {
            if (j >= TraitAmount) {
                Debug.LogError("To many traits to display for " + name);
                break;
            }

            _traits[j].GetComponent<CanvasGroup>().alpha = 1;
            if (traits[j].Hidden) {
                _traits[j].SetHidden();
            } else {
                _traits[j].Set(traits[j].Perk.Icon, traits[j].Perk.Name, traits[j].Perk.Type == PerkType.Trait);
            }
        }
    }
    
    private void NotLookingAtAnimal()
    {
        // Clearing the stored prompt means a later hide re-sends an empty tooltip instead of the
        // old prompt.
        _toolTipText = "";
        _signalBus.Fire(new SetTooltipEvent() { Text = "", Type = TooltipType.AnimalStatus});
    }
    
    private void ShowAnimalStatusesByEvent()
    {
        ShowStatuses(true);
    }

    /// <summary>
    /// Changes no visuals and only manages the AnimalStatus tooltip, based on the not-yet-updated
    /// _panelState. Opening from Hidden clears the tooltip; closing from any other state re-sends
    /// _toolTipText with the animal's name.
    /// </summary>
    private void ShowStatuses(bool show)
    {
        if (_animalParameters == null) {
            return;
        }

        if (show && _panelState == PanelState.Hidden && _animalState != null) {
            _signalBus.Fire(new SetTooltipEvent() { Text = "", Type = TooltipType.AnimalStatus });
        }
        else if (!show && _panelState != PanelState.Hidden) {
            var translationParameters = new[] {
                new TranslationParameter("ANIMAL", _animalParameters.AnimalInfo.Name)
            };

            _signalBus.Fire(new SetTooltipEvent() {
                Text                   = _toolTipText,
                Type                   = TooltipType.AnimalStatus,
                TranslationParameters = translationParameters
            });
        }
    }
        
    private void UpdateStatuses()
    {
        if (_animalParameters == null) {
            return;
        }

        // If the state reference is gone while the panel is open, hide it. Hidden and TipHidden
        // are left as they are.
        if (!_animalState) {
            if (_panelState != PanelState.Hidden && _panelState != PanelState.TipHidden) {
                ShowStatuses(false);
                _animator.SetTrigger("Hide");
                _panelState = PanelState.Hidden;
            }
            return;
        }
        
        // Each need is divided by 100 before becoming an Image fill, so a hunger of 50f gives a
        // half-filled bar.
        _hungerStatus.fillAmount = _animalState.Hunger / 100;
        _thirstStatus.fillAmount = _animalState.Thirst / 100;
        _bladderStatus.fillAmount = _animalState.Bladder / 100;
        
        _happinessStatus.fillAmount = _animalState.Fun / 100;
        _hygieneStatus.fillAmount = _animalState.Hygiene / 100;
        _healthStatus.fillAmount = _animalState.Health / 100;
        
        // TickProgress is assigned without scaling.
        _tickProgress.fillAmount = _animalState.TickProgress;
    }

    /// <summary>
    /// Shows one floating text per need for the change just applied. It then delays the general bar
    /// refresh by _floatingTextTime, the tween length, so the bar updates as the texts arrive.
    /// </summary>
    private void OnGeneralStateChanged(
        float hungerChange, 
        float thirstChange, 
        float bladderChange, 
        float funChange, 
        float hygieneChange, 
        float healthChange,
        bool blockPositive)
    {
        // Vector3.left times a random value between _destinationOffset.x and .y. With the default
        // (-40, 40), each text lands anywhere from 40 left to 40 right of the general bar.
        ShowFloatingText(
            _hungerFloatingText, 
            _hungerStatus.transform, 
            hungerChange, 
            blockPositive,
            Vector3.left * Random.Range(_destinationOffset.x, _destinationOffset.y));
        
        ShowFloatingText(
            _thirstFloatingText, 
            _thirstStatus.transform, 
            thirstChange, 
            blockPositive,
            Vector3.left * Random.Range(_destinationOffset.x, _destinationOffset.y));
        
        ShowFloatingText(
            _bladderFloatingText, 
            _bladderStatus.transform,
            bladderChange, 
            blockPositive,
            Vector3.left * Random.Range(_destinationOffset.x, _destinationOffset.y));
        
        // Vector2.left converts to a Vector3 with z of 0, giving the same horizontal offset as the
        // other calls.
        ShowFloatingText(
            _happinessFloatingText, 
            _happinessStatus.transform, 
            funChange, 
            blockPositive,
            Vector2.left * Random.Range(_destinationOffset.x, _destinationOffset.y));
        
        ShowFloatingText(
            _hygieneFloatingText, 
            _hygieneStatus.transform, 
            hygieneChange, 
            blockPositive,
            Vector3.left * Random.Range(_destinationOffset.x, _destinationOffset.y));
        
        ShowFloatingText(
            _healthFloatingText, 
            _healthStatus.transform, 
            healthChange, 
            blockPositive,
            Vector3.left * Random.Range(_destinationOffset.x, _destinationOffset.y));

        Invoke(nameof(UpdateGeneralStatusElements), _floatingTextTime);
    }
    
    private void ShowFloatingText(
        TextMeshProUGUI text, 
        Transform origin, 
        float value,
        bool blockPositive, 
        Vector3 offset)
    {
        // A zero change with blockPositive shows a red X that stays at its origin. Otherwise the
        // sign picks + or -, and a zero change without blockPositive shows a red minus.
        var block = blockPositive && value == 0;
        text.text = block ? "X" : value > 0 ? "+" : "-";
        text.gameObject.SetActive(true);
        text.transform.position = origin.position;
        // Size grows with the change's magnitude: a change of -5 gives 40 + 2 * 5 = 50.
        text.fontSize = block ? 40 : 40 + 2 * Mathf.Abs(value);

        if (value > 0) {
            text.color = _positiveFloatingText;
        }
        else {
            text.color = _negativeFloatingText;
        }
        
        var destination = block ? origin.position : 
            _generalStatus.transform.position + offset;
        
        // The same text object per need is repositioned for every change and hidden when its tween
        // completes.
        text.transform.DOMove(destination, _floatingTextTime).SetEase(_floatingTextEasing).OnComplete(() =>
        {
            text.gameObject.SetActive(false);
        });
    }
    
    /// <summary>
    /// Requires _animalState to be set with at least one level, and _generalStatusesFills must have
    /// an entry for every level.
    /// </summary>
    private void UpdateGeneralStatusElements()
    {
        _generalStatus.fillAmount = _animalState.GeneralStatusPercent;
            
        for (int i = 0; i < _animalState.GeneralStatusLevels.Count; i++) {
            _generalStatusesFills[i].SetActive(_animalState.GeneralStatusLevels[i].Active);
        }

        // The percent is truncated, so 0.737 shows as 73.
        _adoptability.SetParameterValue(TranslationKeys.AmountKey, ((int)(_animalState.GeneralStatusPercent * 100)).ToString());

        // Points show with two decimals when NeedChangeMultiplier is below 1 (12.345 as 12.35),
        // otherwise as a whole number (12). The last level's threshold is the total after the
        // slash.
        if (_gameDifficulty.NeedChangeMultiplier < 1.0f) {
            _xpAmount.text = string.Format("{0:0.00} / {1}", _animalState.GeneralStatusPoints, 
                             _animalState.GeneralStatusLevels[_animalState.GeneralStatusLevels.Count - 1].ActivateThreshold);
        } else {
            _xpAmount.text = string.Format("{0:0} / {1}", _animalState.GeneralStatusPoints, 
                     _animalState.GeneralStatusLevels[_animalState.GeneralStatusLevels.Count - 1].ActivateThreshold);
        }
    }
    
    /// <summary>
    /// Called before each SetTrigger so triggers set earlier and not yet consumed cannot fire an
    /// extra transition.
    /// </summary>
    private void ResetAllTriggers()
    {
        foreach (var param in _animator.parameters) {
            _animator.ResetTrigger(param.name);
        }
    }
}
