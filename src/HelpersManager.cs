/*
 * Keeps a pool of up to ten random candidates and separate hired lists for the dogs-and-cats and
 * horse shelters. Enabling subscribes to save and load events, fills the pool to ten and starts a
 * coroutine that adds at most one candidate every 60 seconds. Hiring moves a candidate into a
 * shelter list and charges the wage, while firing removes it. After each change, as after loading,
 * the helper bonuses are recomputed before OnHiredHelpersListChange fires. The reputation level
 * caps how many helpers each shelter may hire.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.Collections;

public class HelpersManager : MonoBehaviour
{
    [field:SerializeField] public UnityEvent OnHiredHelpersListChange = new UnityEvent();

    public List<HelperInfo> HiredHelpersDogsCats { get; private set; } = new List<HelperInfo>();
    public List<HelperInfo> HiredHelpersHorses { get; private set; } = new List<HelperInfo>();


    public List<HelperInfo> HelpersToHire { get; private set; } = new List<HelperInfo>();

    [Inject] private readonly ReputationManager _reputationManager = default;
    [Inject] private readonly FundsManager _fundsManager = default;
    [Inject] private readonly HumanPortraitsDatabase _portraits = default;
    [Inject] private readonly SignalBus _signalBus = default;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager = default;
    [Inject] private readonly HelperBonusesManager _helperBonuses = default;

    /// <summary>
    /// Cached once and yielded on every loop pass of KeepGeneratingNewHelpers.
    /// </summary>
    private WaitForSeconds _toHireGenerationInterval = new WaitForSeconds(60);
    private int _maxNumberOfHelpersToHire = 10;

    private void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        // The pool is cleared and refilled to the cap on each enable.
        GenerateHelpersToHire();

        StartCoroutine(KeepGeneratingNewHelpers());
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);

        StopAllCoroutines();
    }

    public void HireHelper(HelperInfo helper, ShelterName shelterName)
    {
        HelpersToHire.Remove(helper);

        // Only Main and Horses have hired lists; any other shelter name adds the helper to
        // neither.
        if (shelterName == ShelterName.Main)
            HiredHelpersDogsCats.Add(helper);
        else if (shelterName == ShelterName.Horses)
            HiredHelpersHorses.Add(helper);

        // The wage is charged once at hiring; affordability is checked separately through
        // CanPayForHelper.
        _fundsManager.Buy(helper.Wage);
        // Bonuses are recomputed before the event fires, so listeners see the updated multipliers.
        _helperBonuses.RefreshBonuses();
        OnHiredHelpersListChange?.Invoke();
    }

    public void FireHelper(HelperInfo helper, ShelterName shelterName)
    {
        if (shelterName == ShelterName.Main)
            HiredHelpersDogsCats.Remove(helper);
        else if (shelterName == ShelterName.Horses)
            HiredHelpersHorses.Remove(helper);

        _helperBonuses.RefreshBonuses();
        OnHiredHelpersListChange?.Invoke();
    }

    public bool CanHireAnotherHelper(ShelterName shelterName)
    {
        int maxHelpersNumber = GetMaxNumberOfHiredHelpers(shelterName);

        // For example, reputation level 3 allows 2 helpers, so a shelter with 2 already hired
        // returns false.
        if (shelterName == ShelterName.Main && HiredHelpersDogsCats.Count < maxHelpersNumber)
            return true;
        if (shelterName == ShelterName.Horses && HiredHelpersHorses.Count < maxHelpersNumber)
            return true;

        return false;
    }

    public int GetMaxNumberOfHiredHelpers(ShelterName shelter)
    {
        // Levels 0 and 1 allow none and each level after that adds one, up to 4 at level 5; any
        // other level allows 0.
        switch (_reputationManager.GetReputationLevel(shelter))
        {
            default:
                return 0;
            case 0:
                return 0;
            case 1:
                return 0;
            case 2:
                return 1;
            case 3:
                return 2;
            case 4:
                return 3;
            case 5:
                return 4;
        }
    }

    public bool CanPayForHelper(HelperInfo helper)
    {
        if (_fundsManager.AbleToPay(helper.Wage))
            return true;

        return false;
    }

    private void GenerateHelpersToHire()
    {
        HelpersToHire.Clear();
        while (HelpersToHire.Count < _maxNumberOfHelpersToHire)
        {
            HelperInfo helper = GetRandomHelper();
            HelpersToHire.Add(helper);
        }
    }

    private HelperInfo GetRandomHelper()
    {
        HelperInfo helper = new HelperInfo();

        // The integer Random.Range excludes its upper bound, so this yields 0 or 1, an even
        // choice.
        bool man = Random.Range(0, 2) == 1;
        helper.NameID = GetHumanName.GetRandomNameID(man);
        helper.SurnameID = GetHumanName.GetRandomSurnameID(man);
        helper.IsMan = man;
        helper.PortraitID = _portraits.GetRandomID(man);
        // Every generated helper has the same wage and a 0.1 slowdown, so four hires reach the 0.6
        // bonus floor.
        helper.Wage = 100;
        helper.Skills.AnimalNeedsSlowdown = 0.1f;

        return helper;
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.HiredHelpersDogsCats = HiredHelpersDogsCats.ToArray();
        _saveLoadGameManager.SaveData.HiredHelpersHorses = HiredHelpersHorses.ToArray();
    }

    private void Load()
    {
        // A null saved array leaves the current list unchanged instead of clearing it.
        if (_saveLoadGameManager.SaveData.HiredHelpersDogsCats != null)
        {
            HiredHelpersDogsCats.Clear();
            HiredHelpersDogsCats.AddRange(_saveLoadGameManager.SaveData.HiredHelpersDogsCats);
        }

        if (_saveLoadGameManager.SaveData.HiredHelpersHorses != null)
        {
            HiredHelpersHorses.Clear();
            HiredHelpersHorses.AddRange(_saveLoadGameManager.SaveData.HiredHelpersHorses);
        }

        _helperBonuses.RefreshBonuses();
        OnHiredHelpersListChange?.Invoke();
    }

    private IEnumerator KeepGeneratingNewHelpers()
    {
        while (true)
        {
            // The wait comes first, so the first extra candidate can appear only 60 seconds after
            // enable.
            yield return _toHireGenerationInterval;

            if (HelpersToHire.Count < _maxNumberOfHelpersToHire)
            {
                HelperInfo helper = GetRandomHelper();
                if (helper != null)
                    HelpersToHire.Add(helper);
            }
        }
    }
}
