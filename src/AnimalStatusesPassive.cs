/*
 * Shows a read-only status card for one animal placed in a cage. SetAnimal binds the animal, and
 * Update then copies needs, general status, level fills and the point counter from its state every
 * frame. There is no input, animator or signal handling. Several references (trait panels, cage
 * objects, type label, hygiene localization, sticker) are checked before use, so cards can leave
 * them unassigned. IsCageEmpty reports the empty-cage object's active flag.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AnimalStatusesPassive : MonoBehaviour
{
    [Inject] private readonly GameDifficulty _gameDifficulty;
    [Inject] private readonly Logger         _logger;

    [Header("Main")]
    [SerializeField] private DreamSticker _dreamSticker;
    [SerializeField] private TraitPanel[] _traits;
    [SerializeField] private GameObject[]  _generalStatusesFills;
    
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
    [SerializeField] private Image _generalStatus;
    
    [Header("Labels")]
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _xpAmount;
    [SerializeField] private TextMeshProUGUI _animalType;
    
    [Header("Cage")]
    [SerializeField] private GameObject _cageOccupied;
    [SerializeField] private GameObject _cageEmpty;
    
    [Header("Localization")]
    [SerializeField] private Localize _hygieneLocalize;
    [SerializeField] private LocalizationParamsManager _adoptabilityParam;

    private AnimalInternalState _animalState;

    private AnimalParameters _animalParameters;

    /// <summary>
    /// Last adoptability percent pushed to localization. It starts at 0, so a first reading of 0
    /// sends no update.
    /// </summary>
    private int _oldAdoptability;

    private const int TraitAmount = 9;

    /// <summary>
    /// SetAnimal is public and can run before Start, so Start reapplies traits and cage visibility
    /// for an animal already bound. The break skips trait resetting on cards without trait panels.
    /// </summary>
    private void Start() {
        for (var i = 0; i < TraitAmount; i++) {
            if (_traits.Length == 0) break;
            _traits[i].GetComponent<CanvasGroup>().alpha = 0;
        }
        
        for (int i = 0; i < _generalStatusesFills.Length; i++) {
            _generalStatusesFills[i].SetActive(false);
        }
        
        if (_animalParameters != null) {
            SetTraits(_animalParameters.GetTraits());
        }
        
        if (_cageOccupied != null && _cageEmpty != null) {
            _cageOccupied.SetActive(_animalParameters != null);
            _cageEmpty.SetActive(_animalParameters == null);
        }
    }
    
    private void Update() {
        UpdateStatuses();
    }

    public void SetAnimal(AnimalInfo animalInfo)
    {
        // Detaches the previous animal's traits handler before anything else, including the
        // null-animal returns below.
        if (_animalParameters != null) {
            _animalParameters.OnTraitsChanged -= SetTraits;
        }
        
        if (_cageOccupied != null && _cageEmpty != null) {
            // With cage objects assigned, a null animal clears both references, which stops
            // UpdateStatuses. Without them, a null animal returns at the next check and keeps the
            // previous references, so the last values stay on screen.
            if (animalInfo == null) {
                _cageOccupied.SetActive(false);
                _cageEmpty.SetActive(true);
                _animalParameters = null;
                _animalState = null;
                return;
            } 
            
            _cageOccupied.SetActive(true);
            _cageEmpty.SetActive(false);
        }
        
        if (animalInfo == null) {
            return;
        }

        if (_animalType) {
            _animalType.text = TranslationKeys.GetAnimalTypeTranslation(animalInfo.Type);
        }
        _animalState = animalInfo.InternalState;
        _name.text = animalInfo.Name;
        _animalParameters = animalInfo.Parameters;
        
        SetTraits(_animalParameters.GetTraits());
            
        _animalParameters.OnTraitsChanged += SetTraits;

        if (animalInfo.Type == AnimalType.Cat) {
            if (_hygieneLocalize) {
                _hygieneLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + _furName);
            }
            _hygieneIcon.sprite = _furSprite;
        }
        else {
            if (_hygieneLocalize) {
                _hygieneLocalize.SetTerm(TranslationKeys.AnimalStatusPrefix + _hygieneName);
            }
            _hygieneIcon.sprite = _hygieneSprite;
        }

        if (_dreamSticker) {
            _dreamSticker.SetDreamStickerInfo(animalInfo);
        }
        
        // Builds a log entry with the animal's type, name and current location, sent through the
        // injected logger.
        string actionData = $"{animalInfo.Type} named: \"{animalInfo.Name}\" PLACED in a cage";
        actionData += $" at: \"{animalInfo.LocationChecker.CurrentLocation}\"";
        
        actionData += ". Animal stats ADDED to the clipboard";
        
        _logger.Log(LogType.Log, "Animal Statuses Passive", this, actionData);
    }

    private readonly string _hygieneName = "Hygiene";
    private readonly string _furName = "Fur";

    public bool IsCageEmpty()
    {
        // Needs _cageEmpty to be assigned and reads its own active flag, not activeInHierarchy.
        return _cageEmpty.activeSelf;
    }

    public AnimalInternalState GetAnimalInternalState()
    {
        return _animalState;
    }
    
    /// <summary>
    /// Returns early on cards with no trait panels or an unassigned first slot. Otherwise it needs
    /// at least TraitAmount slots, and traits beyond that are logged and dropped.
    /// </summary>
    private void SetTraits(Trait[] traits)
    {
        if (_traits.Length == 0) {
            return;
        }
        
        if (_traits[0] == null) {
            return;
        }
        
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
                continue;
            }

            _traits[j].Set(traits[j].Perk.Icon, traits[j].Perk.Name, traits[j].Perk.Type == PerkType.Trait);
        }
    }
    
    private void UpdateStatuses()
    {
        // With no animal bound, the bars keep their last values.
        if (!_animalState){
            return;
        }
        
        _hungerStatus.fillAmount = _animalState.Hunger / 100;
        _thirstStatus.fillAmount = _animalState.Thirst / 100;
        _bladderStatus.fillAmount = _animalState.Bladder / 100;
        _happinessStatus.fillAmount = _animalState.Fun / 100;
        _hygieneStatus.fillAmount = _animalState.Hygiene / 100;
        _healthStatus.fillAmount = _animalState.Health / 100;
        _generalStatus.fillAmount = _animalState.GeneralStatusPercent;
            
        for (var i = 0; i < _animalState.GeneralStatusLevels.Count; i++) {
            _generalStatusesFills[i].SetActive(_animalState.GeneralStatusLevels[i].Active);
        }

        // Pushes only when the truncated percent changes: 0.731 and 0.739 both give 73, so only
        // the first of them sends an update.
        TryRefreshAdoptability((int)(_animalState.GeneralStatusPercent * 100));

        // Two decimals when NeedChangeMultiplier is below 1, whole numbers otherwise. The last
        // level's threshold is the total shown after the slash.
        if (_gameDifficulty.NeedChangeMultiplier < 1.0f) {
            _xpAmount.text = string.Format("{0:0.00} / {1}", _animalState.GeneralStatusPoints, 
                             _animalState.GeneralStatusLevels[_animalState.GeneralStatusLevels.Count - 1].ActivateThreshold);
        } else {
            _xpAmount.text = string.Format("{0:0} / {1}", _animalState.GeneralStatusPoints, 
                                                  _animalState.GeneralStatusLevels[_animalState.GeneralStatusLevels.Count - 1].ActivateThreshold);
        }
    }

    private void TryRefreshAdoptability(int currAdoptability)
    {
        if (currAdoptability == _oldAdoptability) {
            return;
        }

        _oldAdoptability = currAdoptability;
        
        if (_adoptabilityParam) {
            _adoptabilityParam.SetParameterValue(TranslationKeys.AmountKey, currAdoptability.ToString());
        }
    }
}
