/*
 * Computes need-decline multipliers for the dogs-and-cats shelter and the horse shelter from the
 * AnimalNeedsSlowdown skills of the helpers hired there. Each is 1 minus the summed skills,
 * clamped between MaxSlowerNeedDeclineBonus and 1. They are recomputed on enable, on
 * FirstLoadGameEvent, and whenever HelpersManager calls RefreshBonuses.
 */
using UnityEngine;
using Zenject;

public class HelperBonusesManager : MonoBehaviour
{
    [field: SerializeField]
    public float MaxSlowerNeedDeclineBonus { get; private set; } = 0.6f; // !!! has to be between 0.0-1.0

    [Inject] private readonly HelpersManager _helpers;
    [Inject] private readonly SignalBus _signalBus;

    /// <summary>
    /// Both stay 1 until a refresh runs; afterwards they hold the clamped result.
    /// </summary>
    public float SlowerAnimalNeedDecilneDogsCats { get; private set; } = 1f;
    public float SlowerAnimalNeedDecilneHorses { get; private set; } = 1f;

    private void OnEnable()
    {
        _signalBus.Subscribe<FirstLoadGameEvent>(RefreshBonuses);
        RefreshBonuses();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<FirstLoadGameEvent>(RefreshBonuses);
    }

    public void RefreshBonuses()
    {
        CalculateSlowerAnimalNeedDeclineDogsCats();
        CalculateSlowerAnimalNeedDeclineHorses();
    }

    private void CalculateSlowerAnimalNeedDeclineDogsCats()
    {
        float lowerPercentageBy = 0;

        foreach (HelperInfo helper in _helpers.HiredHelpersDogsCats)
        {
            // Null entries in the hired lists add nothing.
            if (helper == null)
                continue;

            lowerPercentageBy += helper.Skills.AnimalNeedsSlowdown;
        }

        // Three helpers at 0.1 give 1 - 0.3 = 0.7; five give 0.5, which the clamp raises to 0.6.
        SlowerAnimalNeedDecilneDogsCats = 1f - lowerPercentageBy;
        SlowerAnimalNeedDecilneDogsCats = Mathf.Clamp(SlowerAnimalNeedDecilneDogsCats, MaxSlowerNeedDeclineBonus, 1f);
    }

    private void CalculateSlowerAnimalNeedDeclineHorses()
    {
        float lowerPercentageBy = 0;

        foreach (HelperInfo helper in _helpers.HiredHelpersHorses)
        {
            if (helper == null)
                continue;

            lowerPercentageBy += helper.Skills.AnimalNeedsSlowdown;
        }

        SlowerAnimalNeedDecilneHorses = 1f - lowerPercentageBy;
        SlowerAnimalNeedDecilneHorses = Mathf.Clamp(SlowerAnimalNeedDecilneHorses, MaxSlowerNeedDeclineBonus, 1f);
    }

}
