/*
 * Runs the menu that opens when the player interacts with a package of bought items. An
 * OpenItemMenuEvent with Enabled set switches input to the UI map, starts the package interaction,
 * and builds one clickable panel per bought item. Clicking a panel removes that item from the
 * package, spawns it above the package, and hands it to the player. TakeItemsToEQ instead moves
 * items into equipment slots. Close undoes everything and clears _package, which every other
 * method relies on being set while the menu is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class InteractWithPackageUI : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject(Optional = true)] private readonly PlayerHandle _player;
    [Inject] private readonly ItemsFiles _itemsDatabase = default;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly WarehouseManager _warehouse;
    [Inject] private readonly GameTimeController _timeController;

    [SerializeField] private GameObject _menuObject = default;
    [SerializeField] private GameObject _panel = default;
    [SerializeField] private Transform _panelParent = default;

    [SerializeField] private Button _equipAll;

    [SerializeField] private Animator _windowAnimator;
    private const string _hideKey = "Hide";

    private List<GameObject> _panels = new List<GameObject>();
    private Package _package;

    private void OnEnable()
    {
        _signalBus.Subscribe<OpenItemMenuEvent>(ShowMenu);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<OpenItemMenuEvent>(ShowMenu);
    }

    private void Update()
    {
        // While game time is stopped, exit input is ignored, so the menu cannot be closed from
        // here.
        if(_timeController.TimeIsStopped())
        {
            return;
        }

        InputListener();
    }

    private void InputListener()
    {
        if (_inputData.ExitUIPressed)
        {
            if (_menuObject.activeSelf)
            {
                Close();
            }
        }
    }

    private void ShowMenu(OpenItemMenuEvent value)
    {
        //Cursor
        _signalBus.Fire(new ChangeCursorUIEvent { Cursor = CursorUIType.Normal });
        // The disabled branch is also reached from Close, which fires the same event type. It only
        // tears down panels and plays the hide animation, without touching _package.
        if (value.Enabled)
        {
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
            _package = value.Package;
            _package.InteractionStarted();
            GeneratePanels();
            _menuObject.SetActive(value.Enabled);
        }
        else
        {
            ClearListOfPanels();
            _windowAnimator.SetTrigger(_hideKey);
        }
    }

    private void GeneratePanels()
    {
        ClearListOfPanels();

        // Computed before the panels are built, from the package contents at opening time.
        _equipAll.interactable = AbleToGetAnyItemToEQ();

        foreach (ItemType type in _package.GetDictionary().Keys)
        {
            if (_package.GetDictionary().ContainsKey(type))
            {
                foreach (BoughtItem item in _package.GetDictionary()[type])
                {
                    var Panel = Instantiate(_panel, _panelParent).GetComponent<ComputerItemPanel>();
                    Panel.gameObject.SetActive(true);

                    GameObject itemPrefab = _itemsDatabase.GetPrefab(item.Id);
                    if (itemPrefab == null)
                    {
                        Debug.LogError("brak itemprefab");
                        // A missing prefab or panel stops building entirely, so items after it get
                        // no panel.
                        return;
                    }
                    if (Panel == null)
                    {
                        Debug.LogError("brak panela");
                        return;
                    }

                    Panel.Name.SetTerm(TranslationKeys.GetItemNameKeyFromID(item.Id));
                    Panel.Type = type;
                    Panel.Id = item.Id;
                    Panel.Icon.sprite = _itemsDatabase.GetItem(item.Id).Icon;
                    Panel.Amount.text = item.Amount.ToString();

                    var button = Panel.gameObject.GetComponent<Button>();

                    button.onClick.RemoveAllListeners();
                    // Listener order matters. SpawnItem with autoPickup calls Close, which nulls
                    // _package, so the product must be removed first.
                    button.onClick.AddListener(() => RemoveProductFromDatabase(Panel.Type, item.Id));
                    button.onClick.AddListener(() => SpawnItem(itemPrefab, item.Id, true));

                    _panels.Add(Panel.gameObject);
                }
            }
        }
    }

    private void RemoveProductFromDatabase(ItemType type, ItemID id)
    {
        _package.RemoveProduct(type, id);
    }

    private Interactable SpawnItem(GameObject ItemPrefab, ItemID id, bool autoPickup)
    {
        // Instantiating through the DiContainer lets Zenject inject into the spawned item. It
        // appears one unit above the package.
        var prefab = _diContainer.InstantiatePrefab(ItemPrefab, _package.transform.position + Vector3.up, default(Quaternion), null).GetComponent<Interactable>();

        prefab.transform.rotation = _player.GetFinalRotation(prefab);
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.TakeFromPackage, Id = id});
        // Auto-pickup closes the menu first, then puts the item in the player's hands and
        // immediately calls PressedToDrop.
        if (autoPickup)
        {
            Close();
            _player.PickUp(prefab, false, false);
            _player.PressedToDrop();
            return prefab;
        }
        else
        {
            return prefab;
        }
    }

    public void TakeItemsToEQ()
    {
        List<BoughtItem> boughtItems = _package.GetBoughtItems();

        // Walks the items backwards and sends each one through EquipToProperSlotEvent while any
        // slot type has room. If item.Amount is still above zero after RemoveProduct, i++ cancels
        // the loop's i--, so the same entry is handled again for the next unit. When no slot fits,
        // the warehouse slots are refreshed and checked once more. If there is still no room, the
        // loop stops and the remaining items stay in the package.
        for (int i = boughtItems.Count - 1; i >= 0; i--)
        {
            BoughtItem item = boughtItems[i];

            if (_equipment.ThereIsEmptySlotFor(item.Id, EQSlotType.Scrollable) ||
                _equipment.ThereIsEmptySlotFor(item.Id, EQSlotType.Backpack) ||
                _equipment.ThereIsEmptySlotFor(item.Id, EQSlotType.Warehouse))
            {
                _package.RemoveProduct(item);

                GameObject prefab = _itemsDatabase.GetPrefab(item.Id);
                _signalBus.Fire(new EquipToProperSlotEvent { Interactable = SpawnItem(prefab, item.Id, false) });

                if (item.Amount > 0)
                {
                    i++;
                }

                continue;
            }

            _warehouse.RefreshSlots();

            if (_equipment.ThereIsEmptySlotFor(item.Id, EQSlotType.Warehouse))
            {
                _package.RemoveProduct(item);

                GameObject prefab = _itemsDatabase.GetPrefab(item.Id);
                _signalBus.Fire(new EquipToProperSlotEvent { Interactable = SpawnItem(prefab, item.Id, false) });

                if (item.Amount > 0)
                {
                    i++;
                }
            }
            else
            {
                break;
            }
        }

        Close();
    }

    private void ClearListOfPanels()
    {
        // Runs backwards so that RemoveAt does not shift the entries still to be visited.
        for (int i = _panels.Count - 1; i > -1; i--)
        {
            Destroy(_panels[i]);
            _panels.RemoveAt(i);
        }
    }

    /// <summary>
    /// Fires the closing events in order: menu hidden, player unblocked, cursor hidden, previous
    /// input map restored. Then it ends the package interaction. _package is null afterwards, so
    /// calling Close a second time without reopening would fail on _package.
    /// </summary>
    public void Close()
    {
        _player.UnlockInteractions();
        _signalBus.Fire(new OpenItemMenuEvent { Enabled = false });
        _signalBus.Fire(new BlockPlayerEvent(false, _package, false));
        _signalBus.Fire(new ChangeCursorUIEvent { Cursor = CursorUIType.Hidden });
        _signalBus.Fire(new UndoInputActionMapEvent(this));
        _package.InteractionFinished();
        _package = null;
    }

    /// <summary>
    /// For each item type, only the first item is tested against the Scrollable slot. A fit returns
    /// true at once; a miss skips to the next type.
    /// </summary>
    private bool AbleToGetAnyItemToEQ()
    {
        foreach (ItemType type in _package.GetDictionary().Keys)
        {
            if (_package.GetDictionary().ContainsKey(type))
            {
                foreach (BoughtItem item in _package.GetDictionary()[type])
                {
                    if (!_equipment.ThereIsEmptySlotFor(item.Id, EQSlotType.Scrollable))
                    {
                        break;
                    }

                    return true;
                }
            }
        }

        return false;
    }
}
