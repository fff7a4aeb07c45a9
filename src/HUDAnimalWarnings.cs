/*
 * Shows pet neglect warnings on the HUD. A counter of bad or critical needs across all animals is
 * recomputed on each condition change and on load, blinking when the number changes and playing a
 * sound when it rises. When more-info mode is turned on, one panel per animal with bad or critical
 * needs is rebuilt, with an icon for each such need. AnimalWarning entries are cached per animal,
 * so their need lists carry over between rebuilds.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;
using DG.Tweening;

/// <summary>
/// One need of an animal together with its state; HUD warnings hold these for needs that are not
/// Good.
/// </summary>
public class AnimalNeed
{
    public AnimalNeedType Need;
    public AnimalNeedState NeedState;
    public float Value;

    public AnimalNeed(AnimalNeedType need, AnimalNeedState state, float value)
    {
        Need = need;
        NeedState = state;
        Value = value;
    }
}

public class HUDAnimalWarnings : MonoBehaviour
{
    [Header("Main")]
    [SerializeField] private AnimalWarningPanel _animalWarningPanelPrefab;
    [SerializeField] private AudioSource _audioSource;

    [Header("Needs")]
    [SerializeField] private GameObject _defaultIcon;
    [SerializeField] private List<NeedWarningIcon> _badStateIcons = new List<NeedWarningIcon>();
    [SerializeField] private List<NeedWarningIcon> _criticalStateIcons = new List<NeedWarningIcon>();

    [Header("Conditions")]
    [SerializeField] private GameObject _panelsLayout;
    [SerializeField] private Animator _badConditionNumberAnimator;
    [SerializeField] private TextMeshProUGUI _badConditionNumber;
    [SerializeField] private GameObject _badConditionIcon;

    /// <summary>
    /// Cache of per-animal warnings, reused on every rebuild instead of recreated.
    /// </summary>
    private List<AnimalWarning> _animalWarnings = new List<AnimalWarning>();

    [SerializeField] private Sprite _dogsIcon;
    [SerializeField] private Sprite _catsIcon;
    [SerializeField] private Sprite _horseIcon;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AudioClipDataBase _audioDataBase;
    [Inject] private readonly MyAnimalsDataBase _animalsDataBase;
    /// <summary>
    /// Animator trigger name used by BlinkAnimation.
    /// </summary>
    string _update = "Update";
    /// <summary>
    /// Count from the previous refresh, used to decide whether to blink and whether to play the
    /// warning sound.
    /// </summary>
    int _lastBadConditionNumber;

    void Awake()
    {
        _badConditionIcon.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        _signalBus.Subscribe<AnimalConditionChangedEvent>(ConditionChanged);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalConditionChangedEvent>(ConditionChanged);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
    }

    public void EnterMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        // Only the enabling event rebuilds panels.
        if (!myEvent.Enable) return;

        RefreshPanels();
    }

    public void ExitMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        // Only the disabling event hides the panel layout.
        if (myEvent.Enable) return;

        _panelsLayout.SetActive(false);
    }

    void ConditionChanged(AnimalConditionChangedEvent myEvent)
    {
        RefreshBadConditionsCounter();
    }

    void RefreshPanels()
    {
        DestroyPanels();
        CreatePanels();
        // Forces the layout to rebuild in the same frame so the new panels are placed at once.
        Canvas.ForceUpdateCanvases();
    }

    void DestroyPanels()
    {
        // Walks children from last to first while destroying each one.
        for (int i = _panelsLayout.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(_panelsLayout.transform.GetChild(i).gameObject);
        }
    }

    void CreatePanels(bool animate = true)
    {
        for (int i = 0; i < _animalsDataBase.GetAnimals().Count; i++)
        {
            AnimalInfo animal = _animalsDataBase.GetAnimals()[i].AnimalInfo;

            // Reuses the animal's cached warning if one exists, otherwise creates and caches a new
            // one.
            AnimalWarning warning = GetAnimalsWarning(animal) ?? CreateNewAnimalWarning(animal);

            // Folds each current need into the cached list: non-Good needs are added or updated
            // and needs back to Good are removed.
            foreach (var need in animal.InternalState.GetAnimalNeedStates())
            {
                warning.TryAddOrUpdateNeedWarning(need);
            }

            AddPanel(warning);
        }
    }

    void AddPanel(AnimalWarning animalWarning, bool animate = true)
    {
        // Animals with no active need warnings get no panel.
        if (animalWarning.NeedWarnings.Count == 0) return;

        animalWarning.Panel = Instantiate(_animalWarningPanelPrefab, _panelsLayout.transform);

        // Types other than cats, dogs and horses keep a null sprite.
        Sprite animalSprite = null;

        if (animalWarning.Animal.Type == AnimalType.Cat || animalWarning.Animal.Type == AnimalType.Kitten)
        {
            animalSprite = _catsIcon;
        }
        else if (animalWarning.Animal.Type == AnimalType.Dog || animalWarning.Animal.Type == AnimalType.Puppy)
        {
            animalSprite = _dogsIcon;
        }
        else if (animalWarning.Animal.Type == AnimalType.Horse)
        {
            animalSprite = _horseIcon;
        }

        animalWarning.Panel.Initialize(animalWarning.Animal.Name, animalSprite);

        foreach (var warning in animalWarning.NeedWarnings)
        {
            animalWarning.Panel.AddIcon(GetIcon(warning));
        }
    }

    AnimalWarning CreateNewAnimalWarning(AnimalInfo animal)
    {
        AnimalWarning animalWarning = new AnimalWarning(animal);
        _animalWarnings.Add(animalWarning);
        return animalWarning;
    }

    AnimalWarning GetAnimalsWarning(AnimalInfo animal)
    {
        foreach (var animalWarning in _animalWarnings)
        {
            // Matches the AnimalInfo with ==, so the same info object must come back from the
            // database for the cache to hit.
            if (animalWarning.Animal == animal) return animalWarning;
        }

        return null;
    }

    GameObject GetIcon(AnimalNeed warning)
    {
        // Bad needs use the bad icon list and every other state uses the critical list.
        List<NeedWarningIcon> list = warning.NeedState == AnimalNeedState.Bad ? _badStateIcons : _criticalStateIcons;

        foreach (var needIcon in list)
        {
            if (needIcon.Need == warning.Need) return needIcon.Icon;
        }

        // Falls back to the default icon when no entry matches the need.
        return _defaultIcon;
    }

    void RefreshBadConditionsCounter()
    {
        int badConditions = 0;

        for (int i = 0; i < _animalsDataBase.GetAnimals().Count; i++)
        {
            foreach (var need in _animalsDataBase.GetAnimals()[i].AnimalInfo.InternalState.GetAnimalNeedStates())
            {
                // Counts needs, not animals: for example one animal with two bad needs and another
                // with one critical need gives 3.
                if (need.NeedState == AnimalNeedState.Bad || need.NeedState == AnimalNeedState.Critical)
                {
                    badConditions++;
                }
            }
        }

        if (badConditions == 0)
        {
            _badConditionIcon.SetActive(false);
            _badConditionNumber.text = "";
            _lastBadConditionNumber = 0;

            // Zero warnings turns the alert off and resets the last count, so the next warning
            // counts as a rise.
            _signalBus.Fire(new HUDAlertStateChanged(this, false));

            return;
        }

        _badConditionIcon.SetActive(true);
        _signalBus.Fire(new HUDAlertStateChanged(this, true));

        // Any change blinks the counter; only a rise plays the sound, so going from 3 to 2 blinks
        // silently and 3 to 4 does both.
        if (badConditions != _lastBadConditionNumber) BlinkAnimation();
        if (badConditions > _lastBadConditionNumber) MoreWarnings();

        _badConditionNumber.text = badConditions.ToString();
        _lastBadConditionNumber = badConditions;
    }

    void BlinkAnimation()
    {
        _badConditionNumberAnimator.SetTrigger(_update);
    }

    void MoreWarnings()
    {
        _audioSource.clip = _audioDataBase.GetClip(SoundID.HUD_Animal_Neglected);
        _audioSource.Play();
    }

    private void Load()
    {
        RefreshBadConditionsCounter();
    }

    [Serializable]
    class NeedWarningIcon
    {
        public AnimalNeedType Need;
        public GameObject Icon;
    }

    /// <summary>
    /// Keeps one animal's active need warnings and the panel most recently built for it.
    /// </summary>
    class AnimalWarning
    {
        public AnimalInfo Animal;
        public AnimalWarningPanel Panel;
        public List<AnimalNeed> NeedWarnings = new List<AnimalNeed>();

        public AnimalWarning(AnimalInfo animal)
        {
            Animal = animal;
        }

        public void TryAddOrUpdateNeedWarning(AnimalNeed need)
        {
            AnimalNeed animalNeed = GetNeedWarning(need.Need);

            // A need with no warning yet is added only if it is not Good.
            if (animalNeed == null)
            {
                if (need.NeedState == AnimalNeedState.Good) return;
                AddNeedSorted(need);
            }
            else
            {
                if (need.NeedState == AnimalNeedState.Good)
                {
                    NeedWarnings.Remove(animalNeed);
                }
                else
                {
                    // Only the state is updated; the stored Value stays as it was first added.
                    animalNeed.NeedState = need.NeedState;
                }
            }
        }

        private void AddNeedSorted(AnimalNeed need)
        {
            // Uses the need type's enum number as the index: with 2 warnings, need 5 is appended
            // and need 1 is inserted at index 1.
            if ((int)need.Need > NeedWarnings.Count - 1)
            {
                NeedWarnings.Add(need);
            }
            else
            {
                NeedWarnings.Insert((int)need.Need, need);
            }
        }

        AnimalNeed GetNeedWarning(AnimalNeedType needType)
        {
            foreach (var need in NeedWarnings)
            {
                if (need.Need == needType) return need;
            }

            return null;
        }
    }
}
