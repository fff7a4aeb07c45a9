/*
 * Shows one animal offered for adoption as a selectable list row: name, type, story text, a
 * condition bar, icons and the time left to take it. Initialize fills the row and wires its toggle
 * and double-click to the owning list controller. RefreshPanel then re-checks affordability of a
 * time extension, the timer text and the shelter requirements, which together decide whether the
 * row can be chosen. The extend button opens a confirmation, and only the confirmed action adds
 * time and charges funds. A new-row sound plays on Start only if a list was registered before
 * then.
 */
using System;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;


public class AnimalComputerPanel : MonoBehaviour
{
    [SerializeField] private Toggle _toggle;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Localize _type;
    [SerializeField] private Localize _history;
    [SerializeField] private LocalizationParamsManager _historyParams;
    [SerializeField] private Image _condition;
    [SerializeField] private TextMeshProUGUI _time;
    [SerializeField] private Image _iconBackground;
    [SerializeField] private Image _icon;
    [SerializeField] private AnimalToTakeInfo _toAdoptAnimal;
    [SerializeField] private Image _bg;
    [SerializeField] private Color _bgActiveColor;
    [SerializeField] private Color _bgNotActiveColor;
    [SerializeField] private GameObject _notAvailableText;
    [SerializeField] private DoubleClick _doubleClick;
    [SerializeField] private GameObject _noCagesIcon;
    [SerializeField] private GameObject _noWashingModuleIcon;
    [SerializeField] private GameObject _noHealthModuleIcon;
    [SerializeField] private GameObject _animalIsSick;
    [SerializeField] private Localize _animalIsSickI2;
    
    [SerializeField] private TextMeshProUGUI _extendButtonText;
    [SerializeField] private GameObject _extendTimeButton;
    
    /// <summary>
    /// Set by CheckRequirements; when false, TogglePanel greys the row and disables both the toggle
    /// and the double-click.
    /// </summary>
    [SerializeField] private bool _ableToTakeAPet = true;
    
    [Inject] private readonly FundsManager _fundsManager;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AnimalsFiles _animalFiles;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;
    
    [SerializeField] private Button _extendTimeButtonButton;
    [SerializeField] private Image _extendTimeButtonImage;
    [SerializeField] private Localize _extendTimeButtonI2;
    [SerializeField] private Color _extendButtonLockedColor = Color.gray;
    [SerializeField] private Color _extendButtonUnlockedColor = Color.white;
    [SerializeField] private SoundID _newPanelSound = SoundID.HUD_New_Animal_To_Adopt;

    /// <summary>
    /// Only PlayNewPanelSound reads this, and it is set through RegisterComputerAnimalListToAdopt,
    /// which must run before Start for the sound to play.
    /// </summary>
    private ComputerAnimalListToAdopt _computerAnimalListToAdopt;

    public bool AbleToTakeAPet => _ableToTakeAPet;

    public AnimalToTakeInfo ToAdoptAnimal => _toAdoptAnimal;


    /// <summary>
    /// Writes the extension duration on the button as hours, minutes and seconds, each two digits;
    /// for example, 5400 seconds gives "01:30:00".
    /// </summary>
    private void OnEnable()
    {
        TimeSpan time = TimeSpan.FromSeconds(_gameplaySettings.AnimalTimeExtensionDuration);
        string text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        _extendButtonText.text = text;
    }

    private void Start()
    {
        PlayNewPanelSound();    
    }
    
    /// <summary>
    /// Listeners are removed before being added, so calling this again on the same row does not
    /// stack callbacks. Both lambdas read ToAdoptAnimal when they fire, not when they are
    /// registered, so they use whatever animal the row holds at that moment.
    /// </summary>
    public void Initialize(AnimalToTakeInfo info, ComputerAnimalListToAdopt controller, Transform parent)
    {
        _toAdoptAnimal = info;
        
        _historyParams.SetParameterValue(TranslationKeys.AnimalNameKey,
            TranslationKeys.Translate(info.Name), true);
        _historyParams.SetParameterValue(TranslationKeys.AnimalTypeKey,
            TranslationKeys.Translate($"Other/Animal/{info.Type}"), true);
        _history.SetTerm(info.ToTakeHistoryKey);
        _name.text = info.Name;
        _type.SetTerm("Other/Animal/" + info.Type);
        // The fill amount comes from CalculateCondition, which combines the animal's problem flags
        // with its general status.
        _condition.fillAmount = CalculateCondition(info);
        // Enum.Parse throws if info.Type is not an AnimalType name, so the icon lookups below need
        // a valid type string.
        AnimalType animalType = (AnimalType)Enum.Parse(typeof(AnimalType), info.Type);
        _iconBackground.sprite =
            _animalFiles.GetAnimalIconBackground(animalType);
        _icon.sprite = _animalFiles.GetAnimalIcon(animalType, info.IconID);
        _toggle.onValueChanged.RemoveAllListeners();
        _toggle.onValueChanged.AddListener((value) =>
        {
            controller.SelectAnimal(ToAdoptAnimal, value, AbleToTakeAPet);
        });
        // Uses the parent's ToggleGroup, so selecting this row deselects its siblings.
        _toggle.group = parent.GetComponent<ToggleGroup>();
        _doubleClick.DoubleClicked.RemoveAllListeners();
        _doubleClick.DoubleClicked.AddListener(() =>
        {
            controller.Adopt(ToAdoptAnimal, true, AbleToTakeAPet);
        });
        // Draws the starting state from the serialized flag, and CheckRequirements inside
        // RefreshPanel then corrects it if needed.
        TogglePanel(_ableToTakeAPet);
        RefreshPanel(true);
    }

    public void RegisterComputerAnimalListToAdopt(ComputerAnimalListToAdopt computerAnimalListToAdopt)
    {
        if (computerAnimalListToAdopt == null)
        {
            return;
        }
        _computerAnimalListToAdopt = computerAnimalListToAdopt;
    }

    public void MakeEmpty()
    {
        _toAdoptAnimal = null;
    }

    public void OpenAnimation()
    {
        transform.localScale = new Vector3(1, 0, 1);
        transform.DOScaleY(1, 0.45f)
            .SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Pass false when the translated name and type are already set, as ExtendAnimalTime does.
    /// </summary>
    public void RefreshPanel(bool refreshHistoryParams)
    {
        if (refreshHistoryParams)
        {
            _historyParams.SetParameterValue(TranslationKeys.AnimalNameKey,
                TranslationKeys.Translate(_toAdoptAnimal.Name), true);
            _historyParams.SetParameterValue(TranslationKeys.AnimalTypeKey,
                TranslationKeys.Translate($"Other/Animal/{_toAdoptAnimal.Type}"), true);
        }
        CheckIfCanExtendTime();
        RefreshTimer();
        CheckRequirements();
    }

    /// <summary>
    /// An infinite timer is detected by comparing its text form with that of positive infinity. It
    /// is then shown as the text for 3600 seconds followed by "+", and finite timers are truncated
    /// to whole seconds.
    /// </summary>
    public void RefreshTimer()
    {
        if (_toAdoptAnimal == null)
        {
            return;
        }
        if (_toAdoptAnimal.Timer.ToString() == Single.PositiveInfinity.ToString())
        {
            _time.text = TimeConverter.ConvertSecondsToTimeFormat(3600) + "+";
            return;
        }
        _time.text = TimeConverter.ConvertSecondsToTimeFormat((int)_toAdoptAnimal.Timer);
    }

    /// <summary>
    /// Changes the button's enabled state, colour and label, so a player who cannot afford an
    /// extension sees a locked button labelled with the cannot-afford term.
    /// </summary>
    private void CheckIfCanExtendTime()
    {
        if (_fundsManager.AbleToPay(_gameplaySettings.AnimalTimeExtensionCost))
        {
            _extendTimeButtonButton.enabled = true;
            _extendTimeButtonImage.color = _extendButtonUnlockedColor;
            _extendTimeButtonI2.Term = TranslationKeys.ExtendButton;
        }
        else
        {
            _extendTimeButtonButton.enabled = false;
            _extendTimeButtonImage.color = _extendButtonLockedColor;
            _extendTimeButtonI2.Term = TranslationKeys.CannotAffordTitle;
        }
    }

    /// <summary>
    /// With too little money, this fires an answer-only notice that includes the available funds.
    /// Otherwise it asks for confirmation, with ExtendAnimalTime as the positive action, so nothing
    /// is spent until the player confirms.
    /// </summary>
    public void HandlExtendButtonClick()
    {
        if (_fundsManager.AbleToPay(_gameplaySettings.AnimalTimeExtensionCost) == false)
        {
            _signalBus.Fire(new CreateNotificationEvent
            {
                TitleKey = TranslationKeys.CannotAffordTitle,
                NotificationKey = TranslationKeys.CannotAffordContent,
                PositiveAnswerOnly = true,
                NotificationTranslationParameters = new[]
                {
                    new TranslationParameter(TranslationKeys.AmountKey, _fundsManager.AvailableFunds.ToString())
                }
            });
            return;
        }
        _signalBus.Fire(new CreateNotificationEvent
        {
            PositiveAction = ExtendAnimalTime,
            TitleKey = TranslationKeys.ExtendWindowTitle,
            NotificationKey = TranslationKeys.ExtendWindowDescription,
            NotificationTranslationParameters = new[]
            {
                new TranslationParameter(TranslationKeys.VisitationCost, _gameplaySettings.AnimalTimeExtensionCost.ToString())
            }
        });
    }

    /// <summary>
    /// The timer is raised before the purchase, and RefreshPanel(false) then redraws the timer and
    /// the extend button from the new funds.
    /// </summary>
    private void ExtendAnimalTime()
    {
        _toAdoptAnimal.Timer += _gameplaySettings.AnimalTimeExtensionDuration;
        _fundsManager.Buy(_gameplaySettings.AnimalTimeExtensionCost);
        RefreshPanel(false);
        CheckIfCanExtendTime();
    }
    
    /// <summary>
    /// Every icon reflects only what the animal needs, while blocking also depends on whether the
    /// shelter can meet that need. For example, a dirty dog always shows the washing icon but
    /// blocks the row only when no washing module is available.
    /// </summary>
    public void CheckRequirements()
    {
        if (_toAdoptAnimal == null)
        {
            return;
        }
        bool panelBlocked = false;
        
        AnimalType toAdoptAnimalType = (AnimalType)Enum.Parse(typeof(AnimalType), _toAdoptAnimal.Type);
        // The no-cages icon is the one check that blocks on its own, for every animal type.
        if (!_shelterDatabase.AbleToTakeAnimal(toAdoptAnimalType))
        {
            _noCagesIcon.SetActive(true);
            panelBlocked = true;
        }
        else
        {
            _noCagesIcon.SetActive(false);
        }

        if (_toAdoptAnimal.IsDirty && toAdoptAnimalType == AnimalType.Dog)
        {
            _noWashingModuleIcon.SetActive(true);
            if(!_shelterDatabase.WashingModuleAvailable)
                panelBlocked = true;
        }
        else
        {
            _noWashingModuleIcon.SetActive(false);
        }

        if (_toAdoptAnimal.IsSick)
        {
            _animalIsSick.SetActive(true);
            // A sick non-horse is blocked if surgery is unavailable or the gameplay setting blocks
            // disease. A sick horse is never blocked and only gets a horse-specific tooltip.
            if (toAdoptAnimalType != AnimalType.Horse)
            {
                if (!_shelterDatabase.SurgeryAvailable)
                    panelBlocked = true;
                if (_gameplaySettings.BlockAnimalDisease)
                    panelBlocked = true;
            }
            else
            {
                _animalIsSickI2.Term = TranslationKeys.HorseIsSickTooltip;
            }
        }
        else
        {
            _animalIsSick.SetActive(false);
        }

        if (_toAdoptAnimal.IsHurt)
        {
            _noHealthModuleIcon.SetActive(true);
            if (!_shelterDatabase.SurgeryAvailable && toAdoptAnimalType != AnimalType.Horse)
                panelBlocked = true;
        }
        else
        {
            _noHealthModuleIcon.SetActive(false);
        }

        // TogglePanel runs only when the result changes, so repeated refreshes do not restyle an
        // unchanged row.
        if (_ableToTakeAPet != !panelBlocked)
        {
            _ableToTakeAPet = !panelBlocked;
            TogglePanel(_ableToTakeAPet);
        }
    }

    private void TogglePanel(bool allowToTakePet)
    {
        _bg.color = allowToTakePet ? _bgActiveColor : _bgNotActiveColor;
        _notAvailableText.SetActive(!allowToTakePet);
        _toggle.interactable = allowToTakePet;
        _doubleClick.enabled = allowToTakePet;
    }
    
    /// <summary>
    /// The result is weighted 0.6 for a flag score and 0.4 for the status factor (0.3 + 0.1). The
    /// flag score is 1 with no flags, 0.6 with one flag, 0.2 with two and 0 with three or more. For
    /// example, two flags give 0.2 × 0.6 = 0.12, plus 0.4 × GeneralStatus / 100.
    /// </summary>
    private float CalculateCondition(AnimalToTakeInfo pet)
    {
        float generalStatusFactor = pet.GeneralStatus / 100;
        
        float clamp = 0;
        clamp += pet.IsDirty ? 1 : 0;
        clamp += pet.IsWounded ? 1 : 0;
        clamp += pet.IsSick ? 1 : 0;
        clamp += pet.IsHurt ? 1 : 0;
        clamp += pet.HasBrokenLimb ? 1 : 0;
        clamp += pet.HasPoundedItem ? 1 : 0;
        if (clamp >= 3f)
            clamp = 0;
        else if (clamp == 2f)
            clamp = 0.2f;
        else if (clamp == 1f)
            clamp = 0.6f;
        else if (clamp == 0f)
            clamp = 1;
        
        return clamp * 0.6f + generalStatusFactor * 0.3f + generalStatusFactor * 0.1f;
    }
    
    /// <summary>
    /// Kills the transform's tweens without completing them before destroying, so the open
    /// animation's scale tween stops with the object.
    /// </summary>
    public void CustomDestroy()
    {
        transform.DOKill(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Plays only when a list is registered and enabled, this object has an AudioSource, and the
    /// database has a clip for _newPanelSound. It plays the AudioSource's own assigned clip; the
    /// database clip is only checked for existence.
    /// </summary>
    private void PlayNewPanelSound()
    {
        if (_computerAnimalListToAdopt == null)
        {
            return;
        }

        if (!_computerAnimalListToAdopt.enabled)
        {
            return;
        }
        
        AudioSource audioSource;
        if (!TryGetComponent(out audioSource))
        {
            return;
        }

        if (_audioClipDataBase.GetClip(_newPanelSound) != null)
        {
            audioSource.Play();
        }
    }
}
