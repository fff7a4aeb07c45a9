/*
 * Shows a panel for each human in the database who fits the current shelter. Three optional
 * filters, a human key, a specific animal and an animal type, set the panel order and decide which
 * panels are interactive. Panels are rebuilt when the list is enabled and whenever a filter
 * changes. A rebuild hides every panel, destroys those whose human has left the database and
 * reuses the rest. While enabled, new-human and human-removed signals add or destroy single
 * panels, and a sound plays only for panels created after the first build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class ComputerHumanList : MonoBehaviour
{
    [Inject] readonly HumansDatabase _humans;
    [Inject] readonly DiContainer _container;
    [Inject] readonly SignalBus _signalBus;
    [Inject] private AdoptionMatchSystem _matchSystem;
    [Inject] readonly AudioClipDataBase _audioClipDataBase;

    [SerializeField] private GameObject _humanPanelPrefab;
    [SerializeField] private Transform _humanPanelParent;
    [SerializeField] private ComputerManager _computer;
    [SerializeField] SoundID _newPanelSound = SoundID.HUD_New_Animal_To_Adopt;

    private List<HumanPanel> _panels = new List<HumanPanel>();
    private AnimalType _typeFilter = AnimalType.None;
    private AnimalInfo _animalFilter;
    private string _keyFilter;
    private AudioSource _audioSource;
    private bool _isInitialized;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        GeneratePanels();

        _signalBus.Subscribe<NewHumanEvent>(HumanAdded);
        _signalBus.Subscribe<HumanRemovedEvent>(HumanRemoved);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<NewHumanEvent>(HumanAdded);
        _signalBus.Unsubscribe<HumanRemovedEvent>(HumanRemoved);
        RemovePanels();
    }

    public void RefreshPanels()
    {
        RemovePanels();
        GeneratePanels();
    }
    
    private void GeneratePanels()
    {
        if(_humans.Humans.Count == 0) return;

        //Specific key filter
        if (!string.IsNullOrEmpty(_keyFilter))
        {
            // Humans whose key equals the filter are placed first; the later loops skip them,
            // because DoesHumanFitsToHumanKey returns false for that key.
            bool sucess = false;

            for (int i = 0; i < _humans.Humans.Count; i++)
            {
                if (_humans.Humans[i].Key == _keyFilter)
                {
                    CreatePanel(_humans.Humans[i]);
                    sucess = true;
                }
            }

            if (!sucess)
            {
                Debug.LogError("There is no human with specified key");
            }
        }

        //Specific Animal filter
        for (int i = 0; i < _humans.Humans.Count; i++)
        {
            // Next come humans already tied to an animal, limited to the chosen animal when one is
            // set.
            if (DoesHumanFitsToHumanKey(_humans.Humans[i])
                && DoesHumanFitsToSpecificAnimal(_humans.Humans[i]))
            {
                CreatePanel(_humans.Humans[i]);
            }
        }

        //AnimalType filter
        for (int i = 0; i < _humans.Humans.Count; i++)
        {
            // Then come humans without an animal whose type matches the type filter, or every such
            // human when the filter is None.
            if (DoesHumanFitsToHumanKey(_humans.Humans[i])
                && DoesHumanFitsToAnimalType(_humans.Humans[i]))
            {
                CreatePanel(_humans.Humans[i]);
            }
        } 
        
        //no filters
        for (int i = 0; i < _humans.Humans.Count; i++)
        {
            // Last come the remaining humans. A human either has an animal or not, so both checks
            // above are false only when the relevant filter excludes that human, and each human
            // goes through exactly one of these three loops.
            if (DoesHumanFitsToHumanKey(_humans.Humans[i])
                && !DoesHumanFitsToSpecificAnimal(_humans.Humans[i])
                && !DoesHumanFitsToAnimalType(_humans.Humans[i]))
            {
                CreatePanel(_humans.Humans[i]);
            }
        }
        
        // Set only after the first pass, so PlayNewPanelSound stays silent for the panels built
        // here.
        _isInitialized = true;
    }
    
    private HumanPanel CreatePanel(Human human)
    {
        // Horse humans are shown only at the horse shelter, and all other humans only away from
        // it.
        if (human.AnimalType == AnimalType.Horse && _computer.GetItemInfo().LocationChecker.ShelterName != ShelterName.Horses) return null;
        if (human.AnimalType != AnimalType.Horse && _computer.GetItemInfo().LocationChecker.ShelterName == ShelterName.Horses) return null;

        // Check if panel exists
        HumanPanel panel = _panels.Find(x => x.Human == human);
        // A reused panel is moved to the end, so the loop order in GeneratePanels decides the
        // on-screen order.
        if (panel != null)
        {
            panel.gameObject.SetActive(true);
            panel.transform.SetAsLastSibling();
            panel.ToggleInteractivenes(PanelInteractive(human));
            return panel;
        }

        //If not, create one.
        HumanPanel go = _container.InstantiatePrefab(_humanPanelPrefab, _humanPanelParent).GetComponent<HumanPanel>();
        go.SetHuman(human);
        go.ToggleInteractivenes(PanelInteractive(human));
        _panels.Add(go);
        
        PlayNewPanelSound();

        return go;
    }
    
    private void PlayNewPanelSound()
    {
        if (!isActiveAndEnabled) return;
        if(_isInitialized == false) return;
        if(_audioSource == null) return;
        
        AudioClip clip = _audioClipDataBase.GetClip(_newPanelSound);
        if (clip == null) return;
        
        _audioSource.clip = clip;
        _audioSource.Play();
    }

    private void RemovePanels()
    {
        // Runs backwards so that RemoveAt does not skip the element that slides into the freed
        // index. Panels whose human is still in the database are only hidden and kept for reuse.
        for (int i = _panels.Count - 1; i >= 0; i--)
        {
            _panels[i].gameObject.SetActive(false);
            
            if (!_humans.Humans.Contains(_panels[i].Human))
            {
                Destroy(_panels[i].gameObject);
                _panels.RemoveAt(i);
                continue;
            }
        }

        // Cleared so that panels recreated by the next GeneratePanels make no sound.
        _isInitialized = false;
    }
    
    /// <summary>
    /// Panels created through this event come after the first build, so they can play the new-panel
    /// sound.
    /// </summary>
    public void HumanAdded(NewHumanEvent myEvent) => CreatePanel(myEvent.Human);

    public void HumanRemoved(HumanRemovedEvent myEvent)
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            var panel = _panels[i];
            // Only the first matching panel is removed; CreatePanel reuses an existing panel for a
            // human, so there is no second one.
            if (panel.Human == myEvent.Human)
            {
                _panels.RemoveAt(i);
                Destroy(panel.gameObject);
                return;
            }
        }
    }

    private bool PanelInteractive(Human human)
    {
        // With a key filter set, only the human with that key is interactive, whatever the animal
        // filters are.
        if (!string.IsNullOrEmpty(_keyFilter)) return human.Key == _keyFilter;
        if (DoesHumanFitsToAnimalType(human)) return true;
        if (DoesHumanFitsToSpecificAnimal(human)) return true;

        return false;
    }

    private bool DoesHumanFitsToAnimalType(Human human)
    {
        if (human == null) return false;
        if (human.Animal != null) return false;

        if (_typeFilter == AnimalType.None) return true;
        if (_typeFilter == human.AnimalType) return true;

        return false;
    }

    private bool DoesHumanFitsToSpecificAnimal(Human human)
    {
        if (human == null) return false;
        if (human.Animal == null) return false;

        if (_animalFilter == null) return true;

        if (human.Animal == _animalFilter) return true;

        return false;
    }

    private bool DoesHumanFitsToHumanKey(Human human)
    {
        if(string.IsNullOrEmpty(_keyFilter)) return true;
        if (human.Key != _keyFilter) return true;

        return false;
    }

    public void SetAnimalTypeFilter(AnimalType type = AnimalType.None)
    {
	    // An unchanged filter skips the rebuild.
	    if (_typeFilter == type) return;
	    
        _typeFilter = type;
        RefreshPanels();
    }

    private void OnToggleChange(Human human, bool enable)
    {
        if (!enable)
        {
            _matchSystem.SetHuman(null);
            return;
        }

        _matchSystem.SetHuman(human);
    }

    public void SetAnimalFilter(AnimalInfo animal = null)
    {
        // The type filter follows the animal, e.g. an animal whose Type is Horse sets the type
        // filter to Horse; null resets both filters to none.
        AnimalType type = animal == null ? AnimalType.None : animal.Type;

	    if (_animalFilter == animal && _typeFilter == type) return;
	    
        _typeFilter = type;
        _animalFilter = animal;

        RefreshPanels();
    }

    public void SetHumanKey(string key = null)
    {
        // Always rebuilds, even when the key is unchanged.
        _keyFilter = key;
        RefreshPanels();
    }
}
