/*
 * Runs the warehouse panel, keeping a list of EQSlot objects in step with the Equipment service,
 * which holds the items. New slots are created through the DI container and registered with
 * Equipment; a removed slot is unregistered and destroyed. The list never drops below
 * _minSlotCount and grows whenever an incoming PutItemInWarehouseEvent needs room. On refresh it
 * drops empty slots back toward the minimum and keeps one free slot. Opening resets and applies
 * the category filter, refreshes the slots and plays Show, and a disabling more-info toggle closes
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.Events;

public class WarehouseManager : MonoBehaviour
{
	[SerializeField] private EQSlot _eqPanelPrefab = default;
	[SerializeField] private Animator _panelAnimator = default;
	[SerializeField] private Transform _slotsLayout = default;
	[SerializeField] private QueryDropdown _queryDropdown = default;
	[SerializeField] private List<EQSlot> _mySlots = new List<EQSlot>();
	/// <summary>
	/// This is the lower bound on the slot count: RefillSlots tops the list up to it, and
	/// RefreshSlots stops removing slots once the count reaches it.
	/// </summary>
	[SerializeField] private float _minSlotCount = 10;

	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly Equipment _equipment;
	[Inject] private readonly HUDController _hudController;
	[Inject] private readonly DiContainer _diContainer;

	public bool IsOpened { get; private set; }

	private ShopCategory _currentFilter;

	private void Awake()
	{
		RefillSlots();
	}

	private void OnEnable()
	{
		_signalBus.Subscribe<PutItemInWarehouseEvent>(LoadObj);
		_signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(ClosePanel);
		_queryDropdown.OnItemTypeFilterSet.AddListener(SetQueryFilter);
	}

	private void OnDisable()
	{
		// Mirrors the subscriptions in OnEnable, so a disabled warehouse gets no events or filter
		// changes.
		_signalBus.Unsubscribe<PutItemInWarehouseEvent>(LoadObj);
		_signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(ClosePanel);
		_queryDropdown.OnItemTypeFilterSet.RemoveListener(SetQueryFilter);
	}

	public void OpenWarehouse()
	{
		ResetQueryFilter();
		UpdateListByFilter();
		RefreshSlots();
		TogglePanel(true);
		_hudController.EnterMoreInfoMode(false);
	}

	private void LoadObj(PutItemInWarehouseEvent myEvent)
	{
		if (myEvent.Interactable == null)
		{
			Debug.LogException(new System.Exception("Trying to put null interactable into warehouse"));
			return;
		}
		
		// Detaches the item from its current parent before Equipment takes it.
		myEvent.Interactable.transform.SetParent(null);

		var info = myEvent.Interactable.GetItemInfo();

		if (info == null)
		{
			Debug.LogException(new System.Exception("Trying to put object without ItemInfo into warehouse"));
			return;
		}

		// A load puts the item back at its stored EQIndex, so slots are added until that index
		// exists. For example, EQIndex 12 with 10 slots adds three slots, giving a count of 13.
		if (myEvent.Load)
		{
			while (_equipment.GetSlotCount() <= info.EQIndex)
			{ AddSlot(); }
			_equipment.EquipToSlotOfID(info.EQIndex, myEvent.Interactable);
			return;
		}

		// Otherwise, slots are added until Equipment reports an empty warehouse slot that can take
		// this item's ID, and the item goes there.
		while (_equipment.ThereIsEmptySlotFor(info.ID, EQSlotType.Warehouse) == false)
		{ AddSlot(); }
		_equipment.EquipToProperSlot(myEvent.Interactable, EQSlotType.Warehouse, false);
	}

	public void CallPutWholeWarehouseIntoBackpack()
	{
		if (_equipment == null)
		{ return; }

		_equipment.MoveWarehouseEQToBackpack();
		RefreshSlots();
	}

	public void RefreshSlots()
	{
		RefillSlots();

		// Walks backwards so that RemoveAt does not shift indices still to be visited. Empty slots
		// anywhere in the list are removed until the count falls to _minSlotCount. For example, 14
		// slots with five empty ones stop after four removals.
		for (int i = _mySlots.Count - 1; i >= 0; i--)
		{
			if (_mySlots.Count <= _minSlotCount)
			{ break; }

			if (_mySlots[i].Interactables.Count <= 0)
			{
				RemoveSlotAt(i);
			}
		}

		// If every slot is now occupied, one new slot is added so there is always room for another
		// item.
		CheckForAddingLastSlot();
		_equipment.RefreshSlotColors();
	}

	private void ResetQueryFilter()
	{
		_currentFilter = ShopCategory.None;

		if (_queryDropdown != null)
		{
			_queryDropdown.ResetQuery();
		}
	}

	private void SetQueryFilter(ShopCategory query)
	{
		if (query != ShopCategory.None)
		{ _currentFilter = query; }
		else
		{ _currentFilter = ShopCategory.None; }

		UpdateListByFilter();
	}

	/// <summary>
	/// A slot's visibility is decided by the type of its first item. None shows every slot, and
	/// Other matches accessories, cleaning tools and the Other type. A filter with no case below
	/// leaves occupied slots as they are.
	/// </summary>
	private void UpdateListByFilter()
	{
		foreach (var item in _mySlots)
		{
			// Slots with no items are shown again once the filter is cleared; under any other
			// filter an empty slot keeps its current active state.
			if (item.Interactables.Count == 0 && _currentFilter == ShopCategory.None)
			{ item.gameObject.SetActive(true); }

			if(item.Interactables.Count != 0)
			{
				if (_currentFilter == ShopCategory.None)
				{ item.gameObject.SetActive(true); }
				else
				{
					var type = item.Interactables[0].GetItemInfo().Type;

					switch (_currentFilter)
					{
						case ShopCategory.Medical:
							if(type == ItemType.Medical)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;

						case ShopCategory.Decoration:
							if(type == ItemType.Decoration)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;

						case ShopCategory.Food:
							if(type == ItemType.Food)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;

						case ShopCategory.Toy:
							if(type == ItemType.Toy)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;

						case ShopCategory.Higiene:
							if(type == ItemType.Higiene)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;

						case ShopCategory.Other:
							if(type == ItemType.Accessorie)
							{ item.gameObject.SetActive(true); }
							else if(type == ItemType.CleaningTool)
							{ item.gameObject.SetActive(true); }
							else if(type == ItemType.Other)
							{ item.gameObject.SetActive(true); }
							else
							{ item.gameObject.SetActive(false); }
						break;
					}
				}
			}
		}
	}

	private void RefillSlots()
	{
		while(_mySlots.Count < _minSlotCount)
		{
			AddSlot();
		}
	}

	private void CheckForAddingLastSlot()
	{
		foreach (var item in _mySlots)
		{
			// An empty slot already exists, so no slot is added.
			if( item.Interactables.Count <= 0 )
			{ return; }
		}
		AddSlot();
	}

	private void RemoveSlotAt(int i)
	{
		var slot = _mySlots[i];
		// Unregisters the slot before removing and destroying it, so Equipment keeps no reference
		// to a destroyed object.
		_equipment.RemoveSlot(slot);
		_mySlots.RemoveAt(i);
		Destroy(slot.gameObject);
	}

	private void AddSlot()
	{
		// Zenject injects the new slot's dependencies and parents it under the layout.
		var slot = _diContainer.InstantiatePrefabForComponent<EQSlot>(_eqPanelPrefab, _slotsLayout);
		slot.SetType(EQSlotType.Warehouse);
		_mySlots.Add(slot);
		_equipment.AddSlot(slot);
	}

	public void CloseWarehouse()
	{
		TogglePanel(false);
		_hudController.ExitMoreInfoMode();
	}

	private void ClosePanel(ToggleMoreInfoModeReceiverEvent myEvent)
	{
		// Only an event that disables more-info mode closes the panel; an enabling event is
		// ignored.
		if (myEvent.Enable)
		{ return; }
		TogglePanel(myEvent.Enable);
	}

	private void TogglePanel(bool enable)
	{
		// The IsOpened checks stop repeated open or close calls from replaying the animation.
		if (enable && !IsOpened)
		{
			_panelAnimator.PlayInFixedTime("Show");
			IsOpened = true;
		}
		else if (!enable && IsOpened)
		{
			_panelAnimator.PlayInFixedTime("Hide");
			IsOpened = false;
		}
	}
}
