/*
 * Each physics step, adds the no-litter perk to every animal assigned to the cage when its dirt is
 * above 60 percent, and removes the perk otherwise, so the perk follows the dirt level. Nothing
 * happens while the cage has no dirt object or no animals.
 */
using UnityEngine;

public class HorseBoxLitterController : MonoBehaviour
{
    [SerializeField]
    private AnimalPerk _noLitter;

    [SerializeField]
    private CageDirtiness _cageDirtiness;

    private Cage _cage;

    private void Awake()
    {
        _cage = _cageDirtiness.gameObject.GetComponent<Cage>();
    }

    private void FixedUpdate()
    {
        HandlePerk();
    }

    private void HandlePerk()
    {
        if (_cageDirtiness.Dirt == null)
            return;

        if (_cage.AssignedAnimals.Count == 0)
            return;

        // The test is strictly greater than 60, so at exactly 60 the perk is removed.
        if (_cageDirtiness.Dirt.CurrDirtPercent > 60f)
        {
            foreach (var animal in _cage.AssignedAnimals)
            {
                animal.Parameters.AddPerk(_noLitter, 0);
            }
        }
        else
        {
            foreach (var animal in _cage.AssignedAnimals)
            {
                animal.Parameters.RemovePerk(_noLitter);
            }
        }
    }
}
