/*
 * Keeps a pool of panels that list the animals available for adoption, reusing emptied panels
 * instead of destroying them. Enabling the component starts a rebuild, subscribes to the
 * list-update signal, resets the type filter, hides every panel and re-applies the filter after a
 * short delay. CreatePanels runs as a coroutine guarded by _coroutinePlaying; a rebuild requested
 * while it runs only sets _wantToRefresh, and UpdateTime, invoked once a second, later turns that
 * into a new GeneratePanels call. Visibility is decided in two passes: first the animal-type
 * filter, then a shelter check that hides horses outside the horse shelter and hides every other
 * animal inside it. Selection and adoption are handed to the ComputerManager on the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ComputerAnimalListToAdopt : MonoBehaviour
{
    //panels:
    [SerializeField] private GameObject _panel;
    /// <summary>
    /// Pool of panels; a panel whose ToAdoptAnimal is null counts as free and is reused by
    /// GetFreePanel before a new one is instantiated.
    /// </summary>
    private List<AnimalComputerPanel> _panels = new List<AnimalComputerPanel>();
    [SerializeField] private Transform _panelParent;
    
    //dependencies:
    [Inject] readonly AnimalsToTake _animalsToAdopt;
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly DiContainer _diContainer;
    [Inject] readonly PlayerInfo _player;
    
    [SerializeField] QueryDropdown _queryDropdown;
    
    //misc:
    private ComputerManager _computer;
    /// <summary>
    /// True while CreatePanels runs, so a second rebuild cannot start on top of it.
    /// </summary>
    private bool _coroutinePlaying = false;
    /// <summary>
    /// Set when a rebuild is requested during CreatePanels; UpdateTime consumes it once the
    /// coroutine has finished.
    /// </summary>
    private bool _wantToRefresh = false;
    
    private AnimalTypeFilter _currentFilter;

    private ShelterName _latestShelter;
    
    /// <summary>
    /// Cached so each RefreshListAfterDelay run reuses one wait object.
    /// </summary>
    private WaitForSeconds _reshowingActivePanelsDelay = new WaitForSeconds(0.1f);

    private void OnEnable()
    {
        // forceUpdate skips only the activeInHierarchy check; if _panelParent itself is inactive,
        // nothing is rebuilt.
        GeneratePanels(true, true);
        // Ticks panel timers every second, and the same call retries any rebuild deferred while
        // the coroutine was busy.
        InvokeRepeating(nameof(UpdateTime), 0f, 1f);
        _signalBus.Subscribe<UpdateListsOfAnimalsToAdoptInDevicesEvent>(GeneratePanels);

        ResetQueryFilter();

        // Panels left from the last time the screen was open stay hidden until
        // RefreshListAfterDelay re-applies the filter after 0.1 s; CreatePanels, started above
        // with a 0.14 s delay, applies it again after reassigning animals.
        DisablePanels();

        StartCoroutine(RefreshListAfterDelay());
    }

    private void OnDisable()
    {
        // Stopping coroutines can end CreatePanels before it clears the flag, so it is reset here;
        // otherwise every later rebuild would only be deferred.
        StopAllCoroutines();
        _coroutinePlaying = false;
        if (IsInvoking(nameof(UpdateTime)))
        {
            CancelInvoke(nameof(UpdateTime));
        }
        _signalBus.Unsubscribe<UpdateListsOfAnimalsToAdoptInDevicesEvent>(GeneratePanels);
        // Pairs with the AddListener in ResetQueryFilter, which runs on every enable.
        _queryDropdown.OnAnimalTypeFilterSet.RemoveListener(SetQueryFilter);
    }

    private void Start()
    {
        _computer = GetComponent<ComputerManager>();
    }

    /// <summary>
    /// Signal handler: the event only chooses whether to animate, and the rebuild is always forced.
    /// </summary>
    private void GeneratePanels(UpdateListsOfAnimalsToAdoptInDevicesEvent myEvent)
    {
        GeneratePanels(myEvent.AnimateList, true);
    }

    /// <summary>
    /// animate only picks the coroutine's start delay: 0.14 s when true, 0 when false.
    /// </summary>
    private void GeneratePanels(bool animate, bool forceUpdate = false)
    {
        // Without forceUpdate, nothing is rebuilt while the list or any of its parents is
        // inactive.
        if (!_panelParent.gameObject.activeInHierarchy && !forceUpdate)
        {
            return;
        }

        if (!_panelParent.gameObject.activeSelf)
        {
            return;
        }

        // A rebuild in progress is never interrupted; the request is deferred to UpdateTime
        // instead.
        if (_coroutinePlaying)
        {
            _wantToRefresh = true;
            return;
        }

        StartCoroutine(CreatePanels(animate ? 0.14f : 0f));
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
    /// Both branches store the given value, so None clears the filter and any flag combination is
    /// kept as it is.
    /// </summary>
    private void SetQueryFilter(AnimalTypeFilter query)
    {
        if (query != AnimalTypeFilter.None)
            _currentFilter = query;
        else
            _currentFilter = AnimalTypeFilter.None;

        UpdateListByFilter();
    }

    private void UpdateListByFilter()
    {
        if (_panels == null || _panels.Count == 0)
        {
            return;
        }
        
        foreach (AnimalComputerPanel panel in _panels)
        {
            if (panel == null)
            {
                continue;
            }
            if (panel.ToAdoptAnimal == null)
            {
                // Free pooled panels are always hidden.
                panel.gameObject.SetActive(false);
                continue;
            }
            
            // The animal's Type string must name an AnimalType member, or Enum.Parse throws.
            AnimalType animalType = (AnimalType)Enum.Parse(typeof(AnimalType), panel.ToAdoptAnimal.Type);
            bool active = false;
            
            
            if (_currentFilter == AnimalTypeFilter.None)
            {
                active = true;
            }
            else
            {
                // The filter is a flag set: Dog|Cat lets both dogs and cats through,
                // PuppiesKittens covers both Kitten and Puppy, and a type with no line here stays
                // hidden whenever a filter is set.
                if (animalType == AnimalType.Dog && _currentFilter.HasFlag(AnimalTypeFilter.Dog)) active = true;
                if (animalType == AnimalType.Cat && _currentFilter.HasFlag(AnimalTypeFilter.Cat)) active = true;
                if (animalType == AnimalType.Kitten && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens)) active = true;
                if (animalType == AnimalType.Puppy && _currentFilter.HasFlag(AnimalTypeFilter.PuppiesKittens)) active = true;
                if (animalType == AnimalType.Horse && _currentFilter.HasFlag(AnimalTypeFilter.Horses)) active = true;
            }

            if (active)
            {
                // The open animation plays only on a hidden-to-shown change, so panels that were
                // already visible don't replay it.
                if (!panel.gameObject.activeSelf)
                {
                    panel.gameObject.SetActive(true);
                    panel.OpenAnimation();
                }
                
                continue;
            }
            panel.gameObject.SetActive(false);
        }
        
        DisablePanelsNotFromCurrentShelter();
    }

    private IEnumerator CreatePanels(float delay = 0.14f)
    {
        // Checked here too, so starting the coroutine directly still cannot run two rebuilds
        // together.
        if (_coroutinePlaying)
            yield break;
        
        _coroutinePlaying = true;

        yield return new WaitForSeconds(delay);
        
        List<AnimalToTakeInfo> animals = _animalsToAdopt.GetAnimals();
        
        //clear panels from animals not in the list anymore
        for (int i = _panels.Count - 1; i >= 0; i--)
        {
            AnimalComputerPanel panel = _panels[i];
            // Panels whose animal has left the list are hidden and emptied, which returns them to
            // the free pool; panels that are already free are skipped.
            if (!animals.Contains(panel.ToAdoptAnimal) && panel.ToAdoptAnimal != null)
            {
                panel.gameObject.SetActive(false);
                panel.MakeEmpty();
            }
        }
        
        //assign animals, show panels
        for (int i = 0; i < animals.Count; i++)
        {
            AnimalToTakeInfo animal = animals[i];

            // An animal with no history key gets a random one, stored on the animal so later
            // rebuilds keep the same key.
            if (string.IsNullOrEmpty(animal.ToTakeHistoryKey))
            {
                animal.ToTakeHistoryKey = TranslationKeys.RandomToTakeHistoryKey();
            }
            
            //find panel with this animal (if created)
            AnimalComputerPanel panel = GetPanel(animal);

            // Lookup order: the panel already showing this animal, then a free pooled panel, then
            // a newly instantiated one.
            if (panel == null)
            {
                //check if any panels are free
                panel = GetFreePanel();
                
                if (panel == null)
                {
                    panel = CreatePanel();
                }
            }
            
            panel.Initialize(animal, this, _panelParent);
            // Moving each panel to the end makes the on-screen order follow the order returned by
            // GetAnimals.
            panel.transform.SetAsLastSibling();
        }
        
        UpdateListByFilter();
        
        // Cleared before the final yield so that UpdateTime can start a deferred rebuild on its
        // next tick.
        _coroutinePlaying = false;
        
        yield return null;
    }
    
    private AnimalComputerPanel GetPanel(AnimalToTakeInfo animal)
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            if (_panels[i].ToAdoptAnimal == animal)
            {
                return _panels[i];
            }
        }
        
        return null;
    }
    
    private AnimalComputerPanel GetFreePanel()
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            if (_panels[i].ToAdoptAnimal == null)
            {
                return _panels[i];
            }
        }
        return null;
    }

    private IEnumerator RefreshListAfterDelay()
    {
        yield return _reshowingActivePanelsDelay;
        UpdateListByFilter();
    }

    private void DisablePanelsNotFromCurrentShelter()
    {
        // The shelter name is refreshed before the loop below reads it.
        _player.LocationChecker.SetShelterName();
        
        for (int i = 0; i < _panels.Count; i++)
        {
            if (_panels[i] == null)
                continue;
            if (_panels[i].ToAdoptAnimal == null)
            {
                _panels[i].gameObject.SetActive(false);
                continue;
            }
            
            AnimalType animalType = (AnimalType)Enum.Parse(typeof(AnimalType), _panels[i].ToAdoptAnimal.Type);
            
            // In any shelter other than Horses, horse panels are hidden; in the Horses shelter,
            // only horses pass. RefreshPanel(false) runs only for panels that pass this check.
            if (_player.LocationChecker.ShelterName != ShelterName.Horses && animalType == AnimalType.Horse)
            {
                _panels[i].gameObject.SetActive(false);
                continue;
            } 

            if (_player.LocationChecker.ShelterName == ShelterName.Horses && animalType != AnimalType.Horse)
            {
                _panels[i].gameObject.SetActive(false);
                continue;
            }
            
            _panels[i].RefreshPanel(false);
        }
    }

    private AnimalComputerPanel CreatePanel()
    {
        // Instantiated through the container so the panel's own injected fields are filled; a new
        // panel starts hidden and stays free until Initialize gives it an animal.
        AnimalComputerPanel panel = _diContainer
            .InstantiatePrefab(_panel, _panelParent)
            .GetComponent<AnimalComputerPanel>();
        
        panel.RegisterComputerAnimalListToAdopt(this);
        
        _panels.Add(panel);
        
        panel.gameObject.SetActive(false);
        return panel;
    }

    public void SelectAnimal(AnimalToTakeInfo animal, bool selected, bool ableToTakeAPet)
    {
        _computer.SelectAnimalToAdopt(animal, selected, ableToTakeAPet);
    }

    public void Adopt(AnimalToTakeInfo animal, bool selected, bool ableToTakeAPet)
    {
        // The selection is set first so that ComputerManager.Adopt acts on this animal.
        SelectAnimal(animal, selected, ableToTakeAPet);
        _computer.Adopt();
    }
    
    /// <summary>
    /// Hides every panel without emptying it, so each keeps its assigned animal.
    /// </summary>
    private void DisablePanels()
    {
        for (int i = _panels.Count - 1; i > -1; i--)
        {
            _panels[i].gameObject.SetActive(false);
        }
    }

    private void UpdateTime()
    {
        foreach (AnimalComputerPanel panel in _panels)
        {
            panel.RefreshTimer();
        }

        // A deferred rebuild is cleared and then dropped if the list is hidden at that moment, not
        // kept for later.
        if (_wantToRefresh && !_coroutinePlaying)
        {
            _wantToRefresh = false;
            
            if (!_panelParent.gameObject.activeInHierarchy)
            {
                return;
            }
            
            GeneratePanels(false, false);
        }
    }
}
