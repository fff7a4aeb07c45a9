/*
 * Holds AnimalPerk references assigned in the Unity inspector and exposes each through a read-only
 * property.
 */
using UnityEngine;

/// <summary>
/// A plain serializable class rather than a component, so its fields are serialized as part of
/// whatever object holds it.
/// </summary>
[System.Serializable]
public class PerksDataBase
{
    [SerializeField] private AnimalPerk _depressionPerk;
    [SerializeField] private AnimalPerk _comfortPerkLvl2;
    [SerializeField] private AnimalPerk _comfortPerkLvl3;
    [SerializeField] private AnimalPerk _fullAndDrunkBladderModifierPerk;
    [SerializeField] private AnimalPerk _fullBellyHappyPetPerk;
    [SerializeField] private AnimalPerk _animalNotCaredFor;
    [SerializeField] private AnimalPerk _animalWet;
    [SerializeField] private AnimalPerk _animalSoaped;

    public AnimalPerk DepressionPerk => _depressionPerk;
    public AnimalPerk ComfortPerkLvl2 => _comfortPerkLvl2;
    public AnimalPerk ComfortPerkLvl3 => _comfortPerkLvl3;
    public AnimalPerk FullAndDrunkBladderModifierPerk => _fullAndDrunkBladderModifierPerk;
    public AnimalPerk FullBellyHappyPetPerk => _fullBellyHappyPetPerk;
    public AnimalPerk AnimalNotCaredFor => _animalNotCaredFor;
    public AnimalPerk AnimalWet => _animalWet;
    public AnimalPerk AnimalSoaped => _animalSoaped;
}
