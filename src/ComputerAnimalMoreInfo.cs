/*
 * Fills a details screen for one animal: its name, type, icon, adoption history, advertising
 * status, perks, and the human conditions it wants or avoids. SetAnimal sets every part and, while
 * the component is active, subscribes to the animal's trait changes so that the trait panels are
 * rebuilt when they change. OnEnable and OnDisable move that subscription and the signal
 * subscriptions along with the component's state. Name and history edits go through
 * SetPetNamePanel instances whose apply events call back into this class. Advertising goes through
 * the ad database and signals, and player adoption through PlayerAdoptionsManager. Closing the
 * screen, or setting a null animal, fires a ShowMoreInfoEvent with no animal.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Zenject;

public class ComputerAnimalMoreInfo : MonoBehaviour
{
    //dependencies:
    [Inject] private readonly HumansDatabase _ads;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly AnimalsFiles _animalFiles;
    [Inject] private readonly PlayerAdoptionsManager _playerAdoptions;
    
    [SerializeField] private ComputerAdoptedAnimalsList _animalList;

    [SerializeField] private Color _advertisedColor = Color.green;
    [SerializeField] private Color _notAdvertisedColor = Color.red;
    [SerializeField] private AnimalStatusesPassive _animalStatuses;
    [SerializeField] private TextMeshProUGUI _adoptionStatus;
    [SerializeField] private I2.Loc.Localize _adoptionStatusLoc;
    [SerializeField] private I2.Loc.Localize _typeLoc;
    [SerializeField] private I2.Loc.LocalizationParamsManager _typeParams;
    [SerializeField] private TextMeshProUGUI _historyText;
    [SerializeField] private I2.Loc.Localize _history;
    [SerializeField] private Image _iconBackground;
    [SerializeField] private Image _icon;
    [SerializeField] private GameObject _adButton;
    [SerializeField] private GameObject _cancelAdButton;
    
    //panels
    [SerializeField] private TraitSummaryPanel _panelPrefab;
    
    [SerializeField] private Transform _desiredPanel;
    [SerializeField] private Transform _notDesiredPanel;
    [SerializeField] private Transform _traitsPanel;
    
    [SerializeField] private Sprite _questionMark;

    [SerializeField] private SetPetNamePanel _setPetNamePanel;
    [SerializeField] private SetPetNamePanel _setPetHistoryPanel;

    [SerializeField] private List<GameObject> _objectsToEnableWhenPlayerAdopted = new List<GameObject>();
    [SerializeField] private List<GameObject> _objectsToDisableWhenPlayerAdopted = new List<GameObject>();
    
    [SerializeField] private GameObject _adoptByPlayerButton;
    [SerializeField] private GameObject _unadoptByPlayerButton;
    
    /// <summary>
    /// The animal on screen; null until SetAnimal receives one, and the trait-change subscription
    /// always belongs to this animal.
    /// </summary>
    private AnimalInfo _animal;

    private void OnEnable()
    {
        RefreshAdvertisedTXT();
        if (_animal != null)
        {
            // Removing the handler before adding it keeps it from being attached twice when
            // SetAnimal has already subscribed.
            _animal.Parameters.OnTraitsChanged -= RefreshPanels;
            _animal.Parameters.OnTraitsChanged += RefreshPanels;
            RefreshPanels();
        }
        // A settings save redraws the whole screen through SetAnimal.
        _signalBus.Subscribe<SaveSettingsEvent>(RefreshSettings);
        _signalBus.Subscribe<AdsUpdatedEvent>(RefreshAdvertisedTXT);
    }

    private void OnDisable()
    {
        _signalBus.TryUnsubscribe<SaveSettingsEvent>(RefreshSettings);
        _signalBus.TryUnsubscribe<AdsUpdatedEvent>(RefreshAdvertisedTXT);
        if (_animal != null)
        {
            _animal.Parameters.OnTraitsChanged -= RefreshPanels;
        }
    }

    /// <summary>
    /// With no animal, the screen is asked to close instead of redrawing.
    /// </summary>
    public void RefreshSettings()
    {
        if (_animal == null)
        {
            _signalBus.Fire<ShowMoreInfoEvent>(new ShowMoreInfoEvent()
            {
                AnimalInfo = null
            });
            return;
        }
        
        SetAnimal(_animal);
    }
    
    //runs when opening the panel:
    public void SetAnimal(AnimalInfo animal)
    {
        // The previous animal is unsubscribed first, so switching animals never leaves a stale
        // handler, even when the new animal is null.
        if (_animal != null)
        {
            _animal.Parameters.OnTraitsChanged -= RefreshPanels;
        }

        if (animal == null)
        {
            _signalBus.Fire<ShowMoreInfoEvent>(new ShowMoreInfoEvent()
            {
                AnimalInfo = null
            });
            return;
        }
        
        _animal = animal;
        
        // Both player-adoption buttons start hidden; RefreshAdvertisedTXT may then show the adopt
        // button again.
        _adoptByPlayerButton.SetActive(false);
        _unadoptByPlayerButton.SetActive(false);
        
        RefreshAdvertisedTXT();

        // Runs after RefreshAdvertisedTXT so that, for an animal the player owns, its status text
        // and colour override the advertising state.
        ManageAdoptedByPlayerObjects();
        
        _animalStatuses.SetAnimal(animal);

        _typeParams.SetParameterValue(TranslationKeys.AnimalNameKey, TranslationKeys.Translate(_animal.Name));
        _typeParams.SetParameterValue(TranslationKeys.AnimalTypeKey, TranslationKeys.GetAnimalTypeTranslation(animal.Type));
        
        // Each of the three perk parameters, keyed with suffixes 0 to 2, gets a random positive
        // perk, so this text can change every time SetAnimal runs.
        _typeParams.SetParameterValue(TranslationKeys.PositivePerksKey + "0", TranslationKeys.Translate(TranslationKeys.RandomPositivePerk()));
        _typeParams.SetParameterValue(TranslationKeys.PositivePerksKey + "1", TranslationKeys.Translate(TranslationKeys.RandomPositivePerk()));
        _typeParams.SetParameterValue(TranslationKeys.PositivePerksKey + "2", TranslationKeys.Translate(TranslationKeys.RandomPositivePerk()));
        
        _typeLoc.SetTerm("Other/Animal/" + animal.Type);

        RefreshPanels();
        // When the component is inactive, OnEnable adds the handler instead; its remove-then-add
        // keeps it from being attached twice.
        if (isActiveAndEnabled)
        {
            animal.Parameters.OnTraitsChanged += RefreshPanels;
        }

        _iconBackground.sprite = _animalFiles.GetAnimalIconBackground(animal.Type);
        _icon.sprite = animal.Icon;
        
        UpdateHistory();
    }

    //runs on the yellow button when editing name
    public void ChangeNameButton()
    {
        if (_setPetNamePanel == null)
        {
            return;
        }
        
        if (_animal == null)
        {
            return;
        }
        
        // Listeners are cleared so that a handler left by an earlier use of the shared panel is
        // not also called.
        _setPetNamePanel.OnNameChangeApplied.RemoveAllListeners();
        _setPetNamePanel.OnNameChangeApplied.AddListener(ApplyNameChange);
        
        _setPetNamePanel.SetDefault(_animal.Name);
        _setPetNamePanel.Show();
    }
    
    //runs after cliking APPLY inside SetPetNamePanel (_setPetNamePanel)
    public void ApplyNameChange(string newName)
    {
        if (_animal == null)
        {
            return;
        }
        
        _animal.Name = newName;
        // The status panel is set again so that it shows the new name.
        _animalStatuses.SetAnimal(_animal);
    }

    //runs on the yellow button when editing history
    public void ChangeHistoryButton()
    {
        if (_setPetHistoryPanel == null)
        {
            return;
        }
        
        if (_animal == null)
        {
            return;
        }
        
        _setPetHistoryPanel.OnNameChangeApplied.RemoveAllListeners();
        _setPetHistoryPanel.OnNameChangeApplied.AddListener(ApplyHistoryChange);
        
        // Without a custom history, AdoptionHistory holds a translation term, so the editor starts
        // empty instead of showing the term.
        if (_animal.HasCustomPlayersHistory)
        {
            _setPetHistoryPanel.SetDefault(_animal.AdoptionHistory);
        }
        else
        {
            _setPetHistoryPanel.SetDefault("");
        }
        
        _setPetHistoryPanel.Show();
    }

    //runs after clicking APPLY inside SetPetNamePanel (_setPetHistoryPanel)
    public void ApplyHistoryChange(string newHistory)
    {
        if (_animal == null)
        {
            return;
        }

        // From now on, AdoptionHistory is treated as the player's text rather than as a term.
        _animal.HasCustomPlayersHistory = true;
        _animal.AdoptionHistory = newHistory;
        
        UpdateHistory();
    }

    private void UpdateHistory()
    {
        // Custom text is written straight into the label with the Localize component turned off,
        // so no translation replaces it; otherwise AdoptionHistory is handed to Localize as a
        // term.
        if (_animal.HasCustomPlayersHistory)
        {
            _history.enabled = false;
            _historyText.text = _animal.AdoptionHistory;
        }
        else
        {
            _history.enabled = true;
            _history.SetTerm(_animal.AdoptionHistory);
        }
    }
    

    private void RefreshAdvertisedTXT()
    {
        if (_animal == null)
        {
            return;
        }

        // Three states are checked in order: matched to a human, advertised in the ad database, or
        // neither. Only the last one shows the ad button and the adopt-by-player button.
        if (!string.IsNullOrEmpty(_animal.MatchedToHumanKey))
        {
            _adoptionStatus.color = _advertisedColor;
            _adoptionStatusLoc.SetTerm(TranslationKeys.AlreadyMatched);
            _adButton.SetActive(false);
            _cancelAdButton.SetActive(false);
            _adoptByPlayerButton.SetActive(false);
        }
        else if (_ads.CheckIfAnimalIsAdded(_animal))
        {
            _adoptionStatus.color = _advertisedColor;
            _adoptionStatusLoc.SetTerm(TranslationKeys.AnimalAdvertised);
            _adButton.SetActive(false);
            _cancelAdButton.SetActive(true);
            _adoptByPlayerButton.SetActive(false);
        }
        else
        {
            _adoptionStatus.color = _notAdvertisedColor;
            _adoptionStatusLoc.SetTerm(TranslationKeys.AnimalNotAdvertised);
            _adButton.SetActive(true);
            _cancelAdButton.SetActive(false);
            _adoptByPlayerButton.SetActive(true);
        }
    }
    
    public void CreateAd()
    {
        // Nothing is refreshed here; the status changes when an AdsUpdatedEvent reaches
        // RefreshAdvertisedTXT.
        _signalBus.Fire<OfferForAdoptionEvent>(new OfferForAdoptionEvent()
        {
            AdoptedAnimalInfo = _animal.MyAdoptedAnimalInfo
        });
    }
    
    public void CancelAd()
    {
        // The ad is removed straight from the database, so the status can be redrawn at once.
        _ads.RemoveAd(_animal.MyAdoptedAnimalInfo.AnimalInfo);
        RefreshAdvertisedTXT();
    }

    public void CloseByX()
    {
        // The adopted-animals list is refreshed before the screen is asked to close.
        _animalList.RefreshPanels();
        _signalBus.Fire<ShowMoreInfoEvent>(new ShowMoreInfoEvent()
        {
            AnimalInfo = null
        });
    }

    public void AdoptByPlayer()
    {
        // When no more adoptions are allowed, an OK-only notification is shown and nothing
        // changes.
        if (!_playerAdoptions.CanAdoptAnotherAnimal())
        {
            _signalBus.Fire<CreateNotificationEvent>(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.CantDoThisNow,
                NotificationKey = TranslationKeys.PlayerCannotAdoptAnotherAnimal,
                PositiveAnswerOnly = true,
                PositiveButtonKey = TranslationKeys.OK2
            });
            return;
        }
        _playerAdoptions.AdoptAnimal(_animal);
        // Adopting also withdraws any ad for the animal; SetAnimal then redraws the buttons and
        // status for the new state.
        CancelAd();
        SetAnimal(_animal);
    }

    public void UnadoptByPlayer()
    {
        _playerAdoptions.UnadoptAnimal(_animal);
        SetAnimal(_animal);
    }

    /// <summary>
    /// Matches the OnTraitsChanged signature; the traits passed in are ignored, and the panels are
    /// rebuilt from the animal itself.
    /// </summary>
    private void RefreshPanels(Trait[] traits)
    {
        RefreshPanels();
    }
    
    /// <summary>
    /// A full rebuild: the three parents are cleared, then every panel is created again.
    /// </summary>
    private void RefreshPanels()
    {
        ClearPanels();
        CreatePanels(_animal);
    }

    private void CreatePanels(AnimalInfo animal)
    {
        List<AnimalPerk> perks = animal.Parameters.GetAllPerks();
        List<HumanCondition> desiredConditions = animal.Parameters.DesiredConditions;
        List<HumanCondition> notDesiredConditions = animal.Parameters.NotDesiredConditions;

        CreatePanelList(perks, _traitsPanel);
        
        // Perks are always listed, but the wanted and unwanted conditions stay behind a
        // question-mark panel until no trait is Hidden.
        if (AllPerksDiscovered(animal))
        {  
            CreatePanelList(desiredConditions, _desiredPanel);
            CreatePanelList(notDesiredConditions, _notDesiredPanel);
        }
        else
        {
            CreateQuestionPanel(_desiredPanel);
            CreateQuestionPanel(_notDesiredPanel);
        }
    }

    private void ClearPanels()
    {
        ClearPanel(_desiredPanel);
        ClearPanel(_notDesiredPanel);
        ClearPanel(_traitsPanel);
    }


    private void ClearPanel(Transform panel)
    {
        if (panel == null)
        {
            return;
        }
        
        // Only children that are active in the hierarchy are destroyed; inactive children are
        // kept.
        for (int i = panel.childCount - 1; i >= 0; i--)
        {
            if (panel.GetChild(i).gameObject.activeInHierarchy)
            {
                UnityEngine.Object.Destroy(panel.GetChild(i).gameObject);
            }
        }
    }
    
    private void CreatePanelList<T>(List<T> perks, Transform parent)
    {
        if (perks.Count == 0)
        {
            return;
        }
        
        // Lists of any other element type are ignored.
        if (typeof(T) != typeof(AnimalPerk) && typeof(T) != typeof(HumanCondition))
        {
            return;
        }
        
        for (int i = 0; i < perks.Count; i++)
        {
            CreatePanel(perks[i], parent);
        }
    }
    
    /// <summary>
    /// Dispatches on T to the typed overloads; the condition is cast with as to a nullable type
    /// because as cannot target a non-nullable value type.
    /// </summary>
    private void CreatePanel<T>(T perk, Transform parent)
    {
        if (typeof(T) == typeof(AnimalPerk))
        {
            CreatePanel(perk as AnimalPerk, parent);
        }

        if (typeof(T) == typeof(HumanCondition))
        {
            CreatePanel(perk as HumanCondition?, parent);
        }
    }
    
    private void CreatePanel(AnimalPerk perk, Transform parent)
    {
        _diContainer
            .InstantiatePrefab(_panelPrefab, parent)
            .GetComponent<TraitSummaryPanel>()
            .Initialize(perk);
    }

    private void CreatePanel(HumanCondition? condition, Transform parent)
    {
        _diContainer
            .InstantiatePrefab(_panelPrefab, parent)
            .GetComponent<TraitSummaryPanel>()
            .InitializeCondition((HumanCondition) condition, TraitMatchState.Neutral);
    }

    private void CreateQuestionPanel(Transform parent)
    {
        _diContainer
            .InstantiatePrefab(_panelPrefab, parent)
            .GetComponent<TraitSummaryPanel>()
            .InitializeCondition(TranslationKeys.GetKnowAnimalBetterToKnow, _questionMark);
    }

    /// <summary>
    /// Returns false at the first Hidden trait, so an animal with no traits counts as fully
    /// discovered.
    /// </summary>
    private bool AllPerksDiscovered(AnimalInfo animal)
    {
        List<Trait> traits = animal.Parameters.GetAllTraits();
        
        foreach (var t in traits)
        {
            if (t.Hidden)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The animal counts as adopted only when PlayerOwnAdoptionInfo exists and its IsAdopted is
    /// true; each listed object is then shown or hidden to match.
    /// </summary>
    private void ManageAdoptedByPlayerObjects()
    {
        //find out is animal is adopted by player:
        bool isAdoptedByPlayer = false;
        
        if (_animal == null)
        {
            isAdoptedByPlayer = false;
        }
        else
        {
            if (_animal == null)
            {
                isAdoptedByPlayer = false;
            }
            else
            {
                if (_animal.PlayerOwnAdoptionInfo == null)
                {
                    isAdoptedByPlayer = false;
                }
                else
                {
                    //find out weather it is owned:
                    isAdoptedByPlayer = _animal.PlayerOwnAdoptionInfo.IsAdopted;
                }
            }
        }

        //enable or disable objects:
        foreach (GameObject go in _objectsToEnableWhenPlayerAdopted)
        {
            go.SetActive(isAdoptedByPlayer);
        }

        foreach (GameObject go in _objectsToDisableWhenPlayerAdopted)
        {
            go.SetActive(!isAdoptedByPlayer);
        }
        
        if (isAdoptedByPlayer)
        {
            // Replaces the term and colour that RefreshAdvertisedTXT set just before this call.
            _adoptionStatusLoc.Term = TranslationKeys.AnimalAdoptedByPlayer;
            _adoptionStatus.color = _advertisedColor;
        }
    }
}
