/*
 * Handles one placed area with a trigger volume: it parents objects that enter under
 * _itemsParentObj, unparents them when they leave, and tells the signal bus when the player enters
 * a dog run, cat run or stable. While build mode drags the placeable that owns this location,
 * ShouldPutInWarehouse queues room objects in _putToStorage. When that drag ends at a valid spot,
 * Dragging sends each queued object to the warehouse or refunds and destroys it. While any drag is
 * in progress, OnObjectExit drops an object from the queue instead of unparenting it. The location
 * also owns a DoorBuildingManager, created at injection and switched on and off with the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class Location : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly FundsManager _funds;
    [Inject] private readonly ItemsFiles _itemsFiles;
    [Inject] private readonly BuildMode _buildMode;
    [Inject] private readonly DiContainer _container;
    public bool AbleToPutObjectsToBuilding;

    [SerializeField] private bool _hideForPlayer;
    [SerializeField] private int _locationPriority;
    [SerializeField] private Transform _itemsParentObj;
    [SerializeField] private bool _doNotUnparent;
    [SerializeField] private ItemInfo _itemInfo;

    private BoxCollider _coll;

    /// <summary>
    /// Set false while any placeable is being dragged, since every drag event updates it; this
    /// blocks parenting and changes how exits are handled.
    /// </summary>
    bool _ableToBecomeParent = true;
    /// <summary>
    /// Objects waiting to be stored or refunded when this location's own item is dropped.
    /// </summary>
    List<LocationChecker> _putToStorage = new List<LocationChecker>();
    public LocationType ThisLocation;
    public int LocationPriority { get { return _locationPriority; } }
    public bool HideForPlayer { get { return _hideForPlayer; } }
    public Transform ItemsParent { get { return _itemsParentObj; } }
    public DoorBuildingManager DoorBuildingManager { get; private set; }
    public GameObject MyRootObj;

    #region initialize
    [Inject]
    private void Initialize()
    {
        DoorBuildingManager = new DoorBuildingManager();
        _container.QueueForInject(DoorBuildingManager);
    }

    private void OnEnable()
    {
        DoorBuildingManager.OnEnable();
        _signalBus.Subscribe<PlaceableDragEvent>(Dragging);
    }

    private void OnDisable()
    {
        DoorBuildingManager.OnDisable();
        _signalBus.Unsubscribe<PlaceableDragEvent>(Dragging);
    }

    void Start()
    {
        _coll = GetComponent<BoxCollider>();
    }
    #endregion

    /// <summary>
    /// The flag update runs for every drag event. The rest runs only for the placeable whose Info
    /// is this location's ItemInfo, and only when it is dropped somewhere it can be placed;
    /// otherwise the queue is kept.
    /// </summary>
    private void Dragging(PlaceableDragEvent myEvent)
    {
        _ableToBecomeParent = !myEvent.IsBeingDragged;
        if (_itemInfo == null) { return; }
        if (_itemInfo != myEvent.Placable.Info) { return; }
        if (!myEvent.IsBeingDragged && myEvent.Placable.CanBePlaced())
        {
            // Walks backwards so RemoveAt does not skip the next entry; entries with a missing
            // object, root, interactable or item info are dropped.
            for (int i = _putToStorage.Count - 1; i >= 0; i--)
            {
                LocationChecker el = _putToStorage[i];

                if(el == null)
                {
                    _putToStorage.RemoveAt(i);
                }
                else if (el.GameObjectRoot == null)
                {
                    _putToStorage.RemoveAt(i);
                }else if (el.Interactable == null)
                {
                    _putToStorage.RemoveAt(i);
                }
                else if(el.Interactable.GetItemInfo() == null)
                {
                    _putToStorage.RemoveAt(i);
                }
                else if(el.Interactable != null && el.Interactable.GetItemInfo().CanBeStoredInEquipment)
                {
                    _signalBus.Fire(new PutItemInWarehouseEvent() { Interactable = el.Interactable });
                }
                else
                {
                    // Objects that cannot go to the warehouse are refunded at their catalogue cost
                    // and destroyed; if the item is not found, the object is left alone.
                    Item actualItem = _itemsFiles.GetItem(el.Interactable.GetItemID());
                    if (actualItem != null)
                    {
                        // Mathf.RoundToInt rounds halves to even, so a cost of 12.5 refunds 12 and
                        // 13.5 refunds 14.
                        _funds.Refund(Mathf.RoundToInt(actualItem.Cost));
                        Destroy(el.GameObjectRoot);
                    }
                }
            }
            // The queue is emptied after every successful drop, whatever happened to each entry.
            _putToStorage.Clear();
        }
    }

    /// <summary>
    /// Needs the BoxCollider cached in Start; x and z are random within its world bounds and y is
    /// the caller's.
    /// </summary>
    public Vector3 RandomPointInBounds(float animalY)
    {
        return new Vector3(
            Random.Range(_coll.bounds.min.x, _coll.bounds.max.x),
            animalY,
            Random.Range(_coll.bounds.min.z, _coll.bounds.max.z)
            );
    }


    /// <summary>
    /// Queues an object only in build mode, when this location allows it, and when the object sits
    /// in a Room location other than this one and is pickable. It returns true only on the first
    /// queuing, and a repeat call for the same checker returns false.
    /// </summary>
    public bool ShouldPutInWarehouse(LocationChecker locationChecker)
    {
        if (AbleToPutObjectsToBuilding == false) { return false; }
        if (_buildMode.BuildModeEnabled == false) { return false; }
        // Objects whose root's grandparent is tagged "Room" are excluded.
        if (IsLocationARoom(locationChecker)) { return false; }

        if (locationChecker.Location == this) { return false; }
        if (locationChecker.CurrentLocation != LocationType.Room) { return false; }
        if (locationChecker.Interactable == null) { return false; }
        if (locationChecker.Interactable.Pickable == false) { return false; }
        if (_putToStorage.Contains(locationChecker)) { return false; }

        _putToStorage.Add(locationChecker);
        return true;
    }

    /// <summary>
    /// Keeps the world position while reparenting; skipped during any drag and for objects that may
    /// not be children.
    /// </summary>
    public void TryAssignObjectAsAChild(LocationChecker locationChecker)
    {
        if (_itemsParentObj == null) { return; }
        if (_ableToBecomeParent == false) { return; }
        if (locationChecker.CanBeAssignedAsChild == false) { return; }
        if (locationChecker.GameObjectRoot == null) { return; }

        locationChecker.GameObjectRoot.transform.SetParent(_itemsParentObj, true);
    }

    /// <summary>
    /// True only for a non-player object whose root has a grandparent tagged "Room"; any missing
    /// link returns false.
    /// </summary>
    bool IsLocationARoom(LocationChecker locationChecker)
    {
        if (locationChecker == null) { return false; }
        if (locationChecker.IsPlayer) { return false; }
        if (locationChecker.GameObjectRoot == null) { return false; }
        if (locationChecker.GameObjectRoot.transform.parent == null) { return false; }
        if (locationChecker.GameObjectRoot.transform.parent.transform.parent == null) { return false; }
        if (locationChecker.GameObjectRoot.transform.parent.transform.parent.gameObject.CompareTag("Room") == false) { return false; }
        return true;
    }

    /// <summary>
    /// During a drag an exit only removes the object from the queue. Otherwise the object is
    /// unparented, unless _doNotUnparent is set, and only when it is a direct child of the items
    /// parent.
    /// </summary>
    public void OnObjectExit(LocationChecker locationChecker)
    {
        if (_ableToBecomeParent == false)
        {
            _putToStorage.Remove(locationChecker);
        }
        else
        {
            if (_itemsParentObj && locationChecker.GameObjectRoot != null && _doNotUnparent == false)
            {
                for (int i = _itemsParentObj.childCount - 1; i >= 0; i--)
                {
                    if (_itemsParentObj.GetChild(i).gameObject == locationChecker.GameObjectRoot)
                    {
                        locationChecker.GameObjectRoot.transform.SetParent(null);
                        return;
                    }
                }
            }
        }
    }


    /// <summary>
    /// The player is recognised by the tag on the entering collider's parent, not on the collider
    /// itself.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.parent != null)
        {
            if (other.transform.parent.gameObject.CompareTag("Player"))
            {
                if (ThisLocation.Equals(LocationType.DogRun) || ThisLocation.Equals(LocationType.CatRun))
                {
                    _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PlayerEnterEnclosure });
                }
            }


            if (other.transform.parent.gameObject.CompareTag("Player") && ThisLocation.Equals(LocationType.Stable))
            {
                _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PlayerEnteredStable });
            }
        }


    }
}
