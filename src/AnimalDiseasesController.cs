/*
 * Manages an animal's diseases: random infection, medicine, health drain, save and load, and
 * healing signals. A repeating draw every DiseaseDrawFrequency seconds rolls against a probability
 * scaled by the difficulty factor. Each added disease is a prefab instance under _diseaseParent,
 * one per type, and it adds the sick perk. Every frame, diseases still needing medicine drain
 * health. Wrong medicine costs health and raises an overdose counter that decays later. A
 * DiseaseHealedEvent removes its disease, and when none remain, health is restored and the perk
 * dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class AnimalDiseasesController : MonoBehaviour
{
    [SerializeField] private Transform _diseaseParent;
    [SerializeField] private int _availableOverdoseCount = 3;
    [SerializeField] private float _overdoseResetTimer = 60;
    [SerializeField] private AnimalPerk _sickPerk;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly DiseasesDatabase _diseasesDatabase;
    [Inject] private readonly AnimalInfo _animalInfo;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly MyAnimalsDataBase _animalDatabase;
    public List<Disease> AnimalDiseases = new List<Disease>();
    /// <summary>
    /// Count of recent wrong applications; each increment below the limit schedules its own
    /// decrement _overdoseResetTimer seconds later.
    /// </summary>
    private int _overdoseCounter;

    private void OnEnable()
    {
        _signalBus.Subscribe<AppliedMedTooEarlyEvent>(AppliedWrongMed);
        _signalBus.Subscribe<GoodMedAppliedEvent>(ShowEffect);
        _signalBus.Subscribe<DiseaseHealedEvent>(DiseaseHealed);
        _signalBus.Subscribe<HealAllDiseasesOffAllAnimalsEvent>(HealAllDiseases);
        _signalBus.Subscribe<VetBuildEvent>(TryAddDiseaseRepeatedly);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AppliedMedTooEarlyEvent>(AppliedWrongMed);
        _signalBus.Unsubscribe<GoodMedAppliedEvent>(ShowEffect);
        _signalBus.Unsubscribe<DiseaseHealedEvent>(DiseaseHealed);
        _signalBus.Unsubscribe<HealAllDiseasesOffAllAnimalsEvent>(HealAllDiseases);
        _signalBus.Unsubscribe<VetBuildEvent>(TryAddDiseaseRepeatedly);
    }

    private void Awake()
    {
    }

    private void Start()
    {
        TryAddDiseaseRepeatedly();
    }

    private void Update()
    {
        ModifyHealth();
    }

    private void TryAddDiseaseRepeatedly()
    {
        // Keeps a VetBuildEvent from starting a second repeating draw when one is already
        // scheduled.
        if (IsInvoking("TryToAddRandomDisease")) return;
        InvokeRepeating("TryToAddRandomDisease", _animalSetting.DiseaseDrawFrequency, _animalSetting.DiseaseDrawFrequency);
    }

    public Disease GetDiseaseOfType(Diseases diseaseType)
    {
        for (int i = 0; i < AnimalDiseases.Count; i++)
        {
            if (AnimalDiseases[i].DiseaseType == diseaseType)
            {
                return AnimalDiseases[i];
            }
        }
        return null;
    }

    public DiseaseSave[] GetDiseasesToSave()
    {
        DiseaseSave[] diseaseSave = new DiseaseSave[AnimalDiseases.Count];
        if (diseaseSave.Length == 0) return diseaseSave;

        for (int i = 0; i < diseaseSave.Length; i++)
        {
            diseaseSave[i] = new();
            diseaseSave[i].AmountOfAppliedMeds = AnimalDiseases[i].GetAmountOfAppliedMeds();
            // The disease type is stored as its integer value, which LoadDiseases casts back to
            // Diseases.
            diseaseSave[i].ID = (int)AnimalDiseases[i].DiseaseType;
            diseaseSave[i].NeedMed = AnimalDiseases[i].GetNeedMedInfo();
        }

        return diseaseSave;
    }

    public void LoadDiseases(DiseaseSave[] diseasesInfo)
    {
        for (int i = 0; i < diseasesInfo.Length; i++)
        {
            // Load mode skips the initial health loss, and the new instance is the last list
            // entry, so [^1] gets its saved medicine state.
            AddDisease((Diseases)diseasesInfo[i].ID, true);
            AnimalDiseases[^1].SetInfoOnLoad(diseasesInfo[i].AmountOfAppliedMeds, diseasesInfo[i].NeedMed);
        }
    }

    public void AppliedWrongMed()
    {
        if (AnimalDiseases.Count > 0)
            Debug.Log(string.Format("Applied wrong medicine, expected {0} to cure {1}", AnimalDiseases[0].NeededMedication, AnimalDiseases[0].DiseaseType));
        _overdoseCounter++;

        _animalInfo.InternalState.ModifyStatus(-5, 5, AnimalNeedType.Health);
        // With the default limit of 3, the third wrong medicine while the first two are still
        // counted reaches OverdosedMed instead of the minus effect.
        if (_overdoseCounter >= _availableOverdoseCount)
        {
            OverdosedMed();
        }
        else
        {
            _animalInfo.AnimalVisualEffect.DisplayEffect(AnimalVisualEffectsType.Minuses);
            Invoke("ReductOverdoseCounter", _overdoseResetTimer);
        }
    }

    public void AppliedRightMed(Disease disease)
    {
        disease.ApplyMedicine();
    }

    private void OverdosedMed()
    {
        Debug.LogWarning("Overdosed medication and trying to add poison puke, but it is not implemented");
    }

    private void ReductOverdoseCounter()
    {
        if (_overdoseCounter == 0) return;
        _overdoseCounter--;
    }

    public void ApplyMedicine(Medicine medicine, bool sideEffects = true)
    {
        bool rightMed = false;
        // Null entries are removed in place, and stepping i back keeps the next item from being
        // skipped. Every disease that needs this medicine receives it, not only the first.
        for (int i = 0; i < AnimalDiseases.Count; i++)
        {
            if (AnimalDiseases[i] == null)
            {
                AnimalDiseases.RemoveAt(i);
                i--;
            }
            else if (AnimalDiseases[i].NeededMedication == medicine)
            {
                rightMed = true;
                // Each matching disease passes a quarter of its HealthReduction to ModifyStatus
                // for health.
                _animalInfo.InternalState.ModifyStatus(AnimalDiseases[i].HealthReduction / 4, 5, AnimalNeedType.Health, true);
                AppliedRightMed(AnimalDiseases[i]);
            }
        }
        if (rightMed) return;
        // With sideEffects false, medicine that matches no disease carries no penalty.
        if (!sideEffects) return;
        AppliedWrongMed();
    }

    public void HealAllDiseases()
    {
        // Runs from the end, which stays valid if an entry leaves the list during the loop.
        for (int i = AnimalDiseases.Count - 1; i >= 0; i--)
        {
            AppliedRightMed(AnimalDiseases[i]);
        }
        _animalInfo.InternalState.ModifyStatus(100, 5, AnimalNeedType.Health);
    }

    private void ShowEffect()
    {
    }

    private void ModifyHealth()
    {
        if (AnimalDiseases.Count == 0)
        {
            _animalInfo.InternalState.SetSick(false);
            return;
        }
        _animalInfo.InternalState.SetSick(true);
        float health = 0;
        foreach (Disease disease in AnimalDiseases)
        {
            if (disease.NeedMed)
            {
                health += disease.HealthDecline;
            }
        }
        // The per-frame sum is negated and scaled by the difficulty factor. For example, declines
        // of 0.5 and 0.25 with a factor of 2 pass -1.5.
        _animalInfo.InternalState.ModifyStatusPerFrame(-health * _animalDatabase.DynamicDifficultyAdjustment, AnimalNeedType.Health, false);
    }

    private void TryToAddRandomDisease()
    {
        if (_gameplaySetting.BlockAnimalDisease)
            return;
        TryToAddRandomDisease(_animalSetting.DiseaseDrawPropability);
    }

    public void TryToAddRandomDisease(float propability)
    {
        propability = Mathf.Clamp(propability, 0, 1);
        // A probability of 0.2 with a factor of 1.5 gives a 30% chance. The clamp comes before the
        // scaling, so the product can exceed 1 and make infection certain.
        if (Random.value > propability * _animalDatabase.DynamicDifficultyAdjustment)
            return;
        
        AddRandomDisease();
    }

    public void AddRandomDisease()
    {
        AddDisease(_diseasesDatabase.GetRandomDisease(_animalInfo.Type));
    }

    public void AddDisease(Diseases diseaseType, bool load = false)
    {
        // The type check runs before the database lookup and again in the overload, so an existing
        // type is not added twice.
        if (IsDiseaseAlreadyExist(diseaseType)) return;
        AddDisease(_diseasesDatabase.GetSpecifiedDisease(_animalInfo.Type, diseaseType), load);
    }

    public void AddDisease(Disease disease, bool load = false)
    {
        if (disease == null) return;
        if (IsDiseaseAlreadyExist(disease.DiseaseType)) return;
        // The database supplies a prefab, which the container instantiates with injection. The
        // instance, not the prefab, goes into the list.
        disease = _container.InstantiatePrefab(disease, _diseaseParent).GetComponent<Disease>();
        AnimalDiseases.Add(disease);
        disease.FallSick();
        _animalInfo.Parameters.AddPerk(_sickPerk);
        if (!load)
            _animalInfo.InternalState.ModifyStatus(-disease.HealthReduction, 0, AnimalNeedType.Health, false);
    }

    public bool IsSick() => AnimalDiseases.Count > 0;

    private bool IsDiseaseAlreadyExist(Diseases diseaseType)
    {
        for (int i = 0; i < AnimalDiseases.Count; i++)
        {
            if (AnimalDiseases[i].DiseaseType == diseaseType)
            {
                return true;
            }
        }
        return false;
    }

    private void DiseaseHealed(DiseaseHealedEvent myEvent)
    {
        // Every animal's controller receives the event, and only the one holding this disease
        // reacts.
        if (!AnimalDiseases.Contains(myEvent.Disease)) return;
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.AnimalCured });
        if (_animalInfo.Type == AnimalType.Horse)
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.HorseHealed });
        if (_animalInfo.Type == AnimalType.Puppy || _animalInfo.Type == AnimalType.Kitten)
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PuppyKittenHealed });
        AnimalDiseases.Remove(myEvent.Disease);
        // Health is fully restored and the sick perk removed only when the last disease is healed.
        if (AnimalDiseases.Count > 0) return;
        _animalInfo.InternalState.ModifyStatus(100, 5, AnimalNeedType.Health);
        _animalInfo.Parameters.RemovePerk(_sickPerk);
    }
}
