/*
 * Holds an animal's perks in three lists (character traits, timed status perks and internal perks)
 * and turns them into multipliers for its needs and characteristics. Each frame Update recomputes
 * the need rates from the per-type base rates fetched in Start, the product of matching perk
 * modifiers, the difficulty multiplier and, for most needs, the dynamic difficulty adjustment. It
 * then counts down timed perks and drops expired ones. Perks enter through AddPerk, which routes
 * by perk type and ignores or refreshes duplicates by ID. New additions, RemovePerk,
 * RemoveAllPerks and UpdatePerkUnlocks raise OnTraitsChanged with the list from GetTraits.
 * Randomize seeds traits and human conditions only when none exist yet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Zenject;
using System;

public class AnimalParameters : MonoBehaviour
{
    /// <summary>
    /// Perks of type Trait; these are the only ones with unlock levels and hiding, and the only
    /// ones the speed and positive/negative queries look at.
    /// </summary>
    [SerializeField]
    List<Trait> _animalCharacterTraits = new List<Trait>();

    /// <summary>
    /// Perks of type Internal; they affect modifiers and are saved, but GetTraits never exposes
    /// them.
    /// </summary>
    [SerializeField]
    List<AssignedPerk> _animalInternalTraits = new List<AssignedPerk>();

    /// <summary>
    /// Perks of type Status; they may expire by timer and appear in GetTraits as always-visible
    /// entries.
    /// </summary>
    [SerializeField]
    List<AssignedPerk> _animalDynamicTraits = new List<AssignedPerk>();

    /// <summary>
    /// Filled once by GenerateConditions from the human condition manager, based on the character
    /// trait perks.
    /// </summary>
    [field: SerializeField]
    public List<HumanCondition> DesiredConditions { get; private set; } = new List<HumanCondition>();

    [field: SerializeField]
    public List<HumanCondition> NotDesiredConditions { get; private set; } = new List<HumanCondition>();

    public delegate void TraitEvent(Trait[] traits);

    /// <summary>
    /// Receives the combined visible traits; OnDestroy clears all subscribers.
    /// </summary>
    public event TraitEvent OnTraitsChanged;

    [Inject] readonly AnimalSetting _animalSetting;
    [Inject] readonly GameDifficulty _gameDifficulty;
    [Inject] readonly AnimalPerksDataBase _perksDataBase;
    [Inject] readonly AnimalInfo _animalInfo;
    [Inject] readonly AnimalsToTakeInDifficulty _animalsToTake;
    [Inject] readonly ReputationManager _reputationManager;
    [Inject] readonly HumanConditionManager _humanConditionManager;
    [Inject] readonly MyAnimalsDataBase _animalDatabase;
    
    /// <summary>
    /// Per-animal-type base rates; set in Start and read every frame by UpdateNeedsDecline.
    /// </summary>
    AnimalStateDeclines _animalStateDeclines;
    
    
    [Serializable]
    class AssignedPerk
    {
        public AnimalPerk Perk;
        public bool SelfRemovable;
        public float TimeLeft;
    }

    #region NeedsBuffsDebuffs

    /// <summary>
    /// Recomputed every frame in UpdateNeedsDecline; all these rates are clamped between the
    /// setting's minimum and maximum modifier values.
    /// </summary>
    public float GeneralStateModifier { get; private set; }

    public float HealthRegeneration { get; private set; }

    public float HungerDecline { get; private set; }

    public float ThirstDecline { get; private set; }

    public float HygieneDecline { get; private set; }

    public float BladderDecline { get; private set; }

    public float FunDecline { get; private set; }

    public AnimalInfo AnimalInfo => _animalInfo;
    #endregion

    #region CharacteristicBuffsDebuffs
    
    /// <summary>
    /// Scales both speeds in place by each character trait that has an OverallSpeed modifier, using
    /// the first such entry per perk. Example: walk 2 with traits of 1.5 and 0.5 becomes 2 × 1.5 ×
    /// 0.5 = 1.5. Status and internal perks do not affect speed here.
    /// </summary>
    public void CalculateSpeed(ref float walkSpeed, ref float runSpeed)
    {
       foreach (var item in   _animalCharacterTraits.Where(traits => traits.Perk.CharacteristicsToModify.Count(x => x.StateType == AnimalCharacteristic.OverallSpeed) > 0))
       {
            walkSpeed = walkSpeed * item.Perk.CharacteristicsToModify
                .Find(x => x.StateType == AnimalCharacteristic.OverallSpeed).ModifierValue;

            runSpeed = runSpeed * item.Perk.CharacteristicsToModify
                .Find(x => x.StateType == AnimalCharacteristic.OverallSpeed).ModifierValue;
       }
    }

    /// <summary>
    /// Both speeds are constant 1 and ignore perks.
    /// </summary>
    public float DrinkingSpeed => 1;

    public float EatingSpeed => 1;

    /// <summary>
    /// Product of all FoodFulfillment modifiers across the three lists, or 1 when none match.
    /// </summary>
    public float FoodFulfillment => GetCharacteristicModifier(AnimalCharacteristic.FoodFulfillment);
   

    /// <summary>
    /// True as soon as any perk in any list carries the toggle.
    /// </summary>
    public bool NeverRuns => GetAnimalCharacteristicToggle(AnimalCharacteristicToggles.NeverRun);
   
    public bool DoesNotPlay => GetAnimalCharacteristicToggle(AnimalCharacteristicToggles.DoesNotPlay);
    #endregion

    void Start()
    {
        // Start runs before the first Update, so the base rates are set before UpdateNeedsDecline
        // reads them.
        _animalStateDeclines = _animalSetting.StateDecline(_animalInfo.Type);
    }

  
    void Update()
    {
        UpdateNeedsDecline();
        UpdatePerksTimeLeft();
    }

    void OnDestroy()
    {
        OnTraitsChanged = null;
    }
    
    public void Randomize()
    {
        // Traits already present (for example, restored ones) are kept and not re-rolled.
        if (_animalCharacterTraits.Count <= 0)
        {
            GetRandomTraits();
        }

        GenerateConditions();
    }

    #region PerksSystem

    /// <summary>
    /// Matches by object reference across all three lists; the string overload below matches by
    /// perk Name instead.
    /// </summary>
    public bool CheckPerkExist(AnimalPerk perk)
    {
        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            if (_animalCharacterTraits[i].Perk == perk)
                return true;
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            if (_animalDynamicTraits[i].Perk == perk)
                return true;
        }

        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            if (_animalInternalTraits[i].Perk == perk)
                return true;
        }
        
        return false;
    }
    
    public bool CheckPerkExist(string perk)
    {
        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            if (_animalCharacterTraits[i].Perk.Name == perk)
                return true;
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            if (_animalDynamicTraits[i].Perk.Name == perk)
                return true;
        }

        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            if (_animalInternalTraits[i].Perk.Name == perk)
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Looks the ID up in the perks database and logs an error naming the animal when no perk is
    /// found.
    /// </summary>
    public void AddPerkByID(string id, float removeAfter = 0)
    {
        AnimalPerk perk = _perksDataBase.GetPerk(id);
        if (perk == null)
        {
            Debug.LogError($"Nie udało się dodać perka o ID: {id} do zwierzęcia o imieniu {_animalInfo.Name}");
            return;
        }

        AddPerk(perk, removeAfter);
    }

    public void AddPerk(AnimalPerk perk, float removeAfter = 0)
    {
        if (perk == null)
        {
            Debug.LogError($"Trying to add null perk");
            return;
        }

        // Perk types other than these three fall through and nothing is added.
        switch (perk.Type)
        {
            case PerkType.Trait:
                // Null entries are logged and skipped rather than stopping the duplicate search.
                for (int i = 0; i < _animalCharacterTraits.Count; i++)
                {
                    if (_animalCharacterTraits[i] == null || _animalCharacterTraits[i].Perk == null)
                    {
                        Debug.LogError("Trait element in animals perk is null");
                        continue;
                    }
                    
                    // A trait already present by ID is left unchanged; removeAfter plays no part
                    // for traits, so they never expire.
                    if (_animalCharacterTraits[i].Perk.ID == perk.ID)
                        return;
                }
                
                // UnlockLevel is the 1-based position at insertion, so the third trait gets 3.
                // Hidden stays at its default of true until UpdatePerkUnlocks reveals it.
                _animalCharacterTraits.Add(new Trait()
                {
                    Perk = perk,
                    UnlockLevel = _animalCharacterTraits.Count + 1,
                });
                
                OnTraitsChanged?.Invoke(GetTraits());
                break;
            case PerkType.Status:

                for (int i = 0; i < _animalDynamicTraits.Count; i++)
                {
                    if (_animalDynamicTraits[i] == null || _animalDynamicTraits[i].Perk == null)
                    {
                        Debug.LogError("Trait element in animals perk is null");
                        continue;
                    }
                    
                    // Re-adding an existing status perk restarts its timer with the new lifetime
                    // and raises no event; a lifetime of 0 makes it permanent.
                    if (_animalDynamicTraits[i].Perk.ID == perk.ID)
                    {
                        _animalDynamicTraits[i].TimeLeft = removeAfter;
                        _animalDynamicTraits[i].SelfRemovable = removeAfter > 0;
                        return;
                    }
                }

                _animalDynamicTraits.Add(new AssignedPerk()
                {
                    Perk = perk,
                    SelfRemovable = removeAfter > 0,
                    TimeLeft = removeAfter
                });
                
                OnTraitsChanged?.Invoke(GetTraits());

                break;
            case PerkType.Internal:

                for (int i = 0; i < _animalInternalTraits.Count; i++)
                {
                    if (_animalInternalTraits[i] == null || _animalInternalTraits[i].Perk == null)
                    {
                        Debug.LogError("Trait element in animals perk is null");
                        continue;
                    }
                    
                    // Same refresh rule as status perks, which is what keeps a perk that is
                    // re-added every frame with a short lifetime alive.
                    if (_animalInternalTraits[i].Perk.ID == perk.ID)
                    {
                        _animalInternalTraits[i].TimeLeft = removeAfter;
                        _animalInternalTraits[i].SelfRemovable = removeAfter > 0;
                        return;
                    }
                }

                _animalInternalTraits.Add(new AssignedPerk()
                {
                    Perk = perk,
                    SelfRemovable = removeAfter > 0,
                    TimeLeft = removeAfter
                });
                
                OnTraitsChanged?.Invoke(GetTraits());

                break;
        }
    }

    /// <summary>
    /// Returns the live list, so changes by the caller affect this animal directly and raise no
    /// event.
    /// </summary>
    public List<Trait> GetAllTraits()
    {
        return _animalCharacterTraits;
    }

    public List<AnimalPerk> GetAllPerks()
    {
        return (_animalCharacterTraits.Select(trait => trait.Perk)).ToList();
    }

    /// <summary>
    /// Selects character traits whose perk has ExcludeFromNegative set and whose type is Trait.
    /// </summary>
    public List<AnimalPerk> GetAllPositivePerks()
    {
        return (_animalCharacterTraits
            .Where(trait => trait.Perk.ExcludeFromNegative == true && trait.Perk.Type == PerkType.Trait)
            .Select(trait => trait.Perk)).ToList();
    }
    
    public List<AnimalPerk> GetAllNegativePerks()
    {
        return (_animalCharacterTraits
            .Where(trait => trait.Perk.ExcludeFromPositive == true && trait.Perk.Type == PerkType.Trait)
            .Select(trait => trait.Perk)).ToList();
    }
    
    
    /// <summary>
    /// Character traits are saved by ID only; status and internal perks also store their remaining
    /// time.
    /// </summary>
    public AnimalSaveInfo.PerkSaver[] GetPerksToSave()
    {
        List<AnimalSaveInfo.PerkSaver> perksSaver = new List<AnimalSaveInfo.PerkSaver>();

        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            perksSaver.Add(new AnimalSaveInfo.PerkSaver()
            {
                ID = _animalCharacterTraits[i].Perk.ID
            });
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            perksSaver.Add(new AnimalSaveInfo.PerkSaver()
            {
                ID = _animalDynamicTraits[i].Perk.ID,
                TimeReaming = _animalDynamicTraits[i].TimeLeft
            });
        }

        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            perksSaver.Add(new AnimalSaveInfo.PerkSaver()
            {
                ID = _animalInternalTraits[i].Perk.ID,
                TimeReaming = _animalInternalTraits[i].TimeLeft
            });
        }

        return perksSaver.ToArray();
    }

    /// <summary>
    /// Counts the levels that are not unlocked, skipping the last entry of the list, and reveals
    /// every hidden trait whose index is at or past that count. Example: four levels with one
    /// locked among the first three gives 1; with three traits, indices 1 and 2 are revealed. An
    /// event fires once per revealed trait.
    /// </summary>
    public void UpdatePerkUnlocks(List<StatusLevel> levels)
    {
        if(_animalCharacterTraits.Count == 0)
            return;
        
        int biggestUnlocked = 0;
    
        for (int i = 0; i < levels.Count - 1; i++)
        {
            if (!levels[i].Unlocked)
            {
                biggestUnlocked++;
            }
        }

        // Returns when the count covers every trait, so nothing is revealed.
        if (biggestUnlocked >= _animalCharacterTraits.Count)
            return;

        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            if(i > biggestUnlocked - 1 && _animalCharacterTraits[i].Hidden == true)
            {
                _animalCharacterTraits[i].Hidden = false;
                OnTraitsChanged?.Invoke(GetTraits());
            }
        }
    }

    /// <summary>
    /// Removes only the first matching entry by reference, searching character traits, then status
    /// perks, then internal perks.
    /// </summary>
    public void RemovePerk(AnimalPerk perk)
    {
        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            if (_animalCharacterTraits[i].Perk == perk)
            {
                _animalCharacterTraits.RemoveAt(i);
                OnTraitsChanged?.Invoke(GetTraits());
                return;
            }
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            if (_animalDynamicTraits[i].Perk == perk)
            {
                _animalDynamicTraits.RemoveAt(i);
                OnTraitsChanged?.Invoke(GetTraits());
                return;
            }
        }

        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            if (_animalInternalTraits[i].Perk == perk)
            {
                _animalInternalTraits.RemoveAt(i);
                OnTraitsChanged?.Invoke(GetTraits());
                return;
            }
        }
    }

    /// <summary>
    /// Clears all three lists and raises a single event with an empty array.
    /// </summary>
    public void RemoveAllPerks()
    {
        _animalCharacterTraits.Clear();
        _animalDynamicTraits.Clear();
        _animalInternalTraits.Clear();

        OnTraitsChanged?.Invoke(GetTraits());
    }

    /// <summary>
    /// Character traits are returned as the same instances, while status perks are wrapped in new
    /// visible Trait objects. Internal perks are left out.
    /// </summary>
    public Trait[] GetTraits()
    {
        List<Trait> traits = new List<Trait>();

        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            traits.Add(_animalCharacterTraits[i]);
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            traits.Add(new Trait()
            {
                Perk = _animalDynamicTraits[i].Perk,
                Hidden = false
            });
        }

        return traits.ToArray();
    }
    
    /// <summary>
    /// Same contents as GetTraits, returned as a new list.
    /// </summary>
    public List<Trait> GetTraitsInList()
    {
        List<Trait> traits = new List<Trait>();

        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            traits.Add(_animalCharacterTraits[i]);
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            traits.Add(new Trait()
            {
                Perk = _animalDynamicTraits[i].Perk,
                Hidden = false
            });
        }

        return traits;
    }

    void UpdatePerksTimeLeft()
    {
        // Iterates backwards so RemoveAt does not shift unvisited entries. Expiry here raises no
        // OnTraitsChanged.
        for (int i = _animalDynamicTraits.Count - 1; i >= 0; i--)
        {
            if (_animalDynamicTraits[i].SelfRemovable)
            {
                // Only perks with a positive starting lifetime count down; a perk added with 2
                // seconds is removed on the first frame its time reaches 0 or less.
                _animalDynamicTraits[i].TimeLeft -= Time.deltaTime;
                if (_animalDynamicTraits[i].TimeLeft <= 0)
                {
                    print("Removed perk " + _animalDynamicTraits[i].Perk.Name);
                    _animalDynamicTraits.RemoveAt(i);
                }
            }
        }
 
        for (int i = _animalInternalTraits.Count - 1; i >= 0; i--)
        {
            if (_animalInternalTraits[i].SelfRemovable)
            {
                _animalInternalTraits[i].TimeLeft -= Time.deltaTime;
                if (_animalInternalTraits[i].TimeLeft <= 0)
                    _animalInternalTraits.RemoveAt(i);
            }
        }
    }
    #endregion

    #region NeedsStatsCalculation

    void UpdateNeedsDecline()
    {
        // Health regeneration skips the dynamic difficulty adjustment that the other needs apply.
        HealthRegeneration =
            _animalStateDeclines.HealthRegeneration * GetNeedsModifier(AnimalNeedType.Health) *
            _gameDifficulty.NeedChangeMultiplier;
        HealthRegeneration = Mathf.Clamp(HealthRegeneration, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
        
        // Example: base 0.1, perk product 1.5, difficulty 2 and adjustment 1 gives 0.3 before
        // clamping.
        HungerDecline = _animalStateDeclines.HungerDecline * GetNeedsModifier(AnimalNeedType.Hunger) * _gameDifficulty.NeedChangeMultiplier;
        HungerDecline *= _animalDatabase.DynamicDifficultyAdjustment;
        HungerDecline = Mathf.Clamp(HungerDecline, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
         
        ThirstDecline = _animalStateDeclines.ThirstDecline * GetNeedsModifier(AnimalNeedType.Thirst) * _gameDifficulty.NeedChangeMultiplier;
        ThirstDecline *= _animalDatabase.DynamicDifficultyAdjustment;
        ThirstDecline = Mathf.Clamp(ThirstDecline, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
        
        HygieneDecline = _animalStateDeclines.HygieneDecline * GetNeedsModifier(AnimalNeedType.Hygiene) * _gameDifficulty.NeedChangeMultiplier;
        HygieneDecline *= _animalDatabase.DynamicDifficultyAdjustment;
        HygieneDecline = Mathf.Clamp(HygieneDecline, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
         
        BladderDecline = _animalStateDeclines.BladderDecline * GetNeedsModifier(AnimalNeedType.Bladder) * _gameDifficulty.NeedChangeMultiplier;
        BladderDecline *= _animalDatabase.DynamicDifficultyAdjustment;
        BladderDecline = Mathf.Clamp(BladderDecline, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
         
        FunDecline = _animalStateDeclines.FunDecline *  GetNeedsModifier(AnimalNeedType.Fun) * _gameDifficulty.NeedChangeMultiplier;
        FunDecline *= _animalDatabase.DynamicDifficultyAdjustment;
        FunDecline = Mathf.Clamp(FunDecline, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
        
        // Has no base rate: it is only the perk product times the difficulty multiplier, so it is
        // 1 × multiplier when no perk targets GeneralStatus.
        GeneralStateModifier =  GetNeedsModifier(AnimalNeedType.GeneralStatus)  * _gameDifficulty.NeedChangeMultiplier;
        GeneralStateModifier = Mathf.Clamp(GeneralStateModifier, _animalSetting.MinModifierValue, _animalSetting.MaxModifierValue);
    }

    /// <summary>
    /// Multiplies every matching modifier of every perk in all three lists, starting from 1. Two
    /// perks of 1.2 and 0.5 give 0.6, and no match gives 1.
    /// </summary>
    float GetNeedsModifier(AnimalNeedType needType)
    {
        float temporaryModifierValue = 1;
        
        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            for (int j = 0; j < _animalCharacterTraits[i].Perk.NeedsToModify.Count; j++)
            {
               if(_animalCharacterTraits[i].Perk.NeedsToModify[j].StateType == needType)
                   temporaryModifierValue *= _animalCharacterTraits[i].Perk.NeedsToModify[j].ModifierValue;
            }
        }

        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            for (int j = 0; j < _animalDynamicTraits[i].Perk.NeedsToModify.Count; j++)
            {
                if(_animalDynamicTraits[i].Perk.NeedsToModify[j].StateType == needType)
                    temporaryModifierValue *= _animalDynamicTraits[i].Perk.NeedsToModify[j].ModifierValue;
            }
        }
        
        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            for (int j = 0; j < _animalInternalTraits[i].Perk.NeedsToModify.Count; j++)
            {
                if(_animalInternalTraits[i].Perk.NeedsToModify[j].StateType == needType)
                    temporaryModifierValue *= _animalInternalTraits[i].Perk.NeedsToModify[j].ModifierValue;
            }
        }

        return temporaryModifierValue;
    }
    #endregion

    #region CharacteristicCalculation

    /// <summary>
    /// Same product rule as GetNeedsModifier, applied to characteristics.
    /// </summary>
    float GetCharacteristicModifier(AnimalCharacteristic animalCharacteristic)
    {
        float temporaryModifierValue = 1;

        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            for (int j = 0; j < _animalCharacterTraits[i].Perk.CharacteristicsToModify.Count; j++)
            {
                if (_animalCharacterTraits[i].Perk.CharacteristicsToModify[j].StateType == animalCharacteristic)
                    temporaryModifierValue *= _animalCharacterTraits[i].Perk.CharacteristicsToModify[j].ModifierValue;
            }
        }
        
        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            for (int j = 0; j < _animalDynamicTraits[i].Perk.CharacteristicsToModify.Count; j++)
            {
                if (_animalDynamicTraits[i].Perk.CharacteristicsToModify[j].StateType == animalCharacteristic)
                    temporaryModifierValue *= _animalDynamicTraits[i].Perk.CharacteristicsToModify[j].ModifierValue;
            }
        }
        
        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            for (int j = 0; j < _animalInternalTraits[i].Perk.CharacteristicsToModify.Count; j++)
            {
                if (_animalInternalTraits[i].Perk.CharacteristicsToModify[j].StateType == animalCharacteristic)
                    temporaryModifierValue *= _animalInternalTraits[i].Perk.CharacteristicsToModify[j].ModifierValue;
            }
        }
        return temporaryModifierValue;
    }
    
    bool GetAnimalCharacteristicToggle(AnimalCharacteristicToggles animalCharacteristicToggle)
    {
        for (int i = 0; i < _animalCharacterTraits.Count; i++)
        {
            for (int j = 0; j < _animalCharacterTraits[i].Perk.AnimalCharacteristicToggles.Count; j++)
            {
                if (_animalCharacterTraits[i].Perk.AnimalCharacteristicToggles[j] == animalCharacteristicToggle)
                    return true;
            }
        }
        
        for (int i = 0; i < _animalDynamicTraits.Count; i++)
        {
            for (int j = 0; j < _animalDynamicTraits[i].Perk.AnimalCharacteristicToggles.Count; j++)
            {
                if (_animalDynamicTraits[i].Perk.AnimalCharacteristicToggles[j] == animalCharacteristicToggle)
                    return true;
            }
        }
        
        for (int i = 0; i < _animalInternalTraits.Count; i++)
        {
            for (int j = 0; j < _animalInternalTraits[i].Perk.AnimalCharacteristicToggles.Count; j++)
            {
                if (_animalInternalTraits[i].Perk.AnimalCharacteristicToggles[j] == animalCharacteristicToggle)
                    return true;
            }
        }
        
        return false;
    }

    #endregion

    #region Randomization

    void GetRandomTraits()
    {
        // Horses read reputation from the Horses shelter and every other type from the Main
        // shelter.
        ShelterName name = _animalInfo.Type == AnimalType.Horse ? ShelterName.Horses : ShelterName.Main;

        // The number of traits comes from the difficulty tied to the current reputation level.
        AnimalPerk[] traits = _perksDataBase.GetRandomTraits(_animalsToTake.GetDifficulty(_reputationManager.GetReputationLevel(name)).RandomPerksAmount, _animalInfo.Type);

        // Also clears status and internal perks, not just traits. Each AddPerk below then raises
        // its own event.
        RemoveAllPerks();
        foreach (var trait in traits)
        {
            AddPerk(trait);
        }
    }
    #endregion
    
    public void GenerateConditions()
    {
        // Runs only when both condition lists are empty, so existing conditions are never
        // replaced.
        if (DesiredConditions.Count > 0)
            return;
        if (NotDesiredConditions.Count > 0)
            return;
        
        (DesiredConditions, NotDesiredConditions) =  _humanConditionManager.GetBestConditionsForAnimal(GetAllPerks(), AnimalInfo.Type);
    }
}

[Serializable]
public class NeedsToModify
{
    /// <summary>
    /// A need and the factor applied to it; factors multiply across perks, so 1 means no change.
    /// </summary>
    public AnimalNeedType StateType;
    public float ModifierValue;
}

[Serializable]
public class CharacteristicsToModify
{
    /// <summary>
    /// A characteristic and its factor, combined by multiplication in the same way as needs.
    /// </summary>
    public AnimalCharacteristic StateType;
    public float ModifierValue;
}
