/*
 * Drives one build-mode shop button for a placeable item. It deactivates itself when the item's
 * DLC is unavailable. Otherwise it shows the item's name, description, cost, level and reputation
 * stars, and every frame it enables or disables itself by shelter fit, reputation availability and
 * funds. Initialize, called from Awake, caches the item info, works out which shelters the item
 * suits, sets the matching blocker and computes the cost. Start and OnEnable subscribe to signals
 * for mission locks, mission hints and furnished-mode toggles. Buy hands the item, or its
 * unfurnished variant, and the cached cost to BuildMode.
 */
using TMPro;
using UnityEngine;
using I2.Loc;
using Zenject;
using UnityEngine.UI;

public class BuildModeBuyButton : MonoBehaviour
{
    [Inject]
    private readonly FundsManager _funds = null;

    [Inject]
    private readonly SignalBus _signalBus = null;

    [Inject]
    private readonly BuildMode _buildMode = null;

    [Inject]
    private readonly ShelterDatabase _shelterDatabase = null;

    [Inject]
    private readonly GameDifficulty _gameDifficulty = null;

    [Inject]
    private readonly ItemsFiles _items = null;

    [Inject]
    private readonly DLCManager _dlcManager = null;

    [SerializeField]
    private Placeable _itemToBuy = null;

    [SerializeField]
    private Placeable _itemToBuyNotFurnished = null;

    [SerializeField]
    private CanvasGroup _group = null;

    [SerializeField]
    private GameObject _noMoneySign = null;

    [SerializeField]
    private GameObject _missionNotCompleteSign = null;

    [SerializeField]
    private TMP_Text _costLabel = null;

    [SerializeField]
    private Localize _localize = null;

    [SerializeField]
    private GameObject _missionHint = null;

    [SerializeField]
    private GameObject[] _levelIndicator = null;

    [SerializeField]
    private GameObject _reputationBlockade = null;

    [SerializeField]
    private GameObject _shelterTypeBlocker = null;

    [SerializeField]
    private GameObject[] _reputationStars = null;

    [SerializeField]
    private ShowDLCObjects _showDLCObjects = null;

    [SerializeField]
    private GameObject _shelterTypeBlockerHorse = null;

    [SerializeField]
    private GameObject _shelterTypeBlockerDogCat = null;

    [SerializeField]
    private GameObject _functionIcon = null;

    [SerializeField]
    private Localize _tooltipDescription = null;

    /// <summary>
    /// Set only by CheckForLock. While true, EnableButton returns early, so UpdateState cannot
    /// re-enable a mission-locked button.
    /// </summary>
    private bool _locked = false;
    /// <summary>
    /// Shelter flags built up with |= from a zero start and never cleared. Initialize returns early
    /// once _info is set, so they are computed once.
    /// </summary>
    private ShelterName _compatibleShelter = 0;
    private ItemInfo _info = null;
    private BuildModeCategoryManager _buildModeCategoryManager;
    /// <summary>
    /// Cached price, used both for the affordability check and as the price passed to Buy.
    /// </summary>
    private int _cost;
    public ItemInfo ItemInfo { get => _info; }


    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Idempotent once _info is cached. Every early return leaves the cost and shelter flags unset.
    /// </summary>
    public void Initialize()
    {
        if (_info != null)
        {
            return;
        }

        if (_itemToBuy == null) return;

        _info = _itemToBuy.Info;

        if (_info == null) return;

        // CheckDLC deactivates the object and clears _info when the DLC is missing, so nothing
        // below runs.
        if (!CheckDLC()) return;

        InitiateShelterBlockers();
        RefreshCurrentCost(_buildMode.FurnishedBuildings);
    }

    private void Start()
    {
        // The DLC check is repeated here, so a button without its DLC never subscribes. The
        // TryUnsubscribe calls in OnDestroy tolerate that.
        if (!CheckDLC()) return;

        _signalBus.Subscribe<ToggleModulesEvent>(CheckForLock);
        _signalBus.Subscribe<ToggleHighlightBuyButtonEvent>(ToggleMissionHint);

        _localize.SetTerm(TranslationKeys.GetItemNameKeyFromID(_info.ID));

        if (_tooltipDescription != null) _tooltipDescription.SetTerm(TranslationKeys.GetDescriptionKeyItemFromID(_info.ID));

        RefreshCurrentCost(_buildMode.FurnishedBuildings);

        _showDLCObjects.Initialize();
        _showDLCObjects.ShowObjects(_itemToBuy.Info.DLC);

        // Exactly one indicator is lit when Level is between 1 and the array length. For example,
        // Level 2 lights index 1 only. A level outside that range lights none.
        for (int i = 0; i < _levelIndicator.Length; i++)
        {
            _levelIndicator[i].SetActive(_info.Level == i + 1);
        }

        // Lights the first ReputationUnlockLevel stars. For example, level 3 lights indices 0, 1
        // and 2.
        for (int i = 0; i < _reputationStars.Length; i++)
        {
            _reputationStars[i].SetActive(_info.ReputationUnlockLevel > i);
        }
    }

    private void Update()
    {
        UpdateState();
    }

    private void OnEnable()
    {
        if (!CheckDLC()) return;

        // Cleared on enable. UpdateState shows it again next frame if the item is still
        // unaffordable.
        _noMoneySign.SetActive(false);
        _signalBus.Subscribe<ToggleFurnishedBuildingsEvent>(RefreshCurrentCost);
        if (_buildModeCategoryManager == null)
        {
            // The category manager is found once in the parents. Without one, the hint and lock
            // refresh below are skipped.
            _buildModeCategoryManager = GetComponentInParent<BuildModeCategoryManager>();
        }
        if (_buildModeCategoryManager == null)
        {
            return;
        }
        // The mission hint shows when the manager's highlighted buy-button ID is this item's ID.
        _missionHint.SetActive(_buildModeCategoryManager.ToggledHighlightBuyButton == _itemToBuy.Info.ID);
        CheckForLock();
    }

    private void OnDisable()
    {
        _signalBus.TryUnsubscribe<ToggleFurnishedBuildingsEvent>(RefreshCurrentCost);
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<ToggleModulesEvent>(CheckForLock);
        _signalBus.TryUnsubscribe<ToggleHighlightBuyButtonEvent>(ToggleMissionHint);
    }

    public void Buy()
    {
        // The unfurnished variant is bought only when furnished mode is off and a variant is
        // assigned. The cost passed is the one computed from _itemToBuy either way.
        if (!_buildMode.FurnishedBuildings && _itemToBuyNotFurnished != null)
        {
            _buildMode.Buy(_itemToBuyNotFurnished, _cost);
            return;
        }
        _buildMode.Buy(_itemToBuy, _cost);
    }

    /// <summary>
    /// Scans the manager's locked list in order. A match with this item's ID locks it and ends the
    /// scan. UNLOCK_EVERYTHING and LOCK_EVERYTHING set the result but the scan goes on, so the last
    /// of them wins. For example, [LOCK_EVERYTHING, UNLOCK_EVERYTHING] unlocks, while
    /// [UNLOCK_EVERYTHING, this ID] locks. UNASSIGNED entries are ignored.
    /// </summary>
    private void CheckForLock()
    {
        bool shouldLock = false;

        for (int i = 0; i < _buildModeCategoryManager.LockedModulesList.Count; i++)
        {
            ItemID moduleID = _buildModeCategoryManager.LockedModulesList[i];

            if (moduleID == ItemID.UNASSIGNED)
            {
                continue;
            }

            if (moduleID == _info.ID)
            {
                shouldLock = true;
                break;
            }

            if (moduleID == ItemID.UNLOCK_EVERYTHING)
            {
                shouldLock = false;
            }

            if (moduleID == ItemID.LOCK_EVERYTHING)
            {
                shouldLock = true;
            }
        }

        // _locked is assigned before EnableButton runs, so its guard sees the new value.
        if (shouldLock)
        {
            _locked = shouldLock;
            DisableButton();
        }
        else
        {
            _locked = shouldLock;
            EnableButton();
        }

        _missionNotCompleteSign.SetActive(shouldLock);

    }

    private void ToggleMissionHint(ToggleHighlightBuyButtonEvent myEvent)
    {
        if (_itemToBuy.Info.ID != myEvent.ID)
        {
            return;
        }
        _missionHint.SetActive(myEvent.EnableHighlight);
    }

    private void EnableButton()
    {
        if (_locked == true)
        {
            return;
        }
        _group.interactable = true;
        _group.blocksRaycasts = true;
        _group.alpha = 1;
    }

    /// <summary>
    /// Alpha stays 1, so a disabled button looks the same apart from the blocker and sign objects
    /// shown beside it.
    /// </summary>
    private void DisableButton()
    {
        _group.interactable = false;
        _group.blocksRaycasts = false;
        _group.alpha = 1;
    }

    /// <summary>
    /// Runs every frame and checks, in order, shelter fit, reputation availability and funds. The
    /// first failing check shows its blocker, disables the button and returns. The blockers of
    /// later checks keep whatever state they had.
    /// </summary>
    public void UpdateState()
    {
        if (!IsInCompatibleShelter())
        {
            if (!_shelterTypeBlocker.activeInHierarchy)
            {
                _shelterTypeBlocker.SetActive(true);
            }

            DisableButton();
            return;
        }
        else
        {
            if (_shelterTypeBlocker.activeInHierarchy)
            {
                _shelterTypeBlocker.SetActive(false);
            }
        }

        if (!_shelterDatabase.Available(_info, _buildMode.CurrentShelter))
        {
            if (!_reputationBlockade.activeInHierarchy)
            {
                _reputationBlockade.SetActive(true);
            }

            DisableButton();
            return;
        }
        else
        {
            if (_reputationBlockade.activeInHierarchy)
            {
                _reputationBlockade.SetActive(false);
            }
        }

        if (!_funds.AbleToPay(_cost))
        {
            DisableButton();
            _noMoneySign.SetActive(true);
            return;
        }

        // Has no effect while mission-locked, because of the _locked guard in EnableButton.
        EnableButton();
        _noMoneySign.SetActive(false);
    }

    public bool AbleToPayFor => _funds.AbleToPay(_cost);

    /// <summary>
    /// Returns the BuildingType enum as an int. It is None when no info is cached or the item has
    /// no Building component.
    /// </summary>
    public int BuildingType()
    {
        if (_info == null)
        {
            return (int)global::BuildingType.None;
        }

        Building building;
        bool success = _info.TryGetComponent(out building);
        if (success)
        {
            return (int)building.BuildingType;
        }

        return (int)global::BuildingType.None;
    }

    /// <summary>
    /// This and ReputationLevel fall back to 10000 when _info is null, for example after a failed
    /// DLC check.
    /// </summary>
    public int BuildingLevel()
    {
        if (_info == null)
        {
            return 10000;
        }
        return _info.Level;
    }

    public int ReputationLevel()
    {
        if (_info == null)
        {
            return 10000;
        }

        return _info.ReputationUnlockLevel;
    }

    public bool TooLowReputation()
    {
        return !_shelterDatabase.Available(_info, _buildMode.CurrentShelter);
    }

    public int Function()
    {
        if (_info == null)
        {
            return ((int)ModuleFunctionType.Default);
        }
        return ((int)_info.Function);
    }

    private void RefreshCurrentCost(ToggleFurnishedBuildingsEvent myEvent)
    {
        RefreshCurrentCost(myEvent.Enable);
    }

    /// <summary>
    /// The parameter is not read. The cost always uses BuildMode's current FurnishedBuildings flag
    /// and the difficulty price multiplier.
    /// </summary>
    private void RefreshCurrentCost(bool furnishModeEnabled)
    {
        _cost = _itemToBuy.BuildingCurrentCost(_items, _buildMode.FurnishedBuildings, _gameDifficulty.PriceMultiplier, true);

        // For example, a cost of 250 shows as "❤250".
        _costLabel.text = string.Format("❤{0}", _cost);
    }

    private void InitiateShelterBlockers()
    {
        // The function icon shows for any function value other than 0 (Default, when info is
        // missing).
        _functionIcon.SetActive(Function() != 0);

        // When the blocker is not assigned, it is looked up in the children, including inactive
        // ones, through the AnotherShelterBlockade marker. The horse and dog/cat sub-blockers are
        // then looked up beneath it.
        if (_shelterTypeBlocker == null)
        {
            AnotherShelterBlockade blockade = transform.GetComponentInChildren<AnotherShelterBlockade>(true);
            _shelterTypeBlocker = blockade != null ? blockade.gameObject : null;
            if (_shelterTypeBlocker == null)
            {
                Debug.LogError("Couldn't find object \"Another Shelter Blockade\" of \"" + name + "\".");
            }
            else
            {
                if (_shelterTypeBlockerHorse == null)
                {
                    _shelterTypeBlockerHorse = _shelterTypeBlocker.GetComponentInChildren<HorseShelterBlockade>(true).gameObject;
                }
                if (_shelterTypeBlockerDogCat == null)
                {
                    _shelterTypeBlockerDogCat = _shelterTypeBlocker.GetComponentInChildren<MainShelterBlockade>(true).gameObject;
                }
            }
        }

        CheckAndSetupShelterBlockers();
    }

    private void CheckAndSetupShelterBlockers()
    {
        // Buildings take their shelters straight from their DestinedShelter flags. Other items
        // derive them from their Furniture compatibility list.
        if (_info.Type == ItemType.Building)
        {
            CheckShelterBlockersForBuildings();
        }
        else
        {
            CheckShelterBlockersForFurniture();
        }

        SetupShelterBlockers();
    }

    private void CheckShelterBlockersForBuildings()
    {
        // Both sub-blockers are required. Without them _compatibleShelter stays 0, so
        // IsInCompatibleShelter is false for any current shelter with a set bit.
        if (_shelterTypeBlockerDogCat == null || _shelterTypeBlockerHorse == null)
        {
            return;
        }

        if (_info.DestinedShelter.HasFlag(DestinedShelter.HorseShelter))
        {
            _compatibleShelter |= ShelterName.Horses;
        }
        if (_info.DestinedShelter.HasFlag(DestinedShelter.MainShelter))
        {
            _compatibleShelter |= ShelterName.Main;
        }
    }

    private void CheckShelterBlockersForFurniture()
    {
        if (_shelterTypeBlockerDogCat == null || _shelterTypeBlockerHorse == null)
        {
            return;
        }

        bool foundFurnitureComponent = _info.TryGetComponent(out Furniture furnitureComponent);

        if (!foundFurnitureComponent)
        {
            return;
        }

        // The washing station is special-cased to fit the horse shelter only.
        if (_info.ID == ItemID.Furniture_WashingStation)
        {
            _compatibleShelter |= ShelterName.Horses;
            return;
        }

        ItemID[] compatibleBuildings = furnitureComponent.GetCompatibleBuildings();

        // Counts as fitting both shelters only when ANY is the sole entry, or when Outside or
        // OutsideDecor appears anywhere. For example, [ANY, X] does not qualify, and X alone
        // decides below.
        if ((compatibleBuildings.Length == 1 && compatibleBuildings.Contains(ItemID.ANY)) ||
             compatibleBuildings.Contains(ItemID.Outside) ||
             compatibleBuildings.Contains(ItemID.OutsideDecor))
        {
            _compatibleShelter |= ShelterName.Horses;
            _compatibleShelter |= ShelterName.Main;
            return;
        }

        foreach (ItemID buildingID in compatibleBuildings)
        {
            // Skips placeholders and any ID whose enum name contains "unused" in any letter case.
            if (buildingID.ToString().ToLower().Contains("unused") ||
                buildingID == ItemID.UNASSIGNED ||
                buildingID == ItemID.ANY ||
                buildingID == ItemID.Outside ||
                buildingID == ItemID.OutsideDecor)
            {
                continue;
            }

            // The shelters of each compatible building prefab are merged into the flags.
            bool foundBuildingComponent = _items.GetPrefab(buildingID).TryGetComponent(out Building building);
            if (!foundBuildingComponent)
            {
                continue;
            }

            if (building.Info.DestinedShelter.HasFlag(DestinedShelter.MainShelter))
            {
                _compatibleShelter |= ShelterName.Main;
            }
            if (building.Info.DestinedShelter.HasFlag(DestinedShelter.HorseShelter))
            {
                _compatibleShelter |= ShelterName.Horses;
            }
        }
    }

    /// <summary>
    /// Only an item that fits exactly one shelter switches the two blocker variants. An item
    /// fitting both or neither leaves them unchanged.
    /// </summary>
    private void SetupShelterBlockers()
    {
        if (!_compatibleShelter.HasFlag(ShelterName.Horses) &&
            _compatibleShelter.HasFlag(ShelterName.Main))
        {
            _shelterTypeBlockerDogCat.SetActive(true);
            _shelterTypeBlockerHorse.SetActive(false);
            return;
        }
        if (!_compatibleShelter.HasFlag(ShelterName.Main) &&
            _compatibleShelter.HasFlag(ShelterName.Horses))
        {
            _shelterTypeBlockerDogCat.SetActive(false);
            _shelterTypeBlockerHorse.SetActive(true);
        }
    }

    /// <summary>
    /// HasFlag is true only when every bit of the current shelter is set in the computed flags.
    /// </summary>
    public bool IsInCompatibleShelter()
    {
        return _compatibleShelter.HasFlag(_buildMode.CurrentShelter);
    }

    /// <summary>
    /// When the DLC is missing, _info is cleared, so later CheckDLC calls also return false, and
    /// the object is deactivated.
    /// </summary>
    private bool CheckDLC()
    {
        if (_info == null) return false;

        if (!_dlcManager.IsDLCAvailable(_info.DLC))
        {
            _info = null;
            gameObject.SetActive(false);
            return false;
        }

        return true;
    }
}
