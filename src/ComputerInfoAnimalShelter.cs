/*
 * Fills the computer's shelter info screen with funds figures, cleanliness, reputation stars and
 * progress, and a row of icons for built modules. While enabled it listens for funds, reputation,
 * cleanliness and module-build signals. OnEnable also requests a cleanliness count and draws funds
 * and reputation right away, so the screen is current when it opens. Reputation and cleanliness
 * events name a shelter and are ignored unless it is the shelter this computer is in.
 * _buildingsAvailable keeps one icon per module function, and icons are created, counted or
 * destroyed as modules are built or removed.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;

public class ComputerInfoAnimalShelter : MonoBehaviour
{
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly GameplaySettings _gameplaySettings;

    [SerializeField] private TextMeshProUGUI _money;
    [SerializeField] private TextMeshProUGUI _donation;
    [SerializeField] private TextMeshProUGUI _toPay;
    [SerializeField] private TextMeshProUGUI _lastPayment;
    [SerializeField] private TextMeshProUGUI _cleanlinessText;
    [SerializeField] private TextMeshProUGUI[] _shopMoneyText;
    [SerializeField] private Slider _cleanlinesSlider;

    [SerializeField] private Transform _availableBuildingsLayout;
    [SerializeField] private BuildingAvailableIcon _buildingIconPrefab;
    /// <summary>
    /// Maps module functions to icon textures; a function missing here gets no icon and logs an
    /// error.
    /// </summary>
    [SerializeField] private List<BuildingIconInfo> buildingIconInfo = new List<BuildingIconInfo>();
    [SerializeField] private ComputerManager _computer;

    [Header("Reputation")]
    [SerializeField] Slider _experienceSlider;
    [SerializeField] TextMeshProUGUI _reputationText;
    [SerializeField] Transform _starsParent;
    [SerializeField] List<ReputationStar> _stars = new List<ReputationStar>();

    private List<BuildingAvailableIcon> _buildingsAvailable = new List<BuildingAvailableIcon>();
    /// <summary>
    /// Font sizes for the reputation text: the smaller one is used inside the progress slider, the
    /// larger one at top level.
    /// </summary>
    private const float _repTextSize = 13;
    private const float _repTextMaxSize = 20;

    [Inject] readonly ShelterDatabase _database;
    [Inject] readonly ReputationManager _reputation;
    [Inject] readonly FundsManager _fundsManager;

    private void Start()
    {
    }

    private void InitializeReputation()
    {
        // A star list already filled in the inspector is kept; otherwise every child of
        // _starsParent is taken as a star, in child order.
        if (_stars.Count > 0) return;

        for (int i = 0; i < _starsParent.childCount; i++)
        {
            _stars.Add(_starsParent.GetChild(i).GetComponent<ReputationStar>());
        }
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateAccountStateEvent>(UpdateMoneyText);
        _signalBus.Subscribe<RefreshShelterReputationEvent>(UpdateReputationText);
        // Subscribed before the count is asked for, so the reply sent during this Fire is received
        // here.
        _signalBus.Subscribe<RefreshShelterCleanlinessStatisticsEvent>(UpdateCleanlinessText);
        _signalBus.Fire(new CountShelterCleanlinessEvent());
        _signalBus.Subscribe<ModuleBuildEvent>(SetBuildingsAvailableness);
        InitializeReputation();

        UpdateMoneyText();
        // Draws the current reputation at once instead of waiting for the next refresh signal.
        UpdateReputationText(_reputation.ReputationInfo(GetShelterName(), true));
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateAccountStateEvent>(UpdateMoneyText);
        _signalBus.Unsubscribe<RefreshShelterReputationEvent>(UpdateReputationText);
        _signalBus.Unsubscribe<RefreshShelterCleanlinessStatisticsEvent>(UpdateCleanlinessText);
        _signalBus.Unsubscribe<ModuleBuildEvent>(SetBuildingsAvailableness);
    }

    private void UpdateMoneyText()
    {
        // Numbers are shown as plain integers, and every shop money text shows the available
        // funds.
        _money.text = "" + _fundsManager.AvailableFunds;
        _donation.text = "" + _fundsManager.ReceivedFunds;
        _toPay.text = "" + _fundsManager.Remittance;
        _lastPayment.text = "" + _fundsManager.Paid;

        foreach(var text in _shopMoneyText)
            text.text = "" + _fundsManager.AvailableFunds;
    }

    private void UpdateReputationText([NotNull]RefreshShelterReputationEvent myEvent)
    {
        if (myEvent == null) return;
        // Reputation events for other shelters are ignored.
        if (myEvent.ShelterName != GetShelterName()) return;
        
        bool IsStarNotAvailable(int i)
        {
  		// Edition caps: demo shows every star as unavailable, prologue allows only the first star,
  		// beta allows the first four.
  		if(_gameplaySettings.IsDemo && i >= 0) return true;
  		if (_gameplaySettings.IsPrologue && i >= 1) return true;
  		if (_gameplaySettings.IsBeta && i >= 4) return true;
  		return false;
        }

        // Example with five stars and level 2 in the full game: stars 0 and 1 are filled and stars
        // 2 to 4 are lost.
        for (int i = 0; i < _stars.Count; i++)
        {
                  if (IsStarNotAvailable(i))
                  {
                      _stars[i].NotAvailable();
                  }
                  else if (i < myEvent.Level)
                  {
                      _stars[i].FillStar();
                  }
                  else
                  {
                      _stars[i].LoseStar();
                  }
        }

        // At the top level the slider is hidden and the text moves out to the slider's parent,
        // showing only the current value at the larger size.
        if (myEvent.Level == _stars.Count)
        {
            _experienceSlider.gameObject.SetActive(false);
            _reputationText.transform.SetParent(_experienceSlider.transform.parent);
            _reputationText.text = StringFormatter.ToThousands(
                myEvent.Value);
            _reputationText.fontSize = _repTextMaxSize;
            return;
        }

        // Below the top level the text goes back inside the slider and shows the value over the
        // level's maximum at the smaller size.
        _experienceSlider.gameObject.SetActive(true);
        _experienceSlider.minValue = myEvent.Min;
        _experienceSlider.maxValue = myEvent.Max;
        _experienceSlider.value = myEvent.Value;
        _reputationText.transform.SetParent(_experienceSlider.transform);
        _reputationText.text = StringFormatter.ToThousands(
                myEvent.Value)
            + "/" + StringFormatter.ToThousands(myEvent.Max);
        _reputationText.fontSize = _repTextSize;
    }

    private void SetBuildingsAvailableness(ModuleBuildEvent myEvent)
    {
        ModuleFunctionType type = myEvent.Function;

        // For cage and stall modules, the count comes from the shelter database and the icon
        // amount is set outright, whether the event is a build or a removal.
        if (myEvent.Function == ModuleFunctionType.CatCage || myEvent.Function == ModuleFunctionType.DogCage || myEvent.Function == ModuleFunctionType.KittenCage
            || myEvent.Function == ModuleFunctionType.PuppyCage || myEvent.Function == ModuleFunctionType.HorseStall)
        {
            if (!FunctionAlreadyAvailable(type)) SetBuildingAvailable(type);
            SetAmountOfBuildingIcon(type, _database.GetNumberOfModulesOfType(type, _computer.GetItemInfo().LocationChecker.ShelterName));
            return;
        }

        // Other functions are tracked by counting events, one per build or removal.
        if (type == ModuleFunctionType.Default) return;

        if (myEvent.Built)
        {
            // The first build creates the icon; later builds raise its amount by one.
            if (FunctionAlreadyAvailable(type)) AddAmountToBuildingIcon(type, 1);
            else SetBuildingAvailable(type);
        }

        if (!myEvent.Built)
        {
            // A removal lowers the amount; if no icon exists, SetBuildingNotAvailable finds
            // nothing and returns.
            if (FunctionAlreadyAvailable(type)) AddAmountToBuildingIcon(type, -1);
            else SetBuildingNotAvailable(type);
        }
    }

    private void AddAmountToBuildingIcon(ModuleFunctionType function, int value)
    {
        // The callback removes and destroys this icon; BuildingAvailableIcon decides when
        // ChangeAmount invokes it.
        GetIconOfFunctionType(function).ChangeAmount(value, delegate { SetBuildingNotAvailable(function); });
    }

    private void SetAmountOfBuildingIcon(ModuleFunctionType function, int value)
    {
        GetIconOfFunctionType(function).SetAmount(value, delegate { SetBuildingNotAvailable(function); });
    }

    private void SetBuildingAvailable(ModuleFunctionType function)
    {
        BuildingIconInfo info = GetMyIconInfo(function);
        if (info == null) return;
        // Each new icon is appended to the layout and to the list, so the row keeps build order.
        BuildingAvailableIcon icon = Instantiate(_buildingIconPrefab, _availableBuildingsLayout);
        icon.Initialize(info.Icon, function);

        _buildingsAvailable.Add(icon);
    }

    private void SetBuildingNotAvailable(ModuleFunctionType function)
    {
        BuildingAvailableIcon icon = GetIconOfFunctionType(function);
        if (icon == null) return;
        _buildingsAvailable.Remove(icon);
        Destroy(icon.gameObject);
    }

    private BuildingIconInfo GetMyIconInfo(ModuleFunctionType function)
    {
        foreach (var v in buildingIconInfo)
        {
            if (v.Function == function) return v;
        }

        Debug.LogError("Don't know how to handle building of function: " + function
            + " in building available icons");
        return null;
    }

    private BuildingAvailableIcon GetIconOfFunctionType(ModuleFunctionType function)
    {
        if (_buildingsAvailable.Count == 0) return null;

        foreach (var v in _buildingsAvailable)
        {
            // The first icon with a matching function is returned; both build paths create an icon
            // only when this finds none, which keeps one icon per function.
            if (v.CompareFunctionType(function)) return v;
        }

        return null;
    }

    private bool FunctionAlreadyAvailable(ModuleFunctionType function) => GetIconOfFunctionType(function) != null;

    private void UpdateCleanlinessText(RefreshShelterCleanlinessStatisticsEvent value)
    {
        if (GetShelterName() != value.ShelterName) return;
        // The label truncates while the slider keeps the fraction, e.g. 87.9 shows "87%" with the
        // slider at 87.9 out of 100.
        _cleanlinessText.text = ((int)value.Percent).ToString() + "%";
        _cleanlinesSlider.minValue = 0;
        _cleanlinesSlider.maxValue = 100;
        _cleanlinesSlider.value = value.Percent;
    }
    
    /// <summary>
    /// Only fires the request; paying and updating the funds are done by whatever handles the
    /// event.
    /// </summary>
    public void PayOffDebt() => _signalBus.Fire(new PayRemittanceEvent());

    private ShelterName GetShelterName()
    {
        // An unset shelter name is resolved by the location checker before it is read; the return
        // below runs in every case.
        if (_computer.GetItemInfo().LocationChecker.ShelterName == ShelterName.None) _computer.GetItemInfo().LocationChecker.SetShelterName();
            return _computer.GetItemInfo().LocationChecker.ShelterName;
    }
}
