/*
 * Fills the computer shop's scrolling list with one panel per item of the browsed category, or
 * with expansion ticket buttons in free play. Each Generate method clears the list, builds panels,
 * sets the category caption and records the category, so reopening the shop or picking a new
 * animal-type query rebuilds the same view. GeneratePanels drops items that can't be bought, need
 * a missing DLC or fail the query. It then sorts the rest into ordinary, reputation-locked and
 * sold-out panels using the shared ComputerSetting filter and shelter data. Filter events rebuild
 * the list after a short delay.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class ComputerShopList : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private GameObject _shopScreen;
    [SerializeField] private Transform _panelParent;
    [SerializeField] private ComputerProductInfoScreen _computerProductInfoScreen;
    [SerializeField] private int[] _ticketCosts = new int[5];
    [SerializeField] private ExpandTicketBuyButton _ticketBuyButton;
    [SerializeField] private Localize _categoryLocalize;
    [SerializeField] private QueryDropdown _queryDropdown;

    [Inject] private readonly DiContainer _container;
    [Inject] private readonly ItemsFiles _itemsDatabase;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ComputerSetting _computerSetting;
    [Inject] private readonly GameDifficulty _gameDifficulty;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly DLCManager _dlc;
    [Inject] private readonly ExpandTicketsDatabase _expandTickets;

    private List<GameObject> _panels = new List<GameObject>();
    private AnimalTypeFilter _shopQuery;

    private ComputerCartManager _cart;
    /// <summary>
    /// Holds the last type passed to GeneratePanels; after the Other category it holds
    /// ItemType.Other, which ResetPanel maps back to all three of that category's types.
    /// </summary>
    private ItemType _actualItemType;
    /// <summary>
    /// ShopCategory.None opens the food list in OpenBrowsedCategory.
    /// </summary>
    private ShopCategory _browsedCategory;
    private ComputerManager _computer;

    private void OnEnable()
    {
        _signalBus.Subscribe<ShowHideItemsByIDInShopEvent>(SetFilter);

        if (_queryDropdown != null)
        {
            _queryDropdown.OnAnimalTypeFilterSet.AddListener(SetQueryFilter);
        }
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ShowHideItemsByIDInShopEvent>(SetFilter);

        if (_queryDropdown != null)
        {
            _queryDropdown.OnAnimalTypeFilterSet.RemoveListener(SetQueryFilter);
        }
    }
    private void Start()
    {
        _computer = GetComponent<ComputerManager>();
        _cart = GetComponent<ComputerCartManager>();
    }

    private void SetFilter(ShowHideItemsByIDInShopEvent myEvent)
    {
        if (myEvent.ID == ItemID.UNASSIGNED)
        {
            return;
        }

        // The rebuild is deferred by 0.1 s so it runs after every handler of the same event,
        // including ComputerSetting's update of the filter it reads.
        Invoke(nameof(ResetPanel), 0.1f);
    }

    public void SetQueryFilter(AnimalTypeFilter query)
    {
        // A None query stores 0; Enum.HasFlag with a zero value is true for every item, so
        // FitsQuery then lets all items through.
        if (query == AnimalTypeFilter.None)
        {            
            _shopQuery = 0;
        }
        else
        {
            _shopQuery = query;
        }
        SetCategoryAfterQuery();
    }
    private void SetCategoryAfterQuery()
    {
        if(_browsedCategory == ShopCategory.ExtensionTicket)
        {
            GenerateExpandTicketsPanel();
            return;
        }

        ResetPanel();
    }   

    private void ResetPanel()
    {
        // Nothing is rebuilt before the first category has been generated. Accessorie,
        // CleaningTool and Other share one category, so any of them rebuilds all three in the same
        // order as GenerateOtherPanels.
        if (_actualItemType != ItemType.None)
        {
            if (_actualItemType == ItemType.Accessorie || _actualItemType == ItemType.Other || _actualItemType == ItemType.CleaningTool)
            {
                GeneratePanels(ItemType.Accessorie);
                GeneratePanels(ItemType.CleaningTool, true);
                GeneratePanels(ItemType.Other, true);
            }
            else
            {
                GeneratePanels(_actualItemType);
            }
        }
    }
    private void OpenBrowsedCategory()
    {
        switch (_browsedCategory)
        {
            case ShopCategory.None:
                GenerateFoodPanels();
            break;
            case ShopCategory.Medical:
                GenerateMedicinePanels();
            break;
            case ShopCategory.Decoration:
                GenerateDecorationsPanels();
            break;
            case ShopCategory.Food:
                GenerateFoodPanels();
            break;
            case ShopCategory.Toy:
                GenerateToysPanels();
            break;
            case ShopCategory.Higiene:
                GenerateHygienePanels();
            break;
            case ShopCategory.ExtensionTicket:
                GenerateExpandTicketsPanel();
            break;
            case ShopCategory.Other:
                GenerateOtherPanels();
            break;
        }
    }
    public void GeneratePanelOnOpened()
    {
        OpenBrowsedCategory();
    }
    public void GenerateMedicinePanels()
    {
        GeneratePanels(ItemType.Medical);
        SetCategoryText(TranslationKeys.CategoryMedicine);
        _browsedCategory = ShopCategory.Medical;
    }
    public void GenerateDecorationsPanels()
    {
        GeneratePanels(ItemType.Decoration);
        SetCategoryText(TranslationKeys.CategoryDecorations);
        _browsedCategory = ShopCategory.Decoration;
    }
    public void GenerateFoodPanels()
    {
        GeneratePanels(ItemType.Food);
        SetCategoryText(TranslationKeys.CategoryFood);
        _browsedCategory = ShopCategory.Food;
     }
    public void GenerateToysPanels()
    {
        GeneratePanels(ItemType.Toy);
        SetCategoryText(TranslationKeys.CategoryToys);
        _browsedCategory = ShopCategory.Toy;
    }
    public void GenerateHygienePanels()
    {
        GeneratePanels(ItemType.Higiene);
        SetCategoryText(TranslationKeys.CategoryHygine);
        _browsedCategory = ShopCategory.Higiene;
    }
    public void GenerateOtherPanels()
    {
        GeneratePanels(ItemType.Accessorie);
        GeneratePanels(ItemType.CleaningTool, true);
        GeneratePanels(ItemType.Other, true);
        SetCategoryText(TranslationKeys.CategoryOther);
        _browsedCategory = ShopCategory.Other;
    }
    public void GenerateExpandTicketsPanel()
    {
        ClearListOfPanels();
        SetCategoryText(TranslationKeys.CategoryExpandTickets);
        CreateExpandTicketButtons();
        _browsedCategory = ShopCategory.ExtensionTicket;
    }
    public void SetCategoryText(string term)
    {
        _categoryLocalize.SetTerm(term);
    }

    /// <summary>
    /// doNotclear appends to the current list, which lets the Other category show three types one
    /// after another.
    /// </summary>
    public void GeneratePanels(ItemType type, bool doNotclear = false)
    {
        _actualItemType = type;

        if (!doNotclear)
        {
            ClearListOfPanels();
        }

        // Sorting by translated name makes the order follow the current language; the stable sorts
        // below keep this order within each reputation level and among sold-out items.
        List<Item> items = _itemsDatabase.GetListOfAllItemsOfType(type)
            .OrderBy(item => TranslationKeys.Translate(TranslationKeys.GetItemNameKeyFromID(item.Id))).ToList();

        List<Item> availableItems = new List<Item>();
        List<Item> unavailableItems = new List<Item>();

        foreach (Item item in items)
        {
            if (item == null)
            {
                Debug.LogException(new Exception("There's a null item in items database of type " + type), this);
                continue;
            }

            if (!item.Buyable)
            {
                continue;
            }

            if (!_dlc.IsDLCAvailable(item.AvaliableInDLC))
            {
                continue;
            }

            if (!FitsQuery(item))
            {
                continue;
            }

            // if player is using the filter and this item is in the filter
            if (_computerSetting.Filter.Count > 0)
            {
                FilteredItem filterItem = _computerSetting.GetFilteredItem(item.Id);

                // An entry set to ForceToUnlock passes on even when LOCK_EVERYTHING is present;
                // only Lock entries mark the item sold here.
                if (filterItem != null)
                {
                    if (filterItem.LockState == LockState.Lock)
                    {
                        unavailableItems.Add(item); //add unavailable items to list
                        continue;
                    }
                }
                // If player board is locked by default and item is not force to unlock 
                else
                {
                    // An item without its own entry is locked only when the LOCK_EVERYTHING marker
                    // is in the filter.
                    FilteredItem item0 = _computerSetting.GetFilteredItem(ItemID.LOCK_EVERYTHING);

                    if (item0 != null)
                    {
                        unavailableItems.Add(item); //add unavailable items to list
                        continue;
                    }
                }
            }

            // items without an assigned prefab are listed as unavailable
            if (_itemsDatabase.GetPrefab(item.Id) == null)
            {
                unavailableItems.Add(item); //add unavailable items to list
                continue;
            }

            // Items above the shelter's reached reputation go to a separate list and get panels
            // showing the required level instead of being marked sold.
            if (!_shelterDatabase.Available(item.ReputationLevelUnlock, _computer.GetItemInfo().LocationChecker.ShelterName))
            {
                if (!_shelterDatabase.Available(item.ReputationLevelUnlock, _computer.GetItemInfo().LocationChecker.ShelterName))
                {
                    availableItems.Add(item); //add available items to list with unreached reputation
                    continue;
                }
            }

            // The tablet counts as sold out once the shelter database reports it available.
            if (IsOneOfSoldOutItems(item))
            {
                unavailableItems.Add(item);
                continue;
            }

            // Ordinary items get their panel right away, so they appear before the
            // reputation-locked and sold-out panels added after the loop.
            CreatePanel(item, type);
        }

        //sort items after reputation level
        availableItems = availableItems.OrderBy(item => item.ReputationLevelUnlock).ToList();

        foreach (Item item in availableItems)
        {
            CreatePanel(item, type).SetAsUnavailable(item.ReputationLevelUnlock);
        }

        foreach (Item item in unavailableItems)
        {
            CreatePanel(item, type).SetAsSold();
        }
    }
    private bool IsOneOfSoldOutItems(Item item)
    {
        if (_shelterDatabase.TabletAvailable)
        {
            if (item.Id == ItemID.Other_Tablet) return true;
        }        

        return false;
    }
    private bool FitsQuery(Item item)
    {
        // An item passes when its flags contain every flag of the current query or when it has no
        // query flags; with a two-flag query, an item carrying only one of those flags fails.
        return (item.QueryFilter.HasFlag(_shopQuery)) || item.QueryFilter == AnimalTypeFilter.None;
    }

    private ComputerItemPanel CreatePanel(Item item, ItemType type)
    {
        // Panels come from the DI container so their injected fields are filled, and each one is
        // tracked in _panels for ClearListOfPanels.
        ComputerItemPanel panel = _container.InstantiatePrefab(_panel, _panelParent).GetComponent<ComputerItemPanel>();

        panel.gameObject.SetActive(true);

        panel.Initialize(type, item);

        panel.Button.onClick.AddListener(() => OpenItemInfoScreen(panel));

        panel.ShowDLCObjects.Initialize();
        panel.ShowDLCObjects.ShowObjects(item.AvaliableInDLC);

        _panels.Add(panel.gameObject);

        return panel;
    }

    private bool IsItemAvailable(ItemInfo info, Item item)
    {
        if (!_shelterDatabase.Available(info.ReputationUnlockLevel, _computer.GetItemInfo().LocationChecker.ShelterName))
        {
            return false;
        }

        if (!_dlc.IsDLCAvailable(item.AvaliableInDLC))
        {
            return false;
        }

        return true;
    }

    private void ClearListOfPanels()
    {
        // Walks backwards so RemoveAt doesn't shift entries still to be visited; panels not active
        // in the hierarchy are neither destroyed nor removed.
        for (int i = _panels.Count - 1; i > -1; i--)
        {
            if (_panels[i].activeInHierarchy)
            {
                Destroy(_panels[i]);
                _panels.RemoveAt(i);
            }
        }
    }

    private void OpenItemInfoScreen(ComputerItemPanel item)
    {
        // The price shown is the item cost times the difficulty multiplier, truncated: a cost of
        // 15 at 1.5 gives 22.
        _computerProductInfoScreen.SetData(item.Type, item.Id, item.Icon.sprite, TranslationKeys.GetItemNameKeyFromID(item.Id), 
            TranslationKeys.GetDescriptionKeyItemFromID(item.Id), (int)(item.Item.Cost * _gameDifficulty.PriceMultiplier), _shopScreen);

        _computerProductInfoScreen.gameObject.SetActive(true);
        _shopScreen.SetActive(false);
    }
    private void CreateExpandTicketButtons()
    {
        // Ticket buttons exist only in free play; otherwise the category shows an empty list.
        if (!_gameplaySettings.FreePlay)
        {
            return;
        }
        ShelterName shelterName = _computer.GetItemInfo().LocationChecker.ShelterName;

        ExpandTicketBuyButton[] ticketButtons = new ExpandTicketBuyButton[5];

        // Makes five buttons, one per ticket index 0 to 4, each priced from the matching
        // _ticketCosts entry, so that array needs at least five entries.
        for (int i = 0; i < 5; i++)
        {
            ExpandTicketBuyButton panel = _container.InstantiatePrefab(_ticketBuyButton, _panelParent).GetComponent<ExpandTicketBuyButton>();

            panel.gameObject.SetActive(true);

            _panels.Add(panel.gameObject);

            panel.Initialize(i, _ticketCosts[i], shelterName);
            ticketButtons[i] = panel;
        }
        // Bought ticket IDs are used as indexes into the five buttons, so each must lie between 0
        // and 4.
        for (int i = 0; i < _expandTickets.GetBoughtTicketIDs(shelterName).Count; i++)
        {
            ticketButtons[_expandTickets.GetBoughtTicketIDs(shelterName)[i]].SetAsBought();
        }
    }
}
