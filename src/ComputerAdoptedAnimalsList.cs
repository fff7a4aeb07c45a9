/*
 * Builds and filters the list of the player's adopted animals on the computer, and drives the
 * detail view and the offer-for-adoption flow. While enabled it subscribes to signal-bus events
 * that rebuild the list, lock the put-to-adopt button, open details or start an offer, and it
 * unsubscribes when disabled. RefreshPanels reuses or creates one panel per animal in two passes,
 * listing first the animals that pass the human or type filters. It then applies the dropdown's
 * type flags by hiding or showing panels. Setting a human or type filter resets the dropdown
 * filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;


public class ComputerAdoptedAnimalsList : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private Transform _panelParent;
    [SerializeField] private Image _scrollBackground;

    [SerializeField] private AdoptedAnimalInfo _selectedOwnedAnimal;
    [SerializeField] private Button _putToAdoptButton;
    [SerializeField] private AppWindow _animalsWindows;
    [SerializeField] private ComputerAnimalMoreInfo _moreInfoScreen;

    [SerializeField] private ComputerManager _computer;

    [SerializeField] private QueryDropdown _queryDropdown;
    
    [Inject] private readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ComputerSetting _computerSetting;
    [Inject] private readonly HumansDatabase _ads;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly AdoptionMatchSystem _matchSystem;
    
    /// <summary>
    /// Panels are kept across refreshes and matched to animals by reference; ClearListOfPanels
    /// destroys only those whose animal has left the database.
    /// </summary>
    private List<OwnedAnimalComputerPanel> _panels = new List<OwnedAnimalComputerPanel>();
    private AnimalInfo _lastSelectedAnimal;

    /// <summary>
    /// The human and type filters decide the order and toggle state of panels in CreatePanels,
    /// while _currentFilter only hides or shows them.
    /// </summary>
    private Human _specificHumanFilter;
    private AnimalType _typeFilter = AnimalType.None;
    private AnimalTypeFilter _currentFilter = AnimalTypeFilter.None;
    
    private void OnEnable()
    {
        RefreshPanels();
        _signalBus.Subscribe<UpdateListsOfAdoptedAnimalsEvent>(RefreshPanels);
        _signalBus.Subscribe<ToggleLockPuttingToAdoptEvent>(BlockingPuttingToAdoptButton);
        _signalBus.Subscribe<ShowMoreInfoEvent>(ShowMoreInfo);
        _signalBus.Subscribe<OfferForAdoptionEvent>(OfferForAdoptionByEvent);
        _signalBus.Subscribe<PassCatToHumanEvent>(RefreshPanels);
        _signalBus.Subscribe<PassDogToHumanEvent>(RefreshPanels);
        // ResetQueryFilter adds the dropdown listener that OnDisable removes, so each enable and
        // disable pair keeps a single listener.
        ResetQueryFilter();
    }

    private void OnDisable()
    {
        HideMoreInfo();
        _signalBus.TryUnsubscribe<UpdateListsOfAdoptedAnimalsEvent>(RefreshPanels);
        _signalBus.TryUnsubscribe<ToggleLockPuttingToAdoptEvent>(BlockingPuttingToAdoptButton);
        _signalBus.TryUnsubscribe<ShowMoreInfoEvent>(ShowMoreInfo);
        _signalBus.TryUnsubscribe<OfferForAdoptionEvent>(OfferForAdoptionByEvent);
        _signalBus.TryUnsubscribe<PassCatToHumanEvent>(RefreshPanels);
        _signalBus.TryUnsubscribe<PassDogToHumanEvent>(RefreshPanels);
        _queryDropdown.OnAnimalTypeFilterSet.RemoveListener(SetQueryFilter);
    }

    private void Start()
    {
        _putToAdoptButton.interactable = !_computerSetting.BlockPuttingToAdopt;
    }

    /// <summary>
    /// Skips the rebuild while an Invoke of this method is pending. Calling CreatePanels(true) and
    /// then CreatePanels(false) places panels that pass the filters before the rest, because reused
    /// panels are moved to the end in call order.
    /// </summary>
    public void RefreshPanels()
    {
        if (IsInvoking(nameof(RefreshPanels)))
        {
            return;
        }

        _selectedOwnedAnimal = null;
        
        _moreInfoScreen.RefreshSettings();
        ClearListOfPanels();
        CreatePanels(true);
        CreatePanels(false);

        SetQueryFilter(_currentFilter);
    }

    private void ResetQueryFilter()
    {
        _currentFilter = AnimalTypeFilter.None;
        if (_queryDropdown != null)
        {
            _queryDropdown.ResetQuery();
        }
        _queryDropdown.OnAnimalTypeFilterSet.AddListener(SetQueryFilter);
    }

    /// <summary>
    /// While a type filter from a human is active, the dropdown is reset and its flags ignored, so
    /// the two filters never combine.
    /// </summary>
    private void SetQueryFilter(AnimalTypeFilter query)
    {
        if (_typeFilter != AnimalType.None)
        {
            _queryDropdown.ResetQuery();
            query = AnimalTypeFilter.None;
        }
        
        if (query != AnimalTypeFilter.None)
        {
            _currentFilter = query;
        }
        else
        {
            _currentFilter = AnimalTypeFilter.None;
        }
        
        UpdateListByFilter();
    }

    /// <summary>
    /// The filter is a flag set. For example, Dog | Horses shows dogs and horses and hides cats,
    /// while kittens and puppies both belong to PuppiesKittens.
    /// </summary>
    private void UpdateListByFilter()
    {
        foreach (OwnedAnimalComputerPanel panel in _panels)
        {
            if (_currentFilter == AnimalTypeFilter.None)
            {
                panel.gameObject.SetActive(true);
                continue;
            }
            
            AnimalType type = panel.AdoptedAnimal.AnimalInfo.Type;

            if (type == AnimalType.Dog && _currentFilter.HasFlag(AnimalTypeFilter.Dog))
            {
                panel.gameObject.SetActive(true);
            }
            else if (type == AnimalType.Cat && _currentFilter.HasFlag(AnimalTypeFilter.Cat))
            {
                panel.gameObject.SetActive(true);
            }
            else if (type == AnimalType.Kitten && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens))
            {
                panel.gameObject.SetActive(true);
            }  
            else if (type == AnimalType.Puppy && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens))
            {
                panel.gameObject.SetActive(true);
            }
            else if (type == AnimalType.Horse && _currentFilter.HasFlag(AnimalTypeFilter.Horses))
            {
                panel.gameObject.SetActive(true);
            }
            else
            {
                panel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Horses are listed only at a computer in the horse shelter, and that computer lists only
    /// horses.
    /// </summary>
    private void CreatePanels(bool onlyFitToFilter)
    {
        foreach (AdoptedAnimalInfo animal in _myAnimalsDataBase.GetAnimals())
        {
            if (_computer.GetItemInfo().LocationChecker.ShelterName != ShelterName.Horses
                && animal.AnimalInfo.Type == AnimalType.Horse)
                continue;
            if (_computer.GetItemInfo().LocationChecker.ShelterName == ShelterName.Horses
                && animal.AnimalInfo.Type != AnimalType.Horse)
                continue;
            if (DoesAnimalFitsToFilters(animal.AnimalInfo) != onlyFitToFilter)
            {
                continue;
            }
            
            OwnedAnimalComputerPanel panel = _panels.Find(x => x.AdoptedAnimal == animal);

            if (panel != null)
            {
                panel.gameObject.SetActive(true);
                if (_ads.CheckIfAnimalIsAdded(animal))
                {
                    panel.ToggleAdoptionButton(true);
                }
                // The toggle is on for panels that pass the filters and off for the rest.
                panel.ToggleToggle(onlyFitToFilter);
                panel.transform.SetAsLastSibling();
                panel.UpdateInfo();
                continue;
            }

            OwnedAnimalComputerPanel go = _diContainer.InstantiatePrefab(_panel, _panelParent).GetComponent<OwnedAnimalComputerPanel>();
            go.Initialize(null, animal);
            if (_ads.CheckIfAnimalIsAdded(animal))
            {
                go.ToggleAdoptionButton(true);
            }
            go.ToggleToggle(onlyFitToFilter);
            _panels.Add(go);
        }
    }

    private void BlockingPuttingToAdoptButton(ToggleLockPuttingToAdoptEvent myEvent)
    {
        _putToAdoptButton.interactable = !myEvent.Lock;
    }

    /// <summary>
    /// Hides every surviving panel and drops entries whose object was already destroyed. It
    /// iterates backwards so that RemoveAt is safe.
    /// </summary>
    private void ClearListOfPanels()
    {
        for (int i = _panels.Count - 1; i > -1; i--)
        {
            if (_panels[i] == null)
            {
                _panels.RemoveAt(i);
                continue;
            }

            _panels[i].gameObject.SetActive(false);
            if (_myAnimalsDataBase.GetAnimals().Contains(_panels[i].AdoptedAnimal))
            {
                continue;
            }

            Destroy(_panels[i].gameObject);
            _panels.RemoveAt(i);
        }
    }

    public void OfferForAdoptionByEvent(OfferForAdoptionEvent myEvent)
    {
        if (myEvent.AdoptedAnimalInfo == null)
        {
            return;
        }

        OfferForAdoption(myEvent.AdoptedAnimalInfo, true);
        OfferForAdoptionButton(myEvent.AdoptedAnimalInfo);
    }

    /// <summary>
    /// Passes the animal to the match system, or null when none is given, and keeps it as the
    /// selection only when toggle is true.
    /// </summary>
    private void OfferForAdoption(AdoptedAnimalInfo animal, bool toggle)
    {
        _matchSystem.SetAnimal(animal == null ? null : animal.AnimalInfo);
        if (toggle)
        {
            _selectedOwnedAnimal = animal;
            return;
        }

        _selectedOwnedAnimal = null;
    }

    private void ShowMoreInfo(ShowMoreInfoEvent myEvent)
    {
        ShowMoreInfo(myEvent.AnimalInfo);
    }

    /// <summary>
    /// A null animal closes the detail view and forgets the last selection; otherwise the animal is
    /// remembered for EnterLastSeletedAnimal.
    /// </summary>
    private void ShowMoreInfo(AnimalInfo animal)
    {
        if (animal == null)
        {
            _moreInfoScreen.gameObject.SetActive(false);
            _scrollBackground.gameObject.SetActive(false);
            _lastSelectedAnimal = null;
            return;
        }

        _scrollBackground.gameObject.SetActive(true);
        _moreInfoScreen.gameObject.SetActive(true);
        _moreInfoScreen.SetAnimal(animal);
        _lastSelectedAnimal = animal;
    }
    
    /// <summary>
    /// OnDisable also runs this, so closing the app rebuilds the list and closes the detail view.
    /// </summary>
    public void HideMoreInfo()
    {
        RefreshPanels();
        _moreInfoScreen.CloseByX();
    }

    public void EnterLastSeletedAnimal()
    {
        if (_lastSelectedAnimal == null)
        {
            return;
        }
        _scrollBackground.gameObject.SetActive(true);
        _moreInfoScreen.gameObject.SetActive(true);
        _moreInfoScreen.SetAnimal(_lastSelectedAnimal);
    }
    
    public void OfferForAdoptionButton(AdoptedAnimalInfo info)
    {
        if (!_myAnimalsDataBase)
        {
            return;
        }

        if (info == null)
        {
            return;
        }

        // Animals with a general status level below 4 get an error message instead of opening the
        // offer screen.
        if (info.AnimalInfo.InternalState.GeneralStatusLevel < 4)
        {
            _signalBus.Fire(new SendComputerMessageEvent()
            {
                ItsError = true,
                Message = TranslationKeys.NotReadyForAdoption
            });
            return;
        }

        _animalsWindows.Hide();
        _signalBus.Fire(new PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent()
        {
            Animal = info
        });
        _signalBus.Fire(new PassActionEvent()
        {
            Action = PlayerAction.EnteredPutForAdoptScreen
        });
    }

    public void UnselectAdoptedAnimal()
    {
        _selectedOwnedAnimal = null;
    }

    /// <summary>
    /// Animals matched to a different human are rejected, while unmatched ones pass. If the human
    /// already has a specific animal, only that animal passes, and a set type filter must equal the
    /// animal's type.
    /// </summary>
    private bool DoesAnimalFitsToFilters(AnimalInfo animal)
    {
        if (animal == null)
        {
            return false;
        }

        if (_specificHumanFilter != null
            && !string.IsNullOrEmpty(animal.MatchedToHumanKey)
            && animal.MatchedToHumanKey != _specificHumanFilter.Key)
        {
            return false;
        }

        if (_specificHumanFilter != null
            && _specificHumanFilter.Animal != null
            && animal != _specificHumanFilter.Animal)
        {
            return false;
        }

        if (_typeFilter != AnimalType.None 
            && animal.Type != _typeFilter)
        {
            return false;
        }

        return true;
    }

    public void SetAnimalTypeFilter(AnimalType type = AnimalType.None)
    {
        _typeFilter = type;
        RefreshPanels();
    }
    /// <summary>
    /// Null clears both filters. A human without an animal filters by the type that human wants. A
    /// human with an animal filters by that animal's type, and nothing is rebuilt when the same
    /// human and type are already applied.
    /// </summary>
    public void SetSpecificAnimalFilter(Human human = null)
    {
        if (human == null)
        {
            _specificHumanFilter = human;
            SetAnimalTypeFilter();
            return;
        }

        if (human.Animal == null)
        {
            _specificHumanFilter = human;
            SetAnimalTypeFilter(human.AnimalType);
            return;
        }

        if (_specificHumanFilter == human && _typeFilter == human.Animal.Type)
        {
            return;
        }

        _typeFilter = human.Animal.Type;
        _specificHumanFilter = human;
        RefreshPanels();
    }
}
