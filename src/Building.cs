using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Building : Placeable
{
    // list of key furniture in this building
    [SerializeField]
    private List<Furniture> _furniture = new List<Furniture>();

    [SerializeField]
    private GameObject _roof;

    [SerializeField]
    private BuildingType _buildingType;

    public BuildingType BuildingType => _buildingType;

    private void Awake()
    {
        // Runs in Awake so the floor layer and colliders are set before any Start, including the
        // base Placeable one.
        ChangeFloorLayer();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void AddFurniture(Furniture furniture)
    {
        // Duplicates are ignored, so this can be called again on the same furniture without
        // creating extra entries.
        if (_furniture.Contains(furniture)) { return; }

        furniture.BuildingWeAreIn = this;
        _furniture.Add(furniture);
    }

    public void RemoveFurniture(Furniture furniture)
    {
        _furniture.Remove(furniture);
        // Also dropped from the overlap set so a removed item cannot keep blocking placement.
        _objectsOverlapping.Remove(furniture.gameObject);
    }

    public override void PrepareToUse()
    {
        foreach (Location location in Locations)
        {
            PrepareFurnituresToUse(location);
        }
        base.PrepareToUse();
    }

    private void PrepareFurnituresToUse(Location location)
    {
        foreach (Furniture furniture in location.ItemsParent.GetComponentsInChildren<Furniture>())
        {
            AddFurniture(furniture);

            // to start "Start" function on Destructable object
            // We need it now, NOW - unity won't wait so proceed with initiliazation on our own
            // "Start" callback for that script is called a little bit too late
            furniture.Info.Initialize();

            furniture.Info.LocationChecker.EnterLocation(location, false);
        }
    }

    /// <summary>
    /// Furniture is marked as placed only on success, but the dragging-finished notices and cache
    /// cleanup always run, including when placement is cancelled.
    /// </summary>
    protected override void DonePlacing(bool success)
    {
        base.DonePlacing(success);

        if (success)
        {
            foreach (Location location in Locations)
            {
                DonePlacing(location);
            }
        }

        foreach (Location location in Locations)
        {
            FinishedDragging(location);
        }

        _colliderManager.CleanupCache();
    }

    private void DonePlacing(Location location)
    {
        _info.LocationChecker.ShelterName = _expandSystem.GetShelterNameFromPosition(location.transform.position);

        // make furniture usable and functional
        List<Interactable> interactables = new List<Interactable>();
        // Furniture and interactables are gathered in one pass. The coroutines start only after
        // the loop, once every furniture item in the location has been marked as placed.
        for (int i = 0; i < location.ItemsParent.childCount; i++)
        {
            if (location.ItemsParent.GetChild(i).TryGetComponent(out Furniture furniture))
            {
                furniture.MarkAsPlaced();
            }
            else if (location.ItemsParent.GetChild(i).TryGetComponent(out Interactable interactable))
            {
                interactables.Add(interactable);
            }
        }
        foreach (Interactable interactable in interactables)
        {
            StartCoroutine(interactable.TryToInjectOurselfToFurniture());
        }
    }

    private void FinishedDragging(Location location)
    {
        // inform furnitures about "done building" state
        foreach (Furniture furniture in _furniture)
        {
            furniture.MyBuildingFinishedDragging();
        }

        // announce the change
        for (int i = 0; i < location.ItemsParent.childCount; i++)
        {
            if (location.ItemsParent.GetChild(i).TryGetComponent(out Interactable interactable))
            {
                interactable.DraggingBuilding(false);
            }
        }
    }

    public override void DragFromBuildMenu(int cost)
    {
        base.DragFromBuildMenu(cost);

        _roof.SetActive(false);

        _signalBus.Fire(new PlaceableDragEvent() { IsBeingDragged = true, Placable = this });

        // for some reason Locations is null from the very first moment
        if (Locations == null || Locations.Count == 0)
        {
            Locations = GetComponentsInChildren<Location>().ToList();
        }

        // In an unfurnished build, every child item except furniture flagged StayOnNotFurnished is
        // destroyed before locations are inspected.
        if (!_buildMode.FurnishedBuildings)
        {
            CleanUpModelHolder();
        }

        foreach (Location location in Locations)
        {
            CheckObjectsInside(location);
        }

        ToggleNavMashObstacles(false);
    }

    private void CheckObjectsInside(Location location)
    {
        // delete all interactables, turn off navmesh obstacles
        foreach (Interactable interactable in location.ItemsParent.GetComponentsInChildren<Interactable>())
        {
            // if this is the first time its being built, we must force its initiliazation without awaiting...
            interactable.ForceFasterInitialize();

            // tell them all that their mom is on their own
            interactable.OnToggleBuildMode(true);

            if (interactable.HasItemInfo())
            {
                interactable.GetItemInfo().Initialize();
                interactable.GetItemInfo().LocationChecker.EnterLocation(location, false);
            }
        }

        // write down which furnitures are there + tell them that their father is driving
        foreach (Furniture furniture in location.ItemsParent.GetComponentsInChildren<Furniture>())
        {
            AddFurniture(furniture);
            furniture.MyBuildingDraggedFromBuildMode();
            furniture.Info.Initialize();
            furniture.Info.LocationChecker.EnterLocation(location, false);
        }
    }

    protected override bool CanPlace()
    {
        if (!IsInDestinedShelter()) { return false; }

        // Placement requires both a position inside the destined shelter and no overlapping
        // objects.
        return _objectsOverlapping.Count == 0;
    }

    private void CleanUpModelHolder()
    {
        // in every location which building has
        foreach (Location location in Locations)
        {
            CleanupModelHolder(location);
        }
    }

    private void SetLocationShelterType()
    {
        _info.LocationChecker.ShelterName = _expandSystem.GetShelterNameFromPosition(transform.position);
    }

    private void CleanupModelHolder(Location location)
    {
        // for every item in this location
        for (int i = location.ItemsParent.childCount - 1; i >= 0; i--)
        {
            // specify if its a furnitures
            if (location.ItemsParent.GetChild(i).TryGetComponent(out Furniture furniture))
            {
                // but there are some furnitures that we want to stay on, if building is not furnished
                if (!furniture.StayOnNotFurnished)
                {
                    _furniture.Remove(furniture);
                    Destroy(location.ItemsParent.GetChild(i).gameObject);
                }
            }
            else
            {
				if (location.ItemsParent.GetChild(i).TryGetComponent(out Interactable interactable) && interactable.HasItemInfo())
                    print(interactable.GetItemInfo().LocationChecker.CanBeAssignedAsChild);
				Destroy(location.ItemsParent.GetChild(i).gameObject);
            }
        }
    }

    protected override void Demolish()
    {
        foreach (Location location in Locations)
        {
            Demolish(location);
        }
        base.Demolish();
    }

    private void Demolish(Location location)
    {
        // for every item in this location
        for (int i = location.ItemsParent.childCount - 1; i >= 0; i--)
        {
            if (location.ItemsParent.GetChild(i).TryGetComponent(out Furniture furniture))
            {
                _signalBus.Fire(new DemolishEvent() { Placable = furniture });
            }
        }
    }

    public override bool DoAnimalsBlockMove(bool notification = true)
    {
        // block move if there are animals in furniture(s)
        foreach (Furniture furniture in _furniture)
        {
            // Called with false so that only one notification is sent, the one below.
            if (furniture.DoAnimalsBlockMove(false))
            {
                if (notification)
                {
                    _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantMovePlaceableWithAnimals));
                }
                return true;
            }
        }

        return base.DoAnimalsBlockMove(notification);
    }

    public override bool DoAnimalsBlockDemolishion(bool notification = true)
    {
        foreach (Location location in Locations)
        {
            // The first blocking location stops the search.
            if (DoAnimalBlockDemolishionInLocation(location, notification)) { return true; }
        }

        return false;
    }

    private bool DoAnimalBlockDemolishionInLocation(Location location, bool notification)
    {
        for (int i = 0; i < location.ItemsParent.childCount; i++)
        {
            // if item is animal - block move
            if (location.ItemsParent.GetChild(i).CompareTag(Tags.Animal))
            {
                if (notification)
                {
                    _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantDemolishNotEnoughCages));
                }
                return true;
            }

            // if item is furniture - it might contain animal - check if it blocks move
            if (location.ItemsParent.GetChild(i).TryGetComponent(out Placeable placeable))
            {
                if (placeable.DoAnimalsBlockDemolishion(notification)) { return true; }
            }
        }

        return false;
    }

    protected override void StartDragging(Ray ray)
    {
        // all furnitures know that their father surely loves them
        foreach (Furniture furniture in _furniture)
        {
            // Furniture and interactables are notified before the base drag starts.
            furniture.MyBuildingStartedDragging();
        }

        // announce the change
        foreach (Location location in Locations)
        {
            for (int i = 0; i < location.ItemsParent.childCount; i++)
            {
                if (location.ItemsParent.GetChild(i).TryGetComponent(out Interactable interactable))
                {
                    interactable.DraggingBuilding(true);
                }
            }
        }

        base.StartDragging(ray);
    }

    private void ChangeFloorLayer()
    {
        // Lookup by path is relative to this building, so other buildings with the same name
        // are not matched.
        Transform floorTransform = transform.Find("Model/Floor");
        GameObject floor = floorTransform != null ? floorTransform.gameObject : null;

        if (floor == null)
        {
            Debug.LogError("Couldn't find object named \"Floor\" in " + name + ", so the layer will not be changed " +
                "do \"Ground\" and the Footsteps system may not work corretly.");
            return;
        }

        Transform[] compounds = floor.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the floor itself, so the loop below skips it and
        // changes only the child parts.
        if (compounds.Length == 0) { return; }

        foreach(Transform compound in compounds)
        {
            if (compound != floor.transform)
            {
                compound.gameObject.layer = LayerMask.NameToLayer("Ground");
                SetupRigidbodyOnFloor(compound);
                SetupColliderOnFloor(compound);
            }
        }
    }

    private void SetupRigidbodyOnFloor(Transform floor)
    {
        if (floor == null)
        {
            return;
        }

        if (floor.GetComponent<Rigidbody>() == null)
        {
            floor.gameObject.AddComponent<Rigidbody>();
        }

        Rigidbody floorRb = floor.GetComponent<Rigidbody>();
        // The rigidbody is kinematic so physics never moves the floor.
        floorRb.isKinematic = true;
        floorRb.useGravity = false;
    }

    private void SetupColliderOnFloor(Transform floor)
    {
        //We don't destoy the floor on replacing the furniture so we must update the collvider Mesh after whenever we replace it
        if (floor == null)
        {
            return;
        }

        if (floor.GetComponent<BoxCollider>() != null)
        {
            // A box collider is swapped for a mesh collider that follows the floor's actual shape.
            // Destroy is deferred to the end of the frame, so both colliders coexist until then.
            Destroy(floor.gameObject.GetComponent<BoxCollider>());
        }

        if (floor.GetComponent<MeshCollider>() == null)
        {
            floor.gameObject.AddComponent<MeshCollider>();
        }
    }
}
