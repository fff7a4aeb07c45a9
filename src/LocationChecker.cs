/*
 * Tracks which Location trigger volume an object stands in and keeps the object registered with
 * that location. Trigger enter and exit maintain a list of overlapped locations. Each change,
 * enable or build mode switch reruns a search that keeps the current location while it still
 * overlaps, unless a higher priority one is found. Entering asks the location to take the object
 * as a child, or in build mode to decide on the warehouse. The change is then sent as a player
 * event or passed to the object's Interactable.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(BoxCollider))]
public class LocationChecker : MonoBehaviour
{
  public LocationType CurrentLocation
  {
    get
    {
      if (!_location)
      {
        return LocationType.None;
      }
      return _location.ThisLocation;
    }
  }
  public GameObject ObjectOfLocation
  {
    get
    {
      if (!_location)
      {
        return null;
      }
      return _location.MyRootObj;
    }
  }
  public Location Location
  {
    get
    {
      return _location;
    }
  }
  public GameObject GameObjectRoot => _gameObjectRoot;

  public Interactable Interactable { get; private set; }

  public bool IsPlayer => _isPlayer;
  public ShelterName ShelterName;

  public bool CanBeAssignedAsChild = true;

  [SerializeField]
  private bool _isPlayer = false;

  [SerializeField]
  private GameObject _gameObjectRoot;

  [SerializeField]
  private Location _location;

  [Inject]
  private readonly SignalBus _signalBus;

  [Inject]
  private readonly BuildMode _buildMode;
  [Inject]
  private readonly ExpandSystemController _expandSystem;

  private List<LocationBox> _locationsOverlapped = new List<LocationBox>();

  private BoxCollider _checkCollider;
  private LayerMask _layer;
  private BoxCollider _collider;
  private Location _avoidLocation;

  private void Awake()
  {
    _collider = GetComponent<BoxCollider>();

    // Without a set root, the nearest Interactable above becomes the root; without one of those,
    // the direct parent does.
    if (_gameObjectRoot == null)
    {
      Interactable = GetComponentInParent<Interactable>();
      if (Interactable == null)
      {
        _gameObjectRoot = transform.parent.gameObject;
      }
      else
      {
        _gameObjectRoot = Interactable.gameObject;
      }
    }
    else
    {
      Interactable = _gameObjectRoot.GetComponentInParent<Interactable>();
    }

    // The object's own location is skipped by the search so it never counts as being inside
    // itself. That location is the first one on its Furniture, or else any Location in the root's
    // children.
    if (_gameObjectRoot.TryGetComponent<Furniture>(out Furniture furniture) && furniture.Locations.Count > 0)
    {
      _avoidLocation = furniture.Locations[0];
    }

    if (_avoidLocation == null)
    {
      _avoidLocation = _gameObjectRoot.GetComponentInChildren<Location>();
    }

    _layer = LayerMask.NameToLayer("Location");
    _checkCollider = GetComponent<BoxCollider>();

    if (!_checkCollider.isTrigger)
    {
      _checkCollider.isTrigger = true;
    }
  }

  private void Update()
  {
    // Tag, layer and collider state are reapplied every frame. The tag also makes other checkers
    // ignore this one in IsObjectLocation.
    if (!gameObject.CompareTag("Location Checker"))
    {
      gameObject.tag = "Location Checker";
    }

    if (gameObject.layer != _layer)
    {
      gameObject.layer = _layer;
    }

    if (_collider.enabled == false)
    {
      _collider.enabled = true;
    }
  }

  private void OnEnable()
  {
    // Refreshing right away picks up overlaps without waiting for a build mode change.
    _signalBus.Subscribe<BuildModeChangedEvent>(RefreshLocation);

    RefreshLocation();
  }

  private void OnDisable()
  {
    _signalBus.Unsubscribe<BuildModeChangedEvent>(RefreshLocation);
    // The list is cleared so overlaps recorded before disabling are not reused after the next
    // enable.
    _locationsOverlapped.Clear();
  }

  // slow, but fault safe
  private void OnTriggerEnter(Collider other)
  {
    if (IsObjectLocation(other.gameObject, out Location location))
    {
      // Only one entry is kept per collider, so a repeated enter for the same collider is ignored.
      if (_locationsOverlapped.Find(box => (box.Collider == other)) != null)
      {
        return;
      }

      _locationsOverlapped.Add(new LocationBox(location, other));
      RefreshLocation();
    }
  }

  // slow, but fault safe
  private void OnTriggerExit(Collider other)
  {
    if (IsObjectLocation(other.gameObject, out Location location))
    {
      _locationsOverlapped.Remove(_locationsOverlapped.Find(box => (box.Collider == other)));
      RefreshLocation();
    }
  }

  private void RefreshLocation()
  {
    // The player keeps its location unchanged while build mode is on.
    if (_isPlayer && _buildMode.BuildModeEnabled)
    {
      return;
    }

    SetShelterName();

    Location foundLocation = FindCurrentLocation();
    if (foundLocation == null)
    {
      SetNoLocation();
      return;
    }

    EnterLocation(foundLocation, _buildMode.BuildModeEnabled);
  }

  public void EnterLocation(Location location, bool notAllowToAssignAsChild)
  {
    // Entering the current location again does nothing, which is why Refresh clears it first.
    if (_location == location)
    {
      return;
    }

    // Read before _location changes so the change can report the old type.
    LocationType lastLocationType = CurrentLocation;

    // In build mode the new location is asked about the warehouse instead of taking the object as
    // a child. Both paths leave the old location first.
    if (notAllowToAssignAsChild)
    {
      if (_location != null)
      {
        _location.OnObjectExit(this);
      }
      location.ShouldPutInWarehouse(this);
      _location = location;
    }
    else
    {
      if (_location != null)
      {
        _location.OnObjectExit(this);
      }
      location.TryAssignObjectAsAChild(this);
      _location = location;
    }

    OnChangeLocation(location, lastLocationType);
  }

  public void SetShelterName()
  {
    ShelterName = _expandSystem.GetShelterNameFromPosition(transform.position);
  }

  public void SetNoLocation()
  {
    if (_location == null)
    {
      return;
    }

    // The change is reported while _location still points at the old location, and only then is it
    // left.
    OnChangeLocation(null, _location.ThisLocation);
    _location.OnObjectExit(this);
    _location = null;
  }

  private Location FindCurrentLocation()
  {
    Location _overlappingLocation = null;

    // if still overlaps
    if (_location != null)
    {
      if (_locationsOverlapped.Find(box => (box.Location == _location)) != null)
      {
        _overlappingLocation = _location;
      }
    }

    foreach (LocationBox box in _locationsOverlapped)
    {
      Location loc = box.Location;

      if (loc.HideForPlayer && _isPlayer == true)
      {
        continue;
      }

      if (loc == _avoidLocation)
      {
        continue;
      }

      if (_overlappingLocation == null)
      {
        _overlappingLocation = loc;
      }
      else
      {
        // Only a strictly higher priority replaces the pick, so ties go to the seeded location or
        // the first listed one. For example, a current location at priority 2 stays against
        // another 2 but gives way to a 3.
        if (_overlappingLocation.LocationPriority < loc.LocationPriority)
        {
          _overlappingLocation = loc;
        }
      }
    }

    return _overlappingLocation;
  }

  private bool IsObjectLocation(GameObject obj, out Location location)
  {
    location = null;

    if (obj.CompareTag("Location Checker"))
    {
      return false;
    }

    if (obj.TryGetComponent<Location>(out Location component))
    {
      location = component;
      return true;
    }

    return false;
  }

  protected virtual void OnChangeLocation(Location newLocation, LocationType lastLocation)
  {
    // Players broadcast the change, with None when there is no location. Other objects hand it to
    // their Interactable if Awake found one.
    if (_isPlayer)
    {
      LocationType newLocationType = LocationType.None;
      if (newLocation != null)
      {
        newLocationType = newLocation.ThisLocation;
      }

      _signalBus.Fire(new PlayerChangedLocationEvent { NewLocation = newLocationType, LastLocation = lastLocation, EnteredLocation = newLocation });
    }
    else
    {
      if (Interactable == null)
      {
        return;
      }

      Interactable.OnChangeLocation(lastLocation, newLocation);
    }
  }

  // cheap but unsure if works properly
  public bool IsCenterInsideLocation()
  {
    if (Location == null)
    {
      return false;
    }

    // The test point is the object's X and Z at height 0.2, checked against every BoxCollider on
    // the location's object.
    Vector3 pos = new Vector3(transform.position.x, 0.2f, transform.position.z);
    BoxCollider[] boxes = Location.GetComponents<BoxCollider>();
    foreach (BoxCollider box in boxes)
    {
      if (box.bounds.Contains(pos))
      {
        return true;
      }
    }

    return false;
  }

  public Vector3 GetRandomPosInsideLocation(float Y)
  {
    // With no location, the object's own position at height Y is returned.
    if (Location == null)
    {
      Vector3 vector = transform.position;
      vector.y = Y;
      return vector;
    }

    return Location.RandomPointInBounds(Y);
  }

  public void Refresh()
  {
    // Clearing first bypasses EnterLocation's same-location return, so the current location
    // receives exit and enter calls again.
    SetNoLocation();
    RefreshLocation();
  }

  private class LocationBox
  {
    public Location Location;
    public Collider Collider;

    public LocationBox(Location location, Collider coll)
    {
      Location = location;
      Collider = coll;
    }
  }
}
