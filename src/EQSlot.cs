/*
 * Keeps one equipment slot: a list of Interactables sharing one ItemID, where the last list entry
 * is the held item that gets hidden, scrolled and equipped. Each change to the list is followed by
 * the same refresh trio: icon from ItemsFiles, the stack counter text, and a usage-fill bar that a
 * coroutine repolls every half second while the slot is active. Scrolling rotates the list and
 * then hides the old held item and hands the new one to PlayerHandle. Pointer and drag callbacks
 * only fire SignalBus events carrying this slot, so other listeners decide what they mean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

public class EQSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Defaults to Backpack until SetType changes it.
    /// </summary>
    [field: SerializeField] public EQSlotType SlotType { get; private set; } = EQSlotType.Backpack;

    /// <summary>
    /// Order matters: index 0 supplies the stack limit and the last index is the held item.
    /// </summary>
    public List<Interactable> Interactables { get; private set; } = new();
    /// <summary>
    /// UNASSIGNED marks an empty slot; TryStackItem and DeStackItem keep it in step with the list.
    /// </summary>
    public ItemID ItemID { get; private set; }

    public Image ForegroundImage;
    public Image BackgroundImage;
    public TextMeshProUGUI _amountText;
    public TextMeshProUGUI Name;
    public GameObject NameObject;


    [SerializeField] private Image _percentageAmountImage;
    [SerializeField] private Gradient _gradient;

    /// <summary>
    /// Cached once so the refresh coroutine does not allocate a new wait object on every loop.
    /// </summary>
    private WaitForSeconds _percentageAmountRefreshTime = new WaitForSeconds(0.5f);

    [Inject] private readonly PlayerHandle _playerHandle;
    [Inject] private readonly ItemsFiles _items;
    [Inject] private readonly SignalBus _signalBus;

    /// <summary>
    /// True while KeepRefreshingPercentageAmount runs, so a restart stops the old coroutine before
    /// starting a new one.
    /// </summary>
    private bool _isRefreshing = false;

    /// <summary>
    /// Coroutines only run on an active object, so the refresh loop is restarted here and stopped
    /// when the slot is disabled.
    /// </summary>
    private void OnEnable() { StartRefreshingPercentageAmount(); }
    private void OnDisable() { StopRefreshingPercentageAmount(); }

    //SET UP//

    /// <summary> This ALWAYS needs to be called before the EQslot does anything else </summary>
    public void Initialize()
    {
        // Replaces the list reference instead of clearing it, so a list shared with another slot
        // through OverwriteSlot or InjectItems is left untouched.
        Interactables = new List<Interactable>();
        ItemID = ItemID.UNASSIGNED;
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
        NameObject.SetActive(false);
    }

    public void SetType(EQSlotType type) { SlotType = type; }
    public void InjectItems(List<Interactable> interactables)
    {
        // Stores the caller's list itself, not a copy, so later changes on either side are seen by
        // both.
        Interactables = interactables;
        // A null or empty list gives an empty slot; otherwise the first entry decides the ID.
        ItemID = interactables == null || interactables.Count == 0 ? ItemID.UNASSIGNED : interactables[0].GetItemID();
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
    }

    private void NewStack(Interactable interactable)
    {
        // Items without ItemInfo are ignored because the sprite, amount and stack limit all read
        // from it.
        if (interactable == null) return;
        if (interactable.GetItemInfo() == null) return;
        ItemID = interactable.GetItemID();

        Interactables.Add(interactable);
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
    }

    public void OverwriteSlot(EQSlot fromSlot)
    {
        ItemID = fromSlot.ItemID;
        // Both slots now hold the same list object, so stacking or scrolling in one also changes
        // the other.
        Interactables = fromSlot.Interactables;
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
    }

    public bool TryStackItem(Interactable interactable, bool hide = false)
    {
        if (interactable == null) return false;
        if (interactable.GetItemInfo() == null) return false;
        // Rejects items that may not go into equipment before anything is hidden or signalled.
        if (!interactable.GetItemInfo().CanBeStoredInEquipment) return false;

        // Hiding only happens when the item will actually be accepted: the slot is empty or it
        // already holds the same ID.
        if (hide && (ItemID == ItemID.UNASSIGNED || interactable.GetItemID() == ItemID))
        {
            _signalBus.Fire(new ObjectHiddenInEQ() { Interactable = interactable });
            interactable.ObjectHiddenToEQ();
            interactable.gameObject.SetActive(false);
        }

        //If no items in this slot, make a new stack
        if (ItemID == ItemID.UNASSIGNED)
        {
            //Feedback
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PutInInventory });
            // Runs NewStack, which repeats the null checks and sets ItemID from the item.
            NewStack(interactable);
            return true;
        }

        //If trying to equip a different item, return false
        if (interactable.GetItemID() != ItemID)
        {
            // Returns false even when hide was true; the item was left visible and active.
            return false;
        }

        //Else, stack the new item
        Interactables.Add(interactable);

        // The added item is now last, so it becomes the held item shown by the fill bar.
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
        return true;
    }

    public void HideQueuedItem()
    {
        // An empty slot has nothing to hide, so this returns quietly, while a null held entry is
        // logged as an error.
        if (Interactables.Count == 0) return;

        Interactable interactable = Held();

        if (interactable == null)
        {
            Debug.LogError("Interactable in equipment is null");
            return;
        }

        if (!interactable.HasItemInfo()) return;
        if (interactable.GetItemInfo() == null) return;
        if (!interactable.GetItemInfo().CanBeStoredInEquipment) return;

        // Unlike TryStackItem, this does not call ObjectHiddenToEQ; it only fires the signal and
        // deactivates the object.
        _signalBus.Fire(new ObjectHiddenInEQ() { Interactable = interactable });
        interactable.gameObject.SetActive(false);
    }

    public void EquipQueuedItem(bool force = false)
    {
        Interactable interactable = Held();

        if (interactable == null) return;


        // Ends focus before the object is reactivated and moved into the hand.
        interactable.OnEndFocus();

        interactable.gameObject.SetActive(true);
        interactable.transform.rotation = _playerHandle.GetFinalRotation(interactable);
        // Places the item beside the player, a third of a unit to the right and a quarter of a
        // unit down, before PickUp takes over.
        interactable.transform.position = _playerHandle.transform.position + _playerHandle.transform.right / 3 - _playerHandle.transform.up / 4;

        _playerHandle.UnpressedToDrop();
        _playerHandle.PickUp(interactable, force, true);
        _playerHandle.GetPlayerFocus().RefreshFocus();
    }

    public Interactable DeStackItem()
    {
        if (Interactables.Count == 0) return null;

        Interactable val = Held();
        if (val == null) return null;

        // Resetting EQIndex to -1 detaches the item from any slot index that SaveData wrote.
        val.GetItemInfo().EQIndex = -1;

        Interactables.Remove(val);
        // Emptying the list also frees the slot for a different item type.
        if (Interactables.Count == 0) ItemID = ItemID.UNASSIGNED;

        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();

        return val;
    }


    //PUT IN THE EQ//
    //PUT IN THE EQ//

    //SCROLLING//
    //SCROLLING//

    public void ChangeToScrolledItem(bool forward)
    {
        //If user is trying to scroll to change between poopbag states, stop scrolling.
        if (ScrolledToOtherStatePoopBag()) return;

        // Order matters: the current held item is hidden first, the list is rotated, and only then
        // is the new last entry equipped.
        HideQueuedItem();
        ScrollItem(forward);
        EquipQueuedItem();
    }

    private void ScrollItem(bool forward)
    {
        // Skipped while a pick-up is running, so the list is not rotated under it.
        if (_playerHandle.PickingItemUp) return;
        if (Interactables.Count <= 0) return;
        else
        {
            //If scrolling forward, select the first element, else select the last
            int selection = forward ? 0 : Interactables.Count - 1;

            // Example with [A,B,C] holding C: forward moves A to the end giving [B,C,A] and holds
            // A; backward moves C to the front giving [C,A,B] and holds B.
            Interactable item = Interactables[selection];

            Interactables.RemoveAt(selection);

            if (forward) Interactables.Add(item);
            else Interactables.Insert(0, item);
        }
    }


    /// <summary>This method will also set the right state. IE. if you are scrolling to a FULL poopbag, it will already be able to see the new item</summary>
    public bool ScrolledToOtherStatePoopBag()
    {
        //Zero items. return false
        if (Interactables.Count == 0) return false;
        //This isn't a poopbag, return false
        if (Held().GetItemID() != ItemID.Other_PoopBag) return false;

        // Without a PoopBag component on the held item, full is the state searched against.
        bool fullIsDesired = true;

        if (Held().TryGetComponent<PoopBag>(out PoopBag heldPoopbag)) fullIsDesired = heldPoopbag.IsFull();

        foreach (var interactable in Interactables)
        {
            if (interactable.TryGetComponent<PoopBag>(out PoopBag poopbag))
            {
                // The first bag whose fullness differs from the held one is moved to the end and
                // equipped, which switches between full and empty bags.
                if (fullIsDesired == poopbag.IsFull()) continue;

                HideQueuedItem();

                // The method returns right after this change, so the foreach never continues over
                // the modified list.
                Interactables.Remove(interactable);
                Interactables.Add(interactable);
                EquipQueuedItem();
                return true;
            }
        }

        return false;
    }

    //SCROLLING//
    //SCROLLING//

    private Interactable Held()
    {
        // The last entry is the one in hand; the others wait in the queue.
        if (Interactables.Count == 0) return null;
        return Interactables[Interactables.Count - 1];
    }

    /// <summary>
    /// Hover, drag and click only announce this slot on the SignalBus; the handling is left to
    /// subscribers.
    /// </summary>
    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _signalBus.Fire(new EQSlotEnterButtonEvent() { slot = this });
    }

    public void StartDrag()
    {
        _signalBus.Fire(new EQSlotStartDraggedButtonEvent() { slot = this });
    }
    public void Click()
    {
        _signalBus.Fire(new EQSlotClickedButtonEvent() { slot = this });
    }
    public void EndDrag()
    {
        _signalBus.Fire(new EQSlotEndDraggedButtonEvent() { slot = this });
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _signalBus.Fire(new EQSlotExitButtonEvent() { slot = this });
    }

    //EVENT TRIGGERS//
    //EVENT TRIGGERS//

    public void Clear()
    {
        // Clears the list object in place, so a slot sharing it through OverwriteSlot is emptied
        // too.
        Interactables.Clear();
        ItemID = ItemID.UNASSIGNED;
        RefreshSprite();
        RefreshAmount();
        StartRefreshingPercentageAmount();
    }

    private void RefreshAmount()
    {
        int amount = Amount();

        // Single-item stacks hide the counter; for example 2 held items with a limit of 5 shows
        // "2/5".
        _amountText.gameObject.SetActive(amount > 1);
        _amountText.text = $"{Interactables.Count}/{amount}";

        // Any missing first item or ItemInfo yields 0, which hides the counter.
        int Amount()
        {
            if (Interactables.Count == 0) return 0;
            if (Interactables[0] == null) return 0;
            if (Interactables[0].GetItemInfo() == null) return 0;
            return Interactables[0].GetItemInfo().AvailableStackAmount;
        }
    }

    private void RefreshSprite()
    {
        // An unknown or UNASSIGNED ID gives no icon, so the image is disabled instead of showing
        // an old sprite.
        Sprite icon = GetSprite(ItemID);
        if (icon == null)
        {
            ForegroundImage.enabled = false;
            return;
        }

        ForegroundImage.enabled = true;
        ForegroundImage.sprite = icon;
    }

    private void StartRefreshingPercentageAmount()
    {
        // Slots without a fill image skip the whole bar and its coroutine.
        if (_percentageAmountImage == null) return;

        // Hidden first so every early return below leaves the bar off.
        _percentageAmountImage.gameObject.SetActive(false);
        if (Interactables.Count == 0)
        {
            StopRefreshingPercentageAmount();
            return;
        }

        if (Interactables[Interactables.Count - 1] == null)
        {
            StopRefreshingPercentageAmount();
            return;
        }

        if (Interactables[Interactables.Count - 1].GetItemInfo() == null)
        {
            StopRefreshingPercentageAmount();
            return;
        }

        ILimitedUsageItem limitedUsageInfo = Interactables[Interactables.Count - 1].GetComponent<ILimitedUsageItem>();

        if (limitedUsageInfo == null)
        {
            StopRefreshingPercentageAmount();
            return;
        }

        // Single-use items get no bar, since their fill would only ever be full or empty.
        if (limitedUsageInfo.GetMaxUsages() == 1)
        {
            StopRefreshingPercentageAmount();
            return;
        }

        float maxUsages = limitedUsageInfo.GetMaxUsages();
        // Dividing by a float gives a fraction, for example 3 usages left of 4 gives 0.75, which
        // also picks the gradient colour.
        float fillAmount = limitedUsageInfo.GetCurrentUsagesLeft() / maxUsages;

        _percentageAmountImage.fillAmount = fillAmount;
        _percentageAmountImage.color = _gradient.Evaluate(fillAmount);
        _percentageAmountImage.gameObject.SetActive(true);

        // StopRefreshingPercentageAmount calls StopAllCoroutines, so any other coroutine on this
        // component is stopped as well.
        if (_isRefreshing) StopRefreshingPercentageAmount();
        // StartCoroutine needs an active object; otherwise the bar keeps this first value until
        // OnEnable restarts it.
        if (!_isRefreshing && gameObject.activeSelf && gameObject.activeInHierarchy)
            StartCoroutine(KeepRefreshingPercentageAmount());
    }
    private void StopRefreshingPercentageAmount()
    {
        StopAllCoroutines();
        _isRefreshing = false;
    }
    private IEnumerator KeepRefreshingPercentageAmount()
    {
        _isRefreshing = true;
        // Reads the held item once; if the list changes, the refresh methods restart the coroutine
        // so it follows the new held item.
        ILimitedUsageItem limitedUsageInfo = Interactables[Interactables.Count - 1].GetComponent<ILimitedUsageItem>();

        if (limitedUsageInfo == null)
        {
            StopRefreshingPercentageAmount();
            yield break;
        }


        while (true)
        {
            // Waits first, because StartRefreshingPercentageAmount already drew the current value.
            yield return _percentageAmountRefreshTime;
            float maxUsages = limitedUsageInfo.GetMaxUsages();
            float fillAmount = limitedUsageInfo.GetCurrentUsagesLeft() / maxUsages;

            _percentageAmountImage.fillAmount = fillAmount;
            _percentageAmountImage.color = _gradient.Evaluate(fillAmount);

            _percentageAmountImage.gameObject.SetActive(true);
        }
    }
    private Sprite GetSprite(ItemID itemID)
    {
        Item item = _items.GetItem(itemID);

        if (item == null) return null;
        else return item.Icon;
    }

    public bool SpaceForMore()
    {
        if (Interactables.Count == 0) return true;

        if (Interactables[0] == null)
        {
            // Null entries at the front are dropped one at a time until a real item or an empty
            // list is reached.
            Interactables.RemoveAt(0);
            return SpaceForMore();
        }

        // The first item's ItemInfo gives the stack limit for the whole slot.
        return Interactables.Count < Interactables[0].GetItemInfo().AvailableStackAmount;
    }
    public bool AllowedToScroll()
    {
        if (Interactables.Count < 2) return false;
        if (Interactables[0] == null) return false;
        if (Interactables[0].GetItemInfo() == null) return false;
        if (Interactables[0].GetItemInfo().AvailableStackAmount > 1) return true;

        // Unstackable items can still be scrolled when they are pictures, as long as there are at
        // least two.
        return ItemID == ItemID.Other_BigPicture || ItemID == ItemID.Other_Picture;
    }

    public bool AllowToStack(ItemID ID)
    {
        if (Interactables.Count == 0) return true;
        // Only an item with the same ID as the first entry may join, and only while below the
        // first entry's limit.
        if (ID != Interactables[0].GetItemID()) return false;

        int maxStack = Interactables[0].GetItemInfo().AvailableStackAmount;

        return Interactables.Count < maxStack;
    }

    public void SaveData(int id)
    {
        if (Interactables.Count == 0) return;

        foreach (var item in Interactables)
        {
            if (item == null) continue;

            ItemInfo info = item.GetItemInfo();

            if (info == null) continue;

            // Writes this slot's index into each item's ItemInfo so the slot can be found again;
            // DeStackItem sets it back to -1.
            info.EQIndex = id;
        }
    }

    public void RefreshItemName()
    {
        // An empty slot shows a blank name instead of translating UNASSIGNED.
        if (ItemID == ItemID.UNASSIGNED)
        {
            Name.text = "";
            return;
        }

        Name.text = TranslationKeys.Translate(TranslationKeys.GetItemNameKeyFromID(ItemID));
    }

    public void SortItems()
    {
        // Builds a new sorted list, which also stops sharing the list with any slot that held the
        // same reference.
        Interactables = Interactables.OrderBy(interactable => interactable.GetSortValue()).ToList();
    }
}
