/*
 * Serializable reputation tuning exposed read-only: penalties for an animal taken away and for a
 * dirty shelter, and gains for a clean inspection, taking in a pet and an adoption.
 */
using UnityEngine;

[System.Serializable]
public class ReputationSetting 
{
    [SerializeField] private float _animaTakenAwayRepPenlty = 10;
    public float AnimalTakenAwayRepPenlty => _animaTakenAwayRepPenlty;

    [SerializeField] private float _dirtyShelterRepMaxPenlty = 5;
    public float DirtyShelterRepMaxPenlty => _dirtyShelterRepMaxPenlty;

    [SerializeField] private int _cleanShelterRepChange=20;
    public int CleanShelterRepChange => _cleanShelterRepChange;

    [SerializeField] private int _reputatinoForTakingInPet = 8;
    public int ReputationForTakingInPet => _reputatinoForTakingInPet;

    [SerializeField] private int _reputationForAdoption = 25;
    public int ReputationForAdoption => _reputationForAdoption;

    public const int ChangeThreshold = 3;

}
