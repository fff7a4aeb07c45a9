/*
 * Holds one animal perk as a ScriptableObject asset: its display data, the animal types it fits,
 * exclusion and condition lists, and lists of need, characteristic and toggle modifiers. The three
 * Add methods append the currently selected single-value fields (_need with _needModifier,
 * _characteristic with _characteristicModifier, and _toggle) to their lists and skip any type
 * already present, so those fields work as an editing buffer rather than as perk data. The ID is a
 * GUID created the first time it is read or validated while empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = System.Random;

public class AnimalPerk : ScriptableObject
{
    /// <summary>
    /// Reading ID never returns empty: an empty stored ID makes OnValidate write a new GUID into
    /// _id, so the first read on such an asset gives it a permanent value.
    /// </summary>
    public string ID
    {
        get
        {
            if (string.IsNullOrEmpty(_id))
                OnValidate();
            
            return _id;
        }
    }

    public string Name => _name;

    public bool DisableRename
    {
        set => _disableRename = value;
    }

    public string Description => _description;
    public Sprite Icon => _icon;
    public PerkType Type => _type;
    public List<AnimalType> CompatibleAnimalType => _compatibleAnimalType;
    public DLCName AppliesToDlc => _appliesToDlc;
    public List<NeedsToModify> NeedsToModify => _needsToModify;
    public List<CharacteristicsToModify> CharacteristicsToModify => _characteristicsToModify;
    public List<AnimalCharacteristicToggles> AnimalCharacteristicToggles => _characteristicsToggles;
    public bool ExcludeFromNegative => _excludeFromNegative;
    public bool ExcludeFromPositive => _excludeFromPositive;
    public List<AnimalPerk> CantBeAddedIfPresent => _cantBeAddedIfPresent;
    public List<HumanCondition> RequiredCondition => _requiredCondition;
    public List<HumanCondition>  NotRequiredCondition => _notRequiredCondition;
    
    [SerializeField] private string _name;
    [SerializeField] private List<AnimalType> _compatibleAnimalType;
    [SerializeField] private DLCName _appliesToDlc;
    [SerializeField] private PerkType _type;
    [SerializeField] private string _id;
    
    [SerializeField, Space(10)] private Sprite _icon;
    [SerializeField, Space(10), TextArea] private string _description;
    [SerializeField, Space(10)] private bool _excludeFromNegative;
    [SerializeField, Space(10)] private bool _excludeFromPositive;
    [SerializeField, Space(10)] private List<AnimalPerk> _cantBeAddedIfPresent;
    
    [SerializeField, Space(10), FormerlySerializedAs("_requiredCondition")] public List<HumanCondition> _requiredCondition;
    
    [SerializeField, Space(10), FormerlySerializedAs("_requiredCondition")] public List<HumanCondition> _notRequiredCondition;
    
    /// <summary>
    /// Selection buffer for AddNeedDeclineMod; only the list below holds the modifiers that the
    /// NeedsToModify property exposes.
    /// </summary>
    [SerializeField] private AnimalNeedType _need = AnimalNeedType.Bladder;
    [SerializeField, Range(0.1f, 3f)] private float _needModifier;
    [SerializeField] private List<NeedsToModify> _needsToModify = new List<NeedsToModify>();

    [SerializeField] private AnimalCharacteristic _characteristic;
    [SerializeField] private List<CharacteristicsToModify> _characteristicsToModify = new List<CharacteristicsToModify>();

    [SerializeField, Range(0.1f, 3f)] private float _characteristicModifier;
    [SerializeField] private AnimalCharacteristicToggles _toggle = global::AnimalCharacteristicToggles.DoesNotPlay;
    [SerializeField] private List<AnimalCharacteristicToggles> _characteristicsToggles = new List<AnimalCharacteristicToggles>();


    private bool _disableRename = true;

    private void Rename()
    {
    }

    private bool IsNameEmpty()
    {
        return !string.IsNullOrEmpty(_name);
    }

    /// <summary>
    /// Appends one entry built from _need and _needModifier. If an entry for the same need type
    /// already exists the call does nothing, so re-adding a need with a different value keeps the
    /// old value and each need type appears at most once through this method.
    /// </summary>
    public void AddNeedDeclineMod()
    {
        if (DoesNeedModifierExist())
            return;

        _needsToModify.Add(
            new NeedsToModify
            {
                StateType = _need,
                ModifierValue = _needModifier
            }
        );
    }

    /// <summary>
    /// Same rule as AddNeedDeclineMod, keyed on _characteristic: an existing entry for that
    /// characteristic blocks the add and keeps its old ModifierValue.
    /// </summary>
    public void AddCharacteristicMod()
    {
        if (DoesCharacteristicModifierExist())
            return;

        _characteristicsToModify.Add(
            new CharacteristicsToModify
            {
                StateType = _characteristic,
                ModifierValue = _characteristicModifier
            }
        );
    }

    /// <summary>
    /// Adds _toggle unless the list already contains it, so a list filled only through this method
    /// has no duplicates.
    /// </summary>
    public void AddToggleMod()
    {
        if (AnimalCharacteristicToggleChecking()) return;

        _characteristicsToggles.Add(_toggle);
    }

    public void SetName(string name)
    {
        _name = name;
    }

    /// <summary>
    /// Unity calls this when the asset is loaded or edited in the Editor, and the ID getter calls
    /// it too. An existing ID is never replaced, so the GUID stays stable across edits and only
    /// empty IDs get one.
    /// </summary>
    private void OnValidate()
    {
        if (!string.IsNullOrEmpty(_id)) return;

        _id = System.Guid.NewGuid().ToString();
        Debug.Log("Assigning new ID (was null or empty) to perk: " + Name);
    }

    /// <summary>
    /// Linear scan of the compatible types that returns false for an empty list; a perk listing
    /// only Cat gives false for Puppy.
    /// </summary>
    public bool PerkIsCompatibleWithAnimal(AnimalType typeToCheck)
    {
        foreach (var type in CompatibleAnimalType)
        {
            if (typeToCheck == type) return true;
        }

        return false;
    }

    private bool DoesNeedModifierExist()
    {
        for (int i = 0; i < NeedsToModify.Count; i++)
        {
            if (NeedsToModify[i].StateType == _need) return true;
        }

        return false;
    }

    private bool NegationDoesNeedModifierExist()
    {
        return !DoesNeedModifierExist();
    }

    private bool DoesCharacteristicModifierExist()
    {
        for (int i = 0; i < CharacteristicsToModify.Count; i++)
        {
            if (CharacteristicsToModify[i].StateType == _characteristic) return true;
        }

        return false;
    }

    private bool NegationDoesCharacteristicModifierExist()
    {
        return !DoesCharacteristicModifierExist();
    }

    private bool AnimalCharacteristicToggleChecking()
    {
        for (int i = 0; i < AnimalCharacteristicToggles.Count; i++)
        {
            if (AnimalCharacteristicToggles[i] == _toggle) return true;
        }

        return false;
    }

    private bool NegationAnimalCharacteristicToggleChecking()
    {
        return !AnimalCharacteristicToggleChecking();
    }

    private bool IsNotInternal => _type != PerkType.Internal;

    private bool IsNotIconEmpty => _icon != null;

    private bool IsNotDescriptionEmpty => !string.IsNullOrEmpty(_description);

    private bool NameExist()
    {
        return false;
    }

    private bool CorrectConditionPerk()
    {
        return false;
    }
}
