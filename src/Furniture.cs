/*
 * Lets a piece of furniture be dragged, validated and attached to a compatible building.
 * ProcessCollisions fills two lists: the compatible buildings overlapped and the blocking objects
 * touched. CanPlace reads both lists to accept or reject the current spot, while TryMove follows
 * the cursor on a plane and pushes the object flush against walls found by WallHit. After placing
 * finishes, the building join runs one frame later through a coroutine; after the
 * loading-completed signal it runs at once. Interactables set down on the furniture are tracked so
 * they move with it while dragged, are handed back to a location's items parent afterwards, and
 * are sent to the warehouse or demolished when the furniture is sold.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.Linq;

public class Furniture : Placeable
{
    [SerializeField] private bool _stayOnNotFurnished;
    [SerializeField] private bool _groundDecoration;
    [SerializeField] private bool _canBePlacedOnOutsideWalls = true;
    [SerializeField] private bool _isWallDecoration;
    [SerializeField] protected ItemID[] _compatibleBuildings;
    /// <summary>
    /// Walls and same-layer items currently touching; while any entry remains, inside placement
    /// fails in CanPlace.
    /// </summary>
    [SerializeField] private List<GameObject> _collisionOverlaps = new();
    [SerializeField] private List<Interactable> _interactablesPlacedDown = new();
    [SerializeField] protected Transform _modelHolder;
    /// <summary>
    /// Compatible buildings currently overlapped; inside placement needs exactly one entry.
    /// </summary>
    private List<Building> _correctBuildingsOverlapped = new();
    [Inject] private readonly LayerMasks _layerMasks;
    [Inject] private readonly Logger _logger;
    /// <summary>
    /// True only while the rotation exactly matches the hit wall's normal; cleared whenever the
    /// cursor ray finds no wall.
    /// </summary>
    private bool _stuckToWall;
    /// <summary>
    /// Parent of the last active placed-down interactable, saved at drag start and used when no
    /// location is known on drop.
    /// </summary>
    private Transform _previousInteractablesParent;
    private BoxCollider _placeOptionalColider;
    /// <summary>
    /// Starts locked so the first successful join, such as the one after loading, is not logged;
    /// DonePlacing unlocks it first, so joins made by the player are logged.
    /// </summary>
    private bool _isLoggingLocked = true;

    public Building BuildingWeAreIn { get; set; }

    public bool GroundDecoration => _groundDecoration;
    public bool StayOnNotFurnished => _stayOnNotFurnished;
    [field: SerializeField] public bool DoNotHide { get; private set; }

    protected override void Start()
    {
        base.Start();
        
        _placeOptionalColider = GetComponent<BoxCollider>();
    }
    
    protected override void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled object gets no loading callbacks.
        _signalBus.Subscribe<LoadingCompletedEvent>(AfterLoading);
        
        base.OnEnable();
    }
    
    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<LoadingCompletedEvent>(AfterLoading);
        
        base.OnDisable();
    }

    private void AfterLoading()
    {
        TryAddSelfToBuilding();
    }

    private void UnlockLogs()
    {
        if (_isLoggingLocked)
        {
            _isLoggingLocked = false;
        }
    }

    /// <summary>
    /// Picks the first overlapped compatible building, or else a Building found up the parent
    /// chain, reparents under its first location's items parent keeping the world pose, and
    /// registers with it.
    /// </summary>
    private void TryAddSelfToBuilding()
    {
        _colliderManager.ProcessCollision();
        
        if (_correctBuildingsOverlapped.Count > 0)
        {
            BuildingWeAreIn = _correctBuildingsOverlapped[0];
        }
        if (BuildingWeAreIn == null)
        {
            BuildingWeAreIn = gameObject.GetComponentInParent<Building>();
        }
        if (BuildingWeAreIn != null)
        {
            // A building found through the parent chain is added here so later placement checks
            // count it as overlapped.
            if (!_correctBuildingsOverlapped.Contains(BuildingWeAreIn))
            {
                _correctBuildingsOverlapped.Add(BuildingWeAreIn);
            }
            if (BuildingWeAreIn.Locations.Count > 0)
            {
                transform.SetParent(BuildingWeAreIn.Locations[0].ItemsParent, true);
            }
            BuildingWeAreIn.AddFurniture(this);
            if (!_isLoggingLocked)
            {
                _logger.Log(LogType.Log, "Furniture", this, $"Furniture {Info.name} ADDED to building \"{BuildingWeAreIn.Info.name}\"");
            }
            UnlockLogs();
        }

        // Runs even when no building was found; with a null location the interactables go back to
        // the parent saved at drag start.
        GiveBackPlacedDownInteractablesToPreviousParent(Info.LocationChecker.Location);
    }

    /// <summary>
    /// Duplicates are ignored, and the item is parented keeping its world pose.
    /// </summary>
    public void PutDownInteractable(Interactable interactable)
    {
        if (!_interactablesPlacedDown.Contains(interactable))
        {
            _interactablesPlacedDown.Add(interactable);
        }

        interactable.transform.SetParent(DefaultItemsParent(), true);
    }

    /// <summary>
    /// Returns the first location's items parent, or else a "Model holder" child, created once and
    /// cached in _modelHolder.
    /// </summary>
    public Transform DefaultItemsParent()
    {
        if (Locations == null || Locations.Count == 0)
        {
            if (_modelHolder == null)
            {
                _modelHolder = new GameObject("Model holder").transform;
                _modelHolder.parent = transform;
            }
            return _modelHolder;
        }
        return Locations[0].ItemsParent;
    }

    public void PickupInteractable(Interactable interactable)
    {
        interactable.EndDragWhilePlacedOnFurniture();
        _interactablesPlacedDown.Remove(interactable);
    }

    public void MarkAsPlaced()
    {
        // Signals the drag ended without passing compatible buildings, unlike
        // NotifyPlacedInBuilding.
        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this });
    }

    public override void DragFromBuildMenu(int cost)
    {
        base.DragFromBuildMenu(cost);
        
        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = true, Placable = this, CompatibleBuildings = _compatibleBuildings });
        
        if (_modelHolder == null)
        {
            return;
        }
        // Interactables already under the model holder are bound to this furniture so they are
        // tracked from the start.
        foreach (Interactable interactable in _modelHolder.GetComponentsInChildren<Interactable>())
        {
            interactable.InjectToFurniture(this);
        }
    }

    public virtual void MyBuildingDraggedFromBuildMode()
    {

    }

    /// <summary>
    /// Guards run in order and each one stops the drag. In demolish mode the furniture is never
    /// dragged; the player is asked to confirm a sale instead.
    /// </summary>
    protected override void TryStartDragging()
    {
        if (ShouldSkipDragging())
        {
            return;
        }

        CheckForDisabledCollisions();

        if (!Draggable)
        {
            return;
        }

        if (_buildMode.Demolishing)
        {
            if (_gameplaySettings.BlockDemolishing)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishDuringMission));
                return;
            }

            // Blocks selling the furniture whose child ComputerManager is the one currently in
            // use.
            if (_buildMode.ComputerInUse != null && _buildMode.ComputerInUse == gameObject.GetComponentInChildren<ComputerManager>())
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishComputer));
                return;
            }

            if (_notDemolishabled)
            {
                _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolish));
                return;
            }

            if (DoAnimalsBlockDemolishion(true))
            {
                return;
            }
            // Demolish runs only on the positive answer; the negative action does nothing.
            _signalBus.Fire(new CreateNotificationEvent
            {
                TitleKey = TranslationKeys.AskToDemolishTitle,
                NotificationKey = TranslationKeys.AskToSellFurniture,
                PositiveAction = Demolish,
                NegativeAction = () => { }
            });
            return;
        }

        if (DoAnimalsBlockMove(true))
        {
            return;
        }

        // Detaches from the building before moving, so the building no longer lists this furniture
        // and the transform moves freely.
        if (BuildingWeAreIn != null)
        {
            BuildingWeAreIn.RemoveFurniture(this);
            BuildingWeAreIn = null;
            transform.parent = null;
        }
        
        Ray ray = _camera.ScreenPointToRay(_input.CursorPositionUI);
        StartDragging(ray);
        // Cleared so overlaps from the old spot do not block the first placement checks.
        _collisionOverlaps.Clear();
        ReparentPlacedDownInteractablesToFurniture();
        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = true, Placable = this, CompatibleBuildings = _compatibleBuildings });
    }

    private void ReparentPlacedDownInteractablesToFurniture()
    {
        if (_interactablesPlacedDown.Count == 0)
        {
            return;
        }
        // Scans from the end and keeps the parent of the first non-null, active interactable
        // found. For [A, B(null), C], C's parent is saved.
        for (int i = _interactablesPlacedDown.Count - 1; i >= 0; i--)
        {
            if (_interactablesPlacedDown[i] == null || !_interactablesPlacedDown[i].isActiveAndEnabled)
            {
                continue;
            }
            Debug.Log(_interactablesPlacedDown[i].transform.parent);
            _previousInteractablesParent = _interactablesPlacedDown[i].transform.parent;
            break;
        }

        // Null entries are dropped first so the loop below can touch each transform.
        _interactablesPlacedDown.RemoveAll(x => x == null);
        foreach (Interactable interactable in _interactablesPlacedDown)
        {
            interactable.StartDragWhilePlacedOnFurniture();
            interactable.transform.SetParent(DefaultItemsParent());
        }
    }

    private void GiveBackPlacedDownInteractablesToPreviousParent(Location location)
    {
        Transform itemsParent = (location == null) ? _previousInteractablesParent : location.ItemsParent;
        foreach (Interactable interactable in _interactablesPlacedDown)
        {
            interactable.EndDragWhilePlacedOnFurniture();
            interactable.transform.parent = itemsParent;
        }
    }

    /// <summary>
    /// Storable items go to the warehouse first and leave the list, so DemolishInteractables gets
    /// only the rest.
    /// </summary>
    protected override void Demolish()
    {
        TryMoveItemsToWarehouse();
        
        if (BuildingWeAreIn != null)
        {
            _logger.Log(LogType.Log, "Furniture", this, $"Furniture {Info.name} SOLD from building \"{BuildingWeAreIn.Info.name}\"");
            BuildingWeAreIn.RemoveFurniture(this);
        }

        DemolishInteractables(_interactablesPlacedDown);
        base.Demolish();
    }

    private void TryMoveItemsToWarehouse()
    {
        if (_interactablesPlacedDown.Count == 0)
        {
            return;
        }
        bool hasSent = false;
        // Iterates backward so RemoveAt does not shift unvisited entries. For [A, B, C] with only
        // B storable: i=2 keeps C, i=1 removes B, i=0 keeps A.
        for (int i = _interactablesPlacedDown.Count - 1; i >= 0; i--)
        {
            ItemInfo itemInfo = _interactablesPlacedDown[i].GetItemInfo();
            if (itemInfo == null || !itemInfo.CanBeStoredInEquipment)
            {
                continue;
            }
            Interactable interactable = _interactablesPlacedDown[i];
            _signalBus.Fire(new PutItemInWarehouseEvent { Interactable = interactable });
            _interactablesPlacedDown.RemoveAt(i);
            hasSent = true;
        }

        // Sends one notification however many items were moved.
        if (hasSent)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ItemsMovedToWarehouse));
        }
    }

    public override void ProcessCollisions(Collider other, bool entered)
    {
        // The furniture's own child colliders are treated as exits, so its parts never count as
        // overlaps.
        if (other.transform.IsChildOf(transform))
        {
            entered = false;
        }
        if (other.gameObject == gameObject)
        {
            return;
        }
        
        
        // Wall contacts go straight into the blocking list, whatever else the collider is.
        if (other.gameObject.CompareTag(Tags.Wall))
        {
            if (entered){
                if (!_collisionOverlaps.Contains(other.gameObject))
                {
                    _collisionOverlaps.Add(other.gameObject);
                }
            }
            else {
                _collisionOverlaps.Remove(other.gameObject);
            }
        }

        // A snap target is taken only on entry while dragging. Any other snapping-tag event clears
        // it, including the exit of a different snap area.
        if (_isBeingDragged && _snappable && entered && other.gameObject.CompareTag(Tags.Snapping))
        {
            _snapping = other.gameObject.GetComponent<SnapInformation>();
        }
        else if (_snappable && other.gameObject.CompareTag(Tags.Snapping))
        {
            _snapping = null;
        }
        ItemInfo info = other.GetComponent<ItemInfo>();
        if (info == null)
        {
            return;
        }

        Building building = info.GetComponent<Building>();
        // A compatible building is tracked only in the building list and never blocks.
        if (IsBuildingCompatible(building))
        {
            HandleBuildingCollision(building, entered);
            return;
        }

        if (!CollidesWithCorrectLayer(info))
        {
            return;
        }
        HandleItemCollision(info, entered);
    }

    /// <summary>
    /// Accepts an exact ID match. Under ANY, every building type except Warehouse and Dumpster is
    /// accepted; with [ANY], a Dumpster is rejected.
    /// </summary>
    private bool IsBuildingCompatible(Building building)
    {
        if (building == null)
        {
            return false;
        }

        if (building.Info != null && Utils.Contains(_compatibleBuildings, building.Info.ID))
        {
            return true;
        }

        if (Utils.Contains(_compatibleBuildings, ItemID.ANY))
        {
            if (building.BuildingType == BuildingType.Warehouse)
            {
                return false;
            }

            if (building.BuildingType == BuildingType.Dumpster)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    private void HandleItemCollision(ItemInfo info, bool entered)
    {
        if (info == null)
        {
            return;
        }
        if (entered)
        {
            // Snapping-tagged items never block placement.
            if (info.gameObject.CompareTag(Tags.Snapping))
            {
                return;
            }
            if (_collisionOverlaps.Contains(info.gameObject))
            {
                return;
            }

            _collisionOverlaps.Add(info.gameObject);
        }
        else
        {
            _collisionOverlaps.Remove(info.gameObject);
        }
    }

    private void HandleBuildingCollision(Building building, bool entered)
    {
        if (building == null)
        {
            return;
        }

        if (entered)
        {
            if (_correctBuildingsOverlapped.Contains(building))
            {
                return;
            }

            _correctBuildingsOverlapped.Add(building);
        }
        else
        {
            _correctBuildingsOverlapped.Remove(building);
        }
    }

    /// <summary>
    /// Items block only when their ground-decoration flag equals ours; an item without a Furniture
    /// component counts as not a ground decoration. For example, a ground rug and a table ignore
    /// each other.
    /// </summary>
    private bool CollidesWithCorrectLayer(ItemInfo info)
    {
        bool hisGroundDecoration = false;
        if (info.TryGetComponent(out Furniture furniture) && furniture.GroundDecoration)
        {
            hisGroundDecoration = true;
        }
        if (_groundDecoration == hisGroundDecoration)
        {
            return true;
        }
        return false;
    }

    protected override void DonePlacing(bool success)
    {
        base.DonePlacing(success);
        UnlockLogs();
        // The join is deferred through a coroutine rather than run here.
        StartCoroutine(LateTryAddSelftoBuilding());
    }

    private System.Collections.IEnumerator LateTryAddSelftoBuilding()
    {
        // Waits one frame before joining the building.
        yield return null;

        TryAddSelfToBuilding();
        
        if (BuildingWeAreIn != null)
        {
            NotifyPlacedInBuilding();
        }

        _colliderManager.CleanupCache();
    }
    

    /// <summary>
    /// Order matters: snapping, shelter and outside placement come before the overlap checks, so
    /// valid outside placement succeeds even with blocking overlaps.
    /// </summary>
    protected override bool CanPlace()
    {
        if (_snappable && _snapping == null)
        {
            return false;
        }

        // The test point uses the object's x and z at a fixed height of 0.2, whatever the object's
        // own y.
        Vector3 fixedPos = new(transform.position.x, 0.2f, transform.position.z);

        if (!IsInDestinedShelter())
        {
            return false;
        }

        if (CanPlaceOutside(fixedPos))
        {
            return true;
        }

        if (_collisionOverlaps.Count > 0)
        {
            return false;
        }

        if (_correctBuildingsOverlapped.Count == 0)
        {
            return false;
        }

        // Two compatible buildings at once is ambiguous and is rejected.
        if (_correctBuildingsOverlapped.Count > 1)
        {
            return false;
        }

        if (_correctBuildingsOverlapped[0] == null)
        {
            return false;
        }

        if (_correctBuildingsOverlapped[0].GetComponent<BoxCollider>() == null)
        {
            Debug.LogError("Missing boxColliders of correct building overlapped", this);
            return false;
        }

        if (_isWallDecoration)
        {
            return CanBePlacedWallDecoration(fixedPos);
        }

        return OverlapsCorrectBuilding(fixedPos);
    }

    private bool CanBePlacedWallDecoration(Vector3 fixedPos)
    {
        if (!OverlapsCorrectBuilding(fixedPos))
        {
            return false;
        }
        if (!_stuckToWall)
        {
            return false;
        }
        if (_canBePlacedOnOutsideWalls)
        {
            return true;
        }

        // Negative when the building's centre lies behind the facing direction. With the building
        // at (0,0,0), furniture at (5,0,0) facing +x gives a direction of (-1,0,0) and a dot of
        // -1, so it is rejected.
        float _dot = Vector3.Dot((_correctBuildingsOverlapped[0].transform.position - transform.position).normalized, transform.forward);
        if (_dot < 0)
        {
            return false;
        }
        return true;
    }

    private bool OverlapsCorrectBuilding(Vector3 fixedPos)
    {
        // False when the building has no BoxCollider; otherwise any collider whose bounds contain
        // the point is enough.
        if (_correctBuildingsOverlapped[0].TryGetComponent(out BoxCollider placeOn))
        {
            BoxCollider[] boxColliders = _correctBuildingsOverlapped[0].GetComponents<BoxCollider>();
            for (int i = 0; i < boxColliders.Length; i++)
            {
                if (boxColliders[i].bounds.Contains(fixedPos))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CanPlaceOutside(Vector3 fixedPos)
    {
        if (!Utils.Contains(_compatibleBuildings, ItemID.Outside))
        {
            return false;
        }

        return IsOutside(fixedPos);
    }

    /// <summary>
    /// Returns false if the point is inside an overlapped building, if another overlap is not under
    /// our items parent, or if the point is inside a compatible building.
    /// </summary>
    public bool IsOutside(Vector3 fixedPos)
    {
        foreach (GameObject overlap in _collisionOverlaps)
        {
            if (overlap == null)
            {
                Debug.LogError($"Collsion object you want to check is null in {typeof(Furniture)} in {nameof(IsOutside)}");
                continue;
            }
            if (overlap.TryGetComponent(out Building building))
            {
                if (!IsInsideBuilding(building, fixedPos))
                {
                    continue;
                }
                return false;
            }
            // Items resting on this furniture sit under its items parent and are ignored.
            if (!overlap.transform.IsChildOf(DefaultItemsParent()))
            {
                return false;
            }
        }

        foreach (Building building in _correctBuildingsOverlapped)
        {
            if (IsInsideBuilding(building, fixedPos))
            {
                return false;
            }
        }
        return true;
    }

    private bool IsInsideBuilding(Building building, Vector3 pos)
    {
        if (building == null)
        {
            Debug.LogError($"Collision object you want to check is null in {typeof(Furniture)} in {nameof(IsOutside)}");
            return false;
        }
        BoxCollider[] boxColliders = building.GetComponents<BoxCollider>();
        if (boxColliders.Length == 0)
        {
            Debug.LogError($"Missing building's collider", this);
            return false;
        }
        for (int i = 0; i < boxColliders.Length; i++)
        {
            if (boxColliders[i].bounds.Contains(pos))
            {
                return true;
            }
        }
        return false;
    }

    protected override void TryMove()
    {
        if (!_isBeingDragged)
        {
            return;
        }
        if (_input == null)
        {
            return;
        }
        if (_camera == null)
        {
            return;
        }
        Ray ray = _camera.ScreenPointToRay(_input.CursorPositionUI);
        if (!_plane.Raycast(ray, out float distance))
        {
            return;
        }
        // The cursor hit on the drag plane plus the grab offset, then moved to the snap point if
        // one is set.
        Vector3 point = ray.GetPoint(distance) + _dragOffset;
        if (_snappable && _snapping != null)
        {
            point = _snapping.GetClosesPoint(point);
        }

        RaycastHit? wall = WallHit(ray);
        if (wall.HasValue)
        {
            Vector3? newPos = StickToWallPos(wall.Value);
            if (newPos.HasValue)
            {
                point = newPos.Value;
            }
        }
        else
        {
            // Without a wall under the cursor, wall decorations cannot pass
            // CanBePlacedWallDecoration.
            _stuckToWall = false;
        }
        transform.position = point;
    }

    private Vector3? StickToWallPos(RaycastHit hit)
    {
        if (_placeOptionalColider == null)
        {
            return null;
        }
        if (hit.collider == null)
        {
            return null;
        }
        // Floor hits, with the normal straight up, are not walls.
        if (hit.normal == Vector3.up)
        {
            return null;
        }
        // Dividing by 1.98 rather than 2 gives slightly more than half of each extent, leaving a
        // small gap from the wall.
        Vector3 tillPossitionSize = _placeOptionalColider.size / 1.98f;
        if (_isWallDecoration)
        {
            // Wall decorations turn to face along the normal, which makes the angle below 0 and
            // marks them stuck.
            transform.rotation = Quaternion.LookRotation(hit.normal);
        }
        float angle = Quaternion.Angle(transform.rotation, Quaternion.LookRotation(hit.normal)) * Mathf.Deg2Rad;
        _stuckToWall = angle == 0;

        // Blends the half extents by the angle to the wall. At 0 rad the offset is size.z/1.98 +
        // 0.01; at 90° it is size.x/1.98 + 0.01.
        float offsetX = Mathf.Abs((float)System.Math.Sin(angle)) * tillPossitionSize.x;
        offsetX += Mathf.Abs((float)System.Math.Cos(angle)) * tillPossitionSize.z;
        offsetX += 0.01f;

        Vector3 point = hit.normal * offsetX;
        point += hit.point;
        // Subtracts the rotated collider centre so the collider, not the pivot, sits against the
        // wall.
        point -= transform.rotation * _placeOptionalColider.center;
        point.y = 0;
        return point;
    }

    /// <summary>
    /// Unregisters from the building so it keeps no destroyed furniture.
    /// </summary>
    private void OnDestroy()
    {
        if (BuildingWeAreIn == null)
        {
            return;
        }
        BuildingWeAreIn.RemoveFurniture(this);
    }

    protected RaycastHit? WallHit(Ray ray)
    {
        // RaycastNonAlloc fills only the first entries. Unused slots keep a null collider and a
        // zero normal, so the full-length loop skips them.
        RaycastHit[] hits = new RaycastHit[100];
        int _numberOfHits = Physics.RaycastNonAlloc(ray, hits, Mathf.Infinity, _layerMasks.PlacingFurniture);
        if (_numberOfHits == 0)
        {
            return null;
        }

        List<RaycastHit> hitList = new();
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].normal == Vector3.up)
            {
                continue;
            }
            if (hits[i].collider == null)
            {
                continue;
            }
            if (hits[i].collider.gameObject == gameObject)
            {
                continue;
            }
            // Hits on items with another ID are skipped; hits on same-ID items and colliders
            // without ItemInfo are kept.
            if (hits[i].collider.TryGetComponent(out ItemInfo info))
            {
                if (info.ID != _info.ID)
                {
                    continue;
                }
            }
            hitList.Add(hits[i]);
        }

        // The second OrderBy is stable, so hits are grouped with non-wall-layer hits first (false
        // before true), each group ordered by distance. A wall at distance 2 comes after a same-ID
        // item at distance 5.
        hitList = hitList.OrderBy(hit => hit.distance).OrderBy(hit => hit.collider.gameObject.layer == LayerMask.NameToLayer("Wall")).ToList();

        if (hitList.Count == 0)
        {
            return null;
        }
        return hitList.First();
    }

    /// <summary>
    /// Main colliders are off while the parent building is dragged and come back in
    /// MyBuildingFinishedDragging.
    /// </summary>
    public void MyBuildingStartedDragging()
    {
        _colliderManager.ToggleMainColliders(false);
    }

    public void MyBuildingFinishedDragging()
    {
        _colliderManager.ToggleMainColliders(true);
    }

    public ItemID[] GetCompatibleBuildings()
    {
        return _compatibleBuildings;
    }

    /// <summary>
    /// Reports the module placement only when Info exists, then ends the drag with the compatible
    /// buildings attached.
    /// </summary>
    private void NotifyPlacedInBuilding()
    {
        if (Info != null)
        {
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.ModulePlaced, Id = Info.ID });
        }
        _signalBus.Fire(new PlaceableDragEvent { IsBeingDragged = false, Placable = this, CompatibleBuildings = _compatibleBuildings });
    }
}
