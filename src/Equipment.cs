/*
 * Manages the player's equipment: the slot bar whose selected slot decides the item in hand, the
 * backpack slots and the warehouse slots, all kept in one list of slots. Signals from the bus
 * drive it: slot hover, click and drag, loading and saving, storing a picked-up item and toggling
 * the more-info mode. Update reads input each frame to change the selected slot or scroll within
 * its stack. The selected index `_heldItemSlot` is shared by most methods. Before changing it they
 * hide the current item into its slot, and after changing it they equip the queued item of the new
 * slot and refresh colours and tips. Indices below `_scrollableSlots` are treated as the bar the
 * player can hold from.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

public class Equipment : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly InputData _inputData;
    [Inject] private readonly PlayerHandle _playerHandler;
    [Inject] private readonly SaveLoadGameManager _saveLoad;
    [Inject] private readonly ItemsFiles _items;
    [Inject] private readonly AudioClipDataBase _audioDataBase;
    [Inject] private readonly WarehouseManager _warehouse;
    [Inject] private readonly BuildMode _buildMode;
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly PlayerInfo _playerInfo;
    [Inject] private readonly Logger _logger;
    
    /// <summary>
    /// Every slot index used in this class points into this list. Slot changes only wrap within the
    /// first `_scrollableSlots` entries, so the scrollable slots are expected first. Added slots
    /// are appended at the end.
    /// </summary>
    [SerializeField] List<EQSlot> _slots = new List<EQSlot>();

    [SerializeField] private TextMeshProUGUI _itemInHand;
    [SerializeField] private GameObject _scrollTooltip;
    [SerializeField] private GameObject _tipIcon;

    [SerializeField] private Color _normalColor= Color.gray;
    [SerializeField] private Color _highlightedColor= Color.white;
    [SerializeField] private Color _emptySlotColor= Color.gray;
    [SerializeField] private Color _heldItemColor= Color.green;
    
    [SerializeField] private AudioSource _hidingItemAudioSource;
    [SerializeField] private AudioSource _scrollingAudioSource;
    /// <summary>
    /// When true, hiding an item into its slot plays a sound. Nothing in this class assigns it.
    /// </summary>
    private bool _soundOnHideItem=false;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _content;
    [SerializeField] private GameObject _cantStoreInfo;
    private Canvas _canvas;

    /// <summary>
    /// Number of leading slots that form the selectable bar. Selection wraps within 0 to this value
    /// minus one.
    /// </summary>
    [SerializeField] private int _scrollableSlots = 10;

    [SerializeField] private Image _draggingItem;
    [SerializeField] private GameObject _putAllIntoWarehouseButton;

    [SerializeField] private Transform _scrollableSlotsContainer;
    [SerializeField] private Transform _backpackSlotsContainer;

    private List<Photo> _photos = new List<Photo>();

    /// <summary>
    /// Whether the bar is currently shown by the animator. TryToShow sets it; TurnOffEQ and
    /// RefreshBar clear it.
    /// </summary>
    private bool _shown=false;
    /// <summary>
    /// True while the more-info mode is on. Update then handles only dragging, not slot changes.
    /// </summary>
    private bool _enabled=false;
    /// <summary>
    /// Cleared while the more-info mode is open, so TurnOffEQ cannot hide the bar then.
    /// </summary>
    private bool _canBeClosed=true;
    /// <summary>
    /// Index of the slot under the cursor, or -1 when the cursor is over no slot.
    /// </summary>
    private int _onOverSlot= 0;
    private int _heldItemSlot = 0;

    private void Awake()
    {
        // The parent canvas is cached so CheckCanvas can change its sorting order.
        _canvas = GetComponentInParent<Canvas>();
        _draggingItem.gameObject.SetActive(false);
        foreach (EQSlot slot in _slots)
        {
            slot.Initialize();
        }
        // Unscaled time keeps the bar animating while the game is paused, which the more-info mode
        // allows.
        _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        _content.SetActive(false);
    }

    private void OnEnable()
    {
        // Each subscription here is paired with an unsubscription in OnDisable.
        // ToggleMoreInfoModeReceiverEvent has two handlers, Toggle and CheckIfCanClose.
        _signalBus.Subscribe<LoadToEquipmentItemEvent>(LoadItem);
        _signalBus.Subscribe<FirstLoadGameEvent>(FasterLoad);
        _signalBus.Subscribe<DisposeHeldObjectFromEquipment>(DisposeHeldItem);
        _signalBus.Subscribe<EquipToProperSlotEvent>(EquipToProperSlot);
        _signalBus.Subscribe<PrepareEQToSaveEvent>(Save);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(Toggle);
        _signalBus.Subscribe<EQSlotEnterButtonEvent>(EnteredSlot);
        _signalBus.Subscribe<EQSlotExitButtonEvent>(ExitedSlot);
        _signalBus.Subscribe<EQSlotClickedButtonEvent>(ClickSlot);
        _signalBus.Subscribe<EQSlotStartDraggedButtonEvent>(StartDrag);
        _signalBus.Subscribe<EQSlotEndDraggedButtonEvent>(EndDrag);
        _signalBus.Subscribe<OnComputerModeChangedEvent>(ComputerModeChange);
        _signalBus.Subscribe<SaveSettingsEvent>(RefreshBar);
        _signalBus.Subscribe <LockEqScrolling> (LockEqScroll);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(CheckIfCanClose);
        _signalBus.Subscribe<SetCustomParentsForEqSlots>(ReparentSlots);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<LoadToEquipmentItemEvent>(LoadItem);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(FasterLoad);
        _signalBus.Unsubscribe<DisposeHeldObjectFromEquipment>(DisposeHeldItem);
        _signalBus.Unsubscribe<EquipToProperSlotEvent>(EquipToProperSlot);
        _signalBus.Unsubscribe<PrepareEQToSaveEvent>(Save);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(Toggle);
        _signalBus.Unsubscribe<EQSlotEnterButtonEvent>(EnteredSlot);
        _signalBus.Unsubscribe<EQSlotExitButtonEvent>(ExitedSlot);
        _signalBus.Unsubscribe<EQSlotClickedButtonEvent>(ClickSlot);
        _signalBus.Unsubscribe<EQSlotStartDraggedButtonEvent>(StartDrag);
        _signalBus.Unsubscribe<EQSlotEndDraggedButtonEvent>(EndDrag);
        _signalBus.Unsubscribe<OnComputerModeChangedEvent>(ComputerModeChange);
        _signalBus.Unsubscribe<SaveSettingsEvent>(RefreshBar);
        _signalBus.Unsubscribe <LockEqScrolling> (LockEqScroll);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(CheckIfCanClose);
        _signalBus.Unsubscribe<SetCustomParentsForEqSlots>(ReparentSlots);
    }

    private void Start()
    {
        RefreshSlotColors();
        // If the setting does not auto-hide the bar, it stays shown for good, and the scroll
        // tooltip and item label start hidden.
        if (!_gameSetting.HideEQBar)
        {
            _animator.SetBool("Shown", true);
            _scrollTooltip.SetActive(false);
            _itemInHand.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gates slot-change input in Update; dragging is handled regardless.
    /// </summary>
    public bool EnabledBar=true;
    private void Update()
    {
        if (_enabled)
        {
            WhileDragging();
            return;
        }
        if (EnabledBar)
        {
            ListeningChangingSlotButtons();
        }
    }
    private void Toggle(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        Toggle(myEvent.Enable);
    }
    public void Toggle(bool enable)
    {
        // Pausing is allowed only while the mode is off. TurnOffEQ runs before `_enabled` changes,
        // so its hide sound depends on the previous state.
        _signalBus.Fire(new ToggleAllowToPauseEvent() { Allow = !enable });
        TurnOffEQ();
        _enabled = enable;
        if (enable)
        {
            // Stops a pending auto-hide from QuickShow, so the bar stays up while the mode is
            // open. The hover index is cleared because no slot is entered yet.
            CancelInvoke("TurnOffEQ");
            _tipIcon.SetActive(false);
            TryToShow();
            _onOverSlot = -1;
            RefreshSlotColors();
            ManageMoveBackpackEQToWareHouseButton();
        }
        else
        {

        }

    }

    public void HardShow()
    {
        _animator.enabled = true;
        _content.SetActive(true);
    }

    public void HardHide()
    {
        _animator.enabled = false;
        _content.SetActive(false);
    }

    private void ListeningChangingSlotButtons()
    {
        // Input is ignored while projecting or when the held index does not point into the list.
        if(_playerHandler.IsProjecting()) { return; }
        if (IsArrayOutOfRange(_heldItemSlot))
        {
            return;
        }
        if (_slots[_heldItemSlot] == null )
        {
            return;
        }

        if (_inputData.EQStackLeftPressed)
        {
            ScrollInStack(false);
        }
        if (_inputData.EQStackRightPressed)
        {
            ScrollInStack(true);
        }


        // Holding the run input while standing still, on a slot that allows scrolling, turns the
        // wheel and bar keys into scrolling within the stack instead of changing slots. The return
        // prevents a slot change in the same frame.
        if (_inputData.IsRunning && PlayerStay() && _slots[_heldItemSlot].AllowedToScroll())
        {
            if (_inputData.MouseScrollWheelUp)
            {
                ScrollInStack(true);
            }
            if (_inputData.MouseScrollWheelDown)
            {
                ScrollInStack(false);
            }
            if (_inputData.EQRightPressed)
            {
                ScrollInStack(true);
            }
            if (_inputData.EQLeftPressed)
            {
                ScrollInStack(false);
            }
            return;
        }

        if (_inputData.EQLeftPressed)
        {
            ChangeToSlot(_heldItemSlot - 1);
        }
        if (_inputData.EQRightPressed)
        {
            ChangeToSlot(_heldItemSlot + 1);
        }

        // The invert setting swaps the wheel directions. Without it, wheel up moves to the next
        // slot.
        if ((_inputData.MouseScrollWheelUp && !_gameSetting.InvertEQScroll) || (_inputData.MouseScrollWheelDown && _gameSetting.InvertEQScroll))
        {
            ChangeToSlot(_heldItemSlot + 1);
        }
        if ((_inputData.MouseScrollWheelDown && !_gameSetting.InvertEQScroll) || (_inputData.MouseScrollWheelUp && _gameSetting.InvertEQScroll))
        {
            ChangeToSlot(_heldItemSlot - 1);
        }

        // Digit keys 1 to 9 select slots 0 to 8 and key 0 selects slot 9. Pressing the key of the
        // occupied selected slot again puts the item away.
        if (Keyboard.current.digit1Key.wasPressedThisFrame) { ChangeToSlot(0, true); }
        if (Keyboard.current.digit2Key.wasPressedThisFrame) { ChangeToSlot(1, true); }
        if (Keyboard.current.digit3Key.wasPressedThisFrame) { ChangeToSlot(2, true); }
        if (Keyboard.current.digit4Key.wasPressedThisFrame) { ChangeToSlot(3, true); }
        if (Keyboard.current.digit5Key.wasPressedThisFrame) { ChangeToSlot(4, true); }
        if (Keyboard.current.digit6Key.wasPressedThisFrame) { ChangeToSlot(5, true); }
        if (Keyboard.current.digit7Key.wasPressedThisFrame) { ChangeToSlot(6, true); }
        if (Keyboard.current.digit8Key.wasPressedThisFrame) { ChangeToSlot(7, true); }
        if (Keyboard.current.digit9Key.wasPressedThisFrame) { ChangeToSlot(8, true); }
        if (Keyboard.current.digit0Key.wasPressedThisFrame) { ChangeToSlot(9, true); }

    }

    public void ScrollInStack(bool forward)
    {
        if (!AbleToChangeItem())
        {
            return;
        }
        // If the hand holds something that cannot be stored, the bar flashes and shows the
        // cannot-store notice instead of scrolling.
        if (!AbleToStore(_playerHandler.HeldInteractable()))
        {
            QuickShow();
            CantStoreFeedback();
            RefreshTips();
            return;
        }
        _slots[_heldItemSlot].ChangeToScrolledItem(forward);
    }
    private void ChangeToSlot(int newItemSlot, bool hidingOnRepeat = false)
    {
        if (!AbleToChangeItem())
        {
            return;
        }
        // A repeated selection of an occupied slot moves to the first empty scrollable slot,
        // leaving the hand empty. If there is none, the index passed is -1, which the wrap below
        // turns into the last bar slot.
        if (hidingOnRepeat && newItemSlot == _heldItemSlot && _slots[_heldItemSlot].ItemID != ItemID.UNASSIGNED)
        {
            ChangeToSlot(GetFirstEmptySlot(EQSlotType.Scrollable));
            return;
        }
        TryToShow();
        _tipIcon.SetActive(true);
        // Wrap within the bar. With `_scrollableSlots` = 10, index 10 becomes 0 and -1 becomes 9.
        if (newItemSlot > _scrollableSlots - 1)
        {
            newItemSlot = 0;
        }
        if (newItemSlot < 0)
        {
            newItemSlot = _scrollableSlots - 1;
        }
        if (!AbleToStore(_playerHandler.HeldInteractable()))
        {
            CantStoreFeedback();
            return;
        }
        _scrollingAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_EQ_Scroll);
        _scrollingAudioSource.Play();
        // Order matters: the current item is hidden into its old slot before the index changes.
        // Then the new slot's queued item is equipped.
        HideItemToSlot(_heldItemSlot);
        _heldItemSlot = newItemSlot;
        EquipItem(newItemSlot);
        QuickShow();
        RefreshTips();
        RefreshSlotColors();
    }

    /// <summary>
    /// Slot changes are refused while interactions are locked, movement is disabled, build mode is
    /// on, a non-player action map is active, the player is projecting or in usable mode, or
    /// scrolling has been locked by signal.
    /// </summary>
    private bool AbleToChangeItem()
    {
        if (_playerHandler.LockedInteractions)
        {
            return false;
        }
        if (!_playerInfo.PlayerMovement.Enabled)
        {
            return false;
        }
        if (_buildMode.BuildModeEnabled)
        {
            return false;
        }
        if (_inputData.ActionMap != ActionMap.Player)
        {
            return false;
        }
        if (_playerHandler.IsProjecting())
        {
            return false;
        }
        if (_playerHandler.UsableMode)
        {
            return false;
        }
        if (_lockScrolling)
        {
            return false;
        }
        return true;
    }

    private void EquipToProperSlot(EquipToProperSlotEvent myEvent)
    {

        // Tries the bar first, then the backpack, then the warehouse. The chain stops at the first
        // type that accepts the item.
        if (EquipToProperSlot(myEvent.Interactable, EQSlotType.Scrollable, myEvent.ChangeToEquipedItem))
        {

        }
        else
        if (EquipToProperSlot(myEvent.Interactable, EQSlotType.Backpack, myEvent.ChangeToEquipedItem))
        {

        }
        else
        if (EquipToProperSlot(myEvent.Interactable, EQSlotType.Warehouse, myEvent.ChangeToEquipedItem))
        {

        }
       
    }

    public bool EquipToProperSlot(Interactable interactable, EQSlotType type, bool equip = false)
    {
        if (interactable == null)
        {
            return false;
        }


        // An item that cannot be stored, with the hand empty and equip requested, is just picked
        // up into the hand. This counts as success.
        if (!AbleToStore(interactable) && _playerHandler.HeldInteractable() == null && equip)
        {
            _playerHandler.PickUp(interactable, false, true);
            return true;
        }




        // If the chosen slot is the selected one, the item is first stacked through the hand. Only
        // if that fails does it fall through to plain stacking below.
        int slotIndex = ProperAvailableSlotToEquip(interactable.GetItemID(),type);
        if (slotIndex == _heldItemSlot)
        {
            if (TryStackWithHeldItems(interactable))
            {
                if (type != EQSlotType.Warehouse)
                {
                    TryToShow();
                }
                return true;
            }
        }
        if (slotIndex == -1)
        {
            return false;
        }
        // The item is stacked into the found slot. When equip is true, the bar then switches to
        // that slot, which hides the current item first.
        _slots[slotIndex].TryStackItem(interactable, true);
        if (equip)
        {
            ChangeToSlot(slotIndex);
        }

        RefreshSlotColors();
        // Storing into the warehouse does not pop up the bar.
        if (type != EQSlotType.Warehouse)
        {
            TryToShow();
        }
        return true;
    }

    public void EquipToSlotOfID(int id, Interactable interactable)
    {
        // Unlike LoadItem, an out-of-range index is simply ignored here.
        if (IsArrayOutOfRange(id))
        {
            return;
        }
        _slots[id].TryStackItem(interactable, true);
    }
    public void MoveBackpackEQToWarehouse()
    {
        // Each occupied bar or backpack slot is swapped with the first empty warehouse slot. The
        // i-- makes the loop check slot i again after the swap before moving on. When no warehouse
        // slot is empty, the item stays.
        for (int i = 0; i < _slots.Count; i++)
        {
            if (_slots[i].SlotType == EQSlotType.Backpack || _slots[i].SlotType == EQSlotType.Scrollable)
            {
                if (_slots[i].Interactables.Count != 0)
                {
                    for (int j = 0; j < _slots.Count; j++)
                    {
                        if (_slots[j].SlotType == EQSlotType.Warehouse && _slots[j].Interactables.Count == 0)
                        {
                            DraggedTo(i, j); i--;
                            _warehouse.RefreshSlots();
                            break;
                        }
                    }
                }
            }
        }
    }
    public void MoveWarehouseEQToBackpack()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            // Only warehouse slots active in the hierarchy are moved, so hidden warehouse pages
            // are left alone. Each one goes into the first empty bar or backpack slot.
            if (_slots[i].SlotType == EQSlotType.Warehouse  && _slots[i].Interactables.Count !=0 && _slots[i].gameObject.activeInHierarchy)
            {
                for (int j = 0; j < _slots.Count; j++)
                {
                    if (_slots[j].SlotType == EQSlotType.Scrollable || _slots[j].SlotType == EQSlotType.Backpack)
                    {
                        if (_slots[j].Interactables.Count == 0)
                        {
                            DraggedTo(i, j);i--;
                            _warehouse.RefreshSlots();
                            break;
                        }
                    }
                }
            }
        }
    }

    private void ManageMoveBackpackEQToWareHouseButton()
    {
        if (_warehouse == null)
        {
            return;
        }
        if (_putAllIntoWarehouseButton == null)
        {
            return;
        }
        if (_warehouse.IsOpened)
        {
            _putAllIntoWarehouseButton.SetActive(true);
        }
        else
        {
            _putAllIntoWarehouseButton.SetActive(false);
        }
    }

    private void StackWithHeldItems(EquipToProperSlotEvent myEvent)
    {
        TryStackWithHeldItems(myEvent.Interactable,myEvent.AdditionalCheck);
    }
    /// <summary>
    /// Without braces, the nested if means the stack check runs only when `additionalCheck` is
    /// true.
    /// </summary>
    private bool TryStackWithHeldItems(Interactable interactabe,bool additionalCheck=true)
    {
        if (additionalCheck)
        if (!AbleToStackWithSlot(interactabe))
        {
            return false;
        }
        // The displayed queued item is hidden before the new one is picked up into the hand. Then
        // the new one is added to the selected slot's stack.
        _slots[_heldItemSlot].HideQueuedItem();
        _playerHandler.PickUp(interactabe, false, true);
        _slots[_heldItemSlot].TryStackItem(interactabe, false);
        return true;
    }

    private void TurnOffEQ()
    {
        // Hiding happens only when the bar is closable, the setting auto-hides it, and it is
        // currently shown. QuickShow's timer calls this by name.
        if (!_canBeClosed)
        {
            return;
        }
        if (!_gameSetting.HideEQBar)
        {
            return;
        }
        if (!_shown)
        {
            return;
        }
        if (!_enabled)
        {
            _hidingItemAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_EQ_Hiding);
            _hidingItemAudioSource.Play();
        }
        _shown = false;
        _animator.SetBool("Shown", false);
    }
    private bool _lockScrolling;
    private void LockEqScroll(LockEqScrolling obj)
    {
        _lockScrolling = obj.LockScrolling;
        _logger.Log(LogType.Log,nameof(Equipment), this, $"Lock scrolling state: {_lockScrolling}");
    }

    private void CantStoreFeedback()
    {
        _cantStoreInfo.SetActive(true);
    }
    private void LoadItem(LoadToEquipmentItemEvent myEvent)
    {

        // An item whose saved index is outside the list, or that the slot refuses, is sent to the
        // warehouse flagged as a load.
        if (IsArrayOutOfRange(myEvent.Index)) {
            _signalBus.Fire(new PutItemInWarehouseEvent() {Interactable = myEvent.Interactable,Load=true });
            return; }
        if (!_slots[myEvent.Index].TryStackItem(myEvent.Interactable, true))
        {
            _signalBus.Fire(new PutItemInWarehouseEvent() { Interactable = myEvent.Interactable, Load = true });
            return;
        }
    }
    private void EquipItem(int slot)
    {
        // Only bar slots can be put in hand. Out-of-range, null or empty slots are left as they
        // are.
        if (slot >= _scrollableSlots)
        {
            return;
        }
        if (slot < 0)
        {
            return;
        }
        if (_slots[slot] == null)
        {
            return;
        }
        if (_slots[slot].ItemID == ItemID.UNASSIGNED)
        {
            return;
        }
        // The stack is sorted before its queued item is equipped, so the item that is shown
        // follows that order.
        _slots[slot].SortItems();
        _slots[slot].EquipQueuedItem();
        RefreshTips();
        RefreshSlotColors();
    }

    private void HideItemToSlot(int slot)
    {
        // The cannot-store notice is cleared on every hide, even when the slot turns out to be
        // empty.
        _cantStoreInfo.SetActive(false);
        if (IsArrayOutOfRange(slot))
        {
            return;
        }
        if (_slots[slot] == null)
        {
            return;
        }
        if (_slots[slot].ItemID == ItemID.UNASSIGNED)
        {
            return;
        }
        if (_soundOnHideItem)
        {
            _hidingItemAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_EQ_Hiding_Item);
            _hidingItemAudioSource.Play();
        }
        _slots[slot].HideQueuedItem();
    }

    private int _draggingSlot = -1;
    private void StartDrag(EQSlotStartDraggedButtonEvent myEvent)
    {

        // The event carries the slot object, so its list index is looked up. Slots not in the list
        // and empty slots start no drag.
        int slotIndex = _slots.IndexOf(myEvent.slot);
        if (IsArrayOutOfRange(slotIndex))
        {
            return;
        }
        if (myEvent.slot.ItemID == ItemID.UNASSIGNED)
        {
            return;
        }
        _draggingSlot = slotIndex;
        _draggingItem.gameObject.SetActive(true);
        Item item = _items.GetItem(myEvent.slot.ItemID);
        if (item == null)
        {
            Debug.LogError($"Cant find item of id {myEvent.slot.ItemID}in database");
            return;
        }
        _draggingItem.sprite = item.Icon;
    }
    private void EndDrag()
    {
        if (IsArrayOutOfRange(_draggingSlot))
        {

            return;
        }
        // Dropping outside any slot cancels the drag and leaves both stacks as they were.
        if (IsArrayOutOfRange(_onOverSlot))
        {
            _draggingItem.gameObject.SetActive(false);
            _draggingSlot = -1;
            return;
        }
        // The warehouse view is refreshed because either end of the drag may be a warehouse slot.
        DraggedTo(_draggingSlot, _onOverSlot);
        _draggingItem.gameObject.SetActive(false);
        _draggingSlot = -1;
        _warehouse.RefreshSlots();
    }
    private void WhileDragging()
    {
        if (IsArrayOutOfRange(_draggingSlot))
        {
            return;
        }
        _draggingItem.transform.position = _inputData.CursorPositionUI;
    }

    private void DraggedTo(int fromSlot, int destinationSlot)
    {
        if (IsArrayOutOfRange(fromSlot))
        {
            return;
        }
        if (IsArrayOutOfRange(destinationSlot))
        {
            return;
        }
        // Dropping a slot onto itself acts as a click: it selects the slot when it is in the bar.
        if (fromSlot == destinationSlot)
        {
            if (fromSlot > _scrollableSlots - 1)
            {
                return;
            }
            SelectItem(fromSlot);
            return;
        }
        // Equal item IDs merge stacks as far as room allows instead of swapping.
        if (_slots[fromSlot].ItemID == _slots[destinationSlot].ItemID)
        {
            MoveAllItemsBetweenStacks(_slots[fromSlot], _slots[destinationSlot]);
            RefreshSlotColors();
            return;
        }
        if (IsArrayOutOfRange(destinationSlot))
        {
            return;
        }
        if (_slots[fromSlot].ItemID == ItemID.UNASSIGNED)
        {
            return;
        }
        // Either slot may be the held one, so the held item is hidden before the contents are
        // swapped. Whatever then sits in the held slot is equipped again.
        HideItemToSlot(_heldItemSlot);
        List<Interactable> destinationItems = _slots[destinationSlot].Interactables;
        _slots[destinationSlot].OverwriteSlot(_slots[fromSlot]);
        _slots[fromSlot].InjectItems(destinationItems);
        EquipItem(_heldItemSlot);
        RefreshSlotColors();
    }


    public void ClickSlot(EQSlotClickedButtonEvent myEvent)
    {
        // Clicks are ignored while the hand holds something unstorable, and for slots beyond the
        // bar.
        if (!AbleToStore(_playerHandler.HeldInteractable()))
        {
            return;
        }
        int slotIndex = _slots.IndexOf(myEvent.slot);
        if(IsArrayOutOfRange(slotIndex))
        {
            return;
        }
        if (slotIndex >= _scrollableSlots)
        {
            return;
        }
        SelectItem(slotIndex);
    }
    private void SelectItem(int slot)
    {
        
        if (IsArrayOutOfRange(_heldItemSlot))
        {
            return;
        }
        if (IsArrayOutOfRange(slot))
        {
            return;
        }
        // Hiding before changing the index keeps the old slot's item from staying in hand.
        HideItemToSlot(_heldItemSlot);

        _heldItemSlot = slot;
        EquipItem(_heldItemSlot);
        RefreshSlotColors();
    }

    private void MoveAllItemsBetweenStacks(EQSlot from, EQSlot to)
    {
        if (from.ItemID != to.ItemID)
        {
            return;
        }
        HideItemToSlot(_heldItemSlot);
        // Moves items one at a time until the destination is full or the source is empty. With
        // room for two more and four in the source, two move and two stay.
        while (to.SpaceForMore() && from.Interactables.Count > 0)
        {
            Interactable item = from.DeStackItem();
            to.TryStackItem(item);
        }
        EquipItem(_heldItemSlot);
    }

    private void MoveItemBetweenStacks(EQSlot from, EQSlot to)
    {
        if (from.ItemID != to.ItemID)
        {
            return;
        }
        if (!to.SpaceForMore())
        {
            return;
        }

        HideItemToSlot(_heldItemSlot);
        Interactable item = from.DeStackItem();
        to.TryStackItem(item);
        EquipItem(_heldItemSlot);
    }

    private void DisposeHeldItem(DisposeHeldObjectFromEquipment myEvent)
    {
        DisposeItem(_heldItemSlot);
    }

    /// <summary>
    /// Removes one item from the slot's stack. If more remain, the next is equipped from the held
    /// slot.
    /// </summary>
    private void DisposeItem(int slot)
    {
        if (IsArrayOutOfRange(slot))
        {
            return;
        }
        _slots[slot].DeStackItem();
        _cantStoreInfo.SetActive(false);
        if (_slots[slot].Interactables.Count > 0)
        {
            EquipItem(_heldItemSlot);
        }
        RefreshTips();
    }

    private void ClearAllSlots()
    {
        foreach (EQSlot slot in _slots)
        {
            slot.Clear();
        }
    }

    private void EnteredSlot(EQSlotEnterButtonEvent myEvent)
    {
        // Hover is ignored while the hand holds something unstorable, so no slot gets highlighted
        // or becomes a drop target.
        if (!AbleToStore(_playerHandler.HeldInteractable()))
        {
            return;
        }
        if (!_slots.Contains(myEvent.slot))
        {
            return;
        }

        _onOverSlot = _slots.IndexOf(myEvent.slot);
        myEvent.slot.RefreshItemName();
        // The name label is shown only when the refreshed name is non-empty.
        if (myEvent.slot.Name.text != "")
        myEvent.slot.NameObject.SetActive(true);
        RefreshSlotColors();
    }
    private void CheckCanvas()
    {
        if (_canvas == null)
        {
            return;
        }
        // An auto-hiding bar is drawn above the rest of the canvas with sorting order 1; an
        // always-shown bar uses 0.
        _canvas.sortingOrder = _gameSetting.HideEQBar ? 1 : 0;
    }

    /// <summary>
    /// Returns null when the held index is outside the list.
    /// </summary>
    public EQSlot GetCurrentSlot()
    {
        if (IsArrayOutOfRange(_heldItemSlot))
        {
            return null;
        }
        return _slots[_heldItemSlot];
    }
    private void ExitedSlot()
    {
        _onOverSlot = -1;
        RefreshSlotNames();
        RefreshSlotColors();
    }

    private void QuickShow(bool playSound = false)
    {
        if (!_enabled && playSound)
        {
            _hidingItemAudioSource.clip = _audioDataBase.GetClip(SoundID.HUD_EQ_Showing);
            _hidingItemAudioSource.Play();
        }
        _content.SetActive(true);
        // Each call restarts the two-second auto-hide timer, so repeated scrolling keeps the bar
        // up.
        if (IsInvoking("TurnOffEQ"))
        {
            CancelInvoke("TurnOffEQ");
        }
        Invoke("TurnOffEQ", 2);
        RefreshTips();
    }

    public void TryToShow()
    {
        // Showing happens once per hidden period. The show sound plays through QuickShow only
        // outside the more-info mode.
        if (_shown)
        {
            return;
        }
        _shown = true;


        _animator.SetBool("Shown", true);
        _onOverSlot = -1;
        QuickShow(true);
        RefreshTips();
    }
    private void Save()
    {
        // A fresh save object replaces the previous one. Each slot then writes its own data under
        // its list index.
        _saveLoad.SaveData.EquipmentSave = new EquipmentSaveData();

        _saveLoad.SaveData.EquipmentSave.SelectedIndex = _heldItemSlot;
        for (int i = 0; i < _slots.Count; i++)
        {
            _slots[i].SaveData(i);
        }
    }

    private void FasterLoad()
    {
        // On the first load the slots are emptied before LoadItem fills them again.
        ClearAllSlots();
    }
    public void AllItemsLoaded()
    {
        _heldItemSlot = _saveLoad.SaveData.EquipmentSave.SelectedIndex;
        // A saved index outside the bar falls back to 0. With 10 bar slots, a saved 12 selects
        // slot 0.
        if (_heldItemSlot >= _scrollableSlots || _heldItemSlot < 0)
        {
            _heldItemSlot = 0;
        }
        EquipItem(_heldItemSlot);
        RefreshTips();
    }

    private void RefreshTips()
    {
        if (IsArrayOutOfRange(_heldItemSlot))
        {
            return;
        }
        if (_slots[_heldItemSlot]== null)
        {
            return;
        }
        // The scroll tooltip follows whether the held slot allows scrolling. The label shows the
        // translated name of the held item, or hides when the slot is empty.
        _scrollTooltip.SetActive(_slots[_heldItemSlot].AllowedToScroll());
        if (_slots[_heldItemSlot].ItemID == ItemID.UNASSIGNED)
        {
            _itemInHand.gameObject.SetActive(false);
        }
        else
        {
            _itemInHand.gameObject.SetActive(true);
            _itemInHand.text = TranslationKeys.Translate(TranslationKeys.GetItemNameKeyFromID(_slots[_heldItemSlot].ItemID));
        }

    }
    private void RefreshBar()
    {
        // After settings are saved, an always-shown bar replays its show animation from the start.
        // Otherwise it is hidden and `_shown` is cleared so the next TryToShow animates it in.
        if (!_gameSetting.HideEQBar)
        {
            _animator.SetBool("Shown", true);
            _animator.Play("EQ Show", 0, 0);
        }
        else
        {
            _animator.SetBool("Shown", false);          
            _shown = false;
        }
        CheckCanvas();
    }

    public void RefreshSlotColors()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            // Inactive slots are skipped, but bar slots are always coloured so they are right when
            // shown.
            if (_slots[i].isActiveAndEnabled || _slots[i].SlotType == EQSlotType.Scrollable)
                _slots[i].BackgroundImage.color = GetColorForSlot(i);
        }
    }

    public void RefreshSlotNames()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            if(_slots[i].NameObject.activeSelf)
            _slots[i].NameObject.SetActive(false);
        }
    }
    private Color GetColorForSlot(int id)
    {
        // Priority: held, then hovered, then empty, then normal. A hovered slot that is also held
        // gets the held colour.
        if (id == _heldItemSlot)
        {
            return _heldItemColor;
        }
        if (id == _onOverSlot)
        {
            return _highlightedColor;
        }
        if (_slots[id].ItemID == ItemID.UNASSIGNED)
        {
            return _emptySlotColor;
        }
        return _normalColor;
    }

    /// <summary>
    /// Checks against the whole slot list, not the bar size.
    /// </summary>
    private bool IsArrayOutOfRange(int x)
    {
        if (x < 0)
        {
            return true;
        }
        if (x >= _slots.Count)
        {
            return true;
        }
        return false;
    }
    public bool ThereIsEmptySlotFor(ItemID itemid,EQSlotType type)
    {
        // True whenever ProperAvailableSlotToEquip finds any slot, including a partly filled slot
        // of the same item ID.
        if (ProperAvailableSlotToEquip(itemid,type) == -1)
        {
            return false;
        }
        return true;
    }
    public bool AbleToStackWithSlot(Interactable interactable, int slot = -1)
    {
        // -1 stands for the selected slot. The slot must be empty or hold the same ID, and have
        // room.
        if (slot == -1)
        {
            slot = _heldItemSlot;
        }
        if (interactable == null)
        {
            return false;
        }
        if (!interactable.Pickable)
        {
            return false;
        }
        if (interactable.GetItemInfo() == null)
        {
            return false;
        }
        if (!AbleToStore(interactable))
        {
            return false;
        }
        if(_slots[slot].ItemID!= interactable.GetItemID() && _slots[slot].ItemID != ItemID.UNASSIGNED)
        {
            return false;
        }

        if (!_slots[slot].SpaceForMore())
        {
            return false;
        }
        return true;
    }

    private bool AbleToStore(Interactable interactable)
    {
        var playerInteractable = _playerHandler.HeldInteractable();
        if (playerInteractable != null)
        {
            if (playerInteractable.GetItemInfo() && !(playerInteractable.GetItemInfo().CanBeStoredInEquipment))
            {
                return false;
            }
            if (playerInteractable.InteractableType == InteractableTypes.Animal)
            {
                return false;
            }
        }
        if (interactable == null)
        {
            return true;
        }
        ItemInfo info = interactable.GetItemInfo();
        if (info == null)
        {
            return false;
        }
        if (!info.CanBeStoredInEquipment)
        {
            return false;
        }

        return true;
    }
    public int ProperAvailableSlotToEquip(ItemID id,EQSlotType slotType)
    {
        // Order: a slot of this type with the same ID and room, then the selected slot if it
        // accepts the ID and has this type, then the first empty slot of this type. Returns -1 if
        // none fits. Reading `_slots[_heldItemSlot]` requires the held index to be valid.
        int result = GetSameIDSlot(id, slotType);
        if (result != -1)
        {
            return result;
        }
        if(_slots[_heldItemSlot].AllowToStack(id) && _slots[_heldItemSlot].SlotType==slotType)
        {
            return _heldItemSlot;
        }
        result = GetFirstEmptySlot(slotType);
        return result;
    }
    
    private int GetFirstEmptySlot(EQSlotType slotType)
    {
        return GetSameIDSlot(ItemID.UNASSIGNED,slotType);
    }
    private int GetSameIDSlot(ItemID id, EQSlotType slotType)
    {
        // Slots keep list order, so the earliest match wins, and the returned index is its
        // position in the whole list.
        List<EQSlot> typedSlots = new List<EQSlot>();
        foreach (EQSlot slot in _slots)
        {
            if (slot.SlotType == slotType)
                typedSlots.Add(slot);
        }

        foreach (EQSlot slot in typedSlots)
        {
            if (slot.ItemID == id && slot.SpaceForMore())
            {
                return _slots.IndexOf(slot);
            }
        }
        return -1;
    }

    private void ComputerModeChange(OnComputerModeChangedEvent myEvent)
    {

        // Only applies when the bar is always shown. It hides during computer mode or build mode
        // and comes back when computer mode ends.
        if (_gameSetting.HideEQBar) { return; }
        if (!myEvent.Enabled && !_animator.GetBool("Shown"))
        {
            _animator.SetBool("Shown", true);
        }
        if ((myEvent.Enabled && _animator.GetBool("Shown")) || _buildMode.BuildModeEnabled && _animator.GetBool("Shown"))
        {
            _animator.SetBool("Shown", false);
        }
    }

    public void AddSlot(EQSlot newSlot)
    {
        if (newSlot == null)
        {
            return;
        }
        // New slots are appended, so the existing indices, including the bar's, keep their
        // positions.
        _slots.Add(newSlot);
        newSlot.Initialize();
    }
    public bool IsContainItem(ItemID itemId)
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            if (_slots[i].ItemID == itemId)
                return true;
        }
        return false;
    }
    public void AddSlots(EQSlot[] newSlots)
    {
        if(newSlots == null)
        {
            return;
        }
        foreach (EQSlot slot in newSlots)
        {
            AddSlot(slot);
        }
    }

    public void RemoveSlot(EQSlot slot)
    {
        if (slot == null)
        {
            return;
        }
        if (_slots.Contains(slot))
        {
            // Later slots shift down one index. The stored held, hover and drag indices are not
            // adjusted here.
            _slots.Remove(slot);
        }
    }

    public void RemoveSlots(EQSlot[] slots)
    {
        if (slots == null)
        {
            return;
        }
        foreach (EQSlot slot in slots)
        {
            if (_slots.Contains(slot))
            {
                _slots.Remove(slot);
            }
        }
    }

    private bool PlayerStay()
    {
        // The player counts as standing when neither movement axis has input.
        return _inputData.HorizontalMovement == 0 && _inputData.VerticalMovement == 0;
    }

    public int GetSlotCount()
    {
        return _slots.Count;
    }
    private void CheckIfCanClose(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        // While the more-info mode is open the bar cannot close. When the mode closes, hiding is
        // tried at once.
        if (myEvent.Enable)
        {
            _canBeClosed = false;
        }
        else
        {
            _canBeClosed = true;
            TurnOffEQ();
        }
    }


    private void ReparentSlots(SetCustomParentsForEqSlots myEvent)
    {
        Transform scrollable; 
        Transform backpack;
        // Bar and backpack slots move to the parents given by the event, or back to this
        // component's own containers. Warehouse slots keep their parent.
        if (myEvent.TakingIn)
        {
             scrollable = myEvent.ScrollableParent; 
             backpack = myEvent.BackpackParent;

        }
        else
        {
            scrollable = _scrollableSlotsContainer;
            backpack = _backpackSlotsContainer;
        }

        foreach (EQSlot slot in _slots)
        {
            if (slot.SlotType == EQSlotType.Scrollable)
            {
                slot.transform.SetParent(scrollable);
            }
            if (slot.SlotType == EQSlotType.Backpack)
            {
                slot.transform.SetParent(backpack);
            }

            // SetParent keeps the world transform by default, so depth, rotation and scale are
            // reset to sit flat in the new parent.
            slot.transform.position = new Vector3(slot.transform.position.x, slot.transform.position.y, 0);
            slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, 0);
            slot.transform.rotation = Quaternion.identity;
            slot.transform.localRotation = Quaternion.identity;
            slot.transform.localScale = Vector3.one;
        }
      
    }
}
