/*
 * Shows or hides a building's interior: furniture renderers, interactables resting inside the
 * location, prop renderers and the light. Visibility depends on whether the player is inside,
 * whether any door is open, and whether build mode is on. Location-change and build-mode signals
 * plus door events update the flags _cameraInside and _buildModeEnabled, and ToggleInterior
 * applies the result. OnEnable fetches the Location before subscribing, because the handlers read
 * it.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Location))]
public class InteriorDisabler : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly BuildMode _buildMode;
    [SerializeField] private GameObject _light;
    [SerializeField] private GameObject _props;
    private Location _location;
    private bool _cameraInside = false;
    private bool _buildModeEnabled = false;
    /// <summary>
    /// Remembers the last applied visibility and starts as shown. ToggleInterior uses it to do
    /// nothing when asked for the state it already has.
    /// </summary>
    private bool _enabled = true;

    void Start()
    {
        // Reads the current build mode once, so the interior matches it before any
        // BuildModeChangedEvent arrives.
        _buildModeEnabled = _buildMode.BuildModeEnabled;
        ToggleBuildMode(_buildModeEnabled);
    }

    private void OnEnable()
    {
        if(_location == null)
        {
            _location = GetComponent<Location>();
        }

        _signalBus.Subscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
        _signalBus.Subscribe<BuildModeChangedEvent>(ToggleBuildMode);
        _location.DoorBuildingManager.BuildingClosed += AllDoorsClosed;
        _location.DoorBuildingManager.BuildingOpened += AnyDoorOpened;
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
        _signalBus.Unsubscribe<BuildModeChangedEvent>(ToggleBuildMode);
        _location.DoorBuildingManager.BuildingClosed -= AllDoorsClosed;
        _location.DoorBuildingManager.BuildingOpened -= AnyDoorOpened;
    }

    private void PlayerChangedLocation(PlayerChangedLocationEvent myEvent)
    {
        // Entering this location always shows the interior. Leaving it hides the interior only
        // when build mode is off and no door is open.
        if (myEvent.EnteredLocation == _location)
        {
            _cameraInside = true;
            ToggleInterior(true);
        }
        else
        {
            _cameraInside = false;

            if (_buildModeEnabled)
            {
                return;
            }

            if (!_location.DoorBuildingManager.AnyDoorOpened)
            {
                ToggleInterior(false);
            }
        }
    }

    private void AllDoorsClosed()
    {
        // While build mode is on, closing every door keeps the interior shown.
        if (_buildModeEnabled)
        {
            return;
        }

        if (!_cameraInside)
        {
            ToggleInterior(false);
        }
    }

    private void AnyDoorOpened()
    {
        ToggleInterior(true);
    }

    private void ToggleBuildMode(BuildModeChangedEvent myEvent)
    {
        // Every build-mode state other than Off counts as build mode being on.
        ToggleBuildMode(myEvent.Mode != BuildModeState.Off);
    }

    /// <summary>
    /// When the player is outside and all doors are closed, visibility follows build mode; when
    /// inside or with a door open, the interior stays shown. For example, outside with doors closed
    /// and build mode off, the interior is hidden.
    /// </summary>
    private void ToggleBuildMode(bool enabled)
    {
        _buildModeEnabled = enabled;

        if (!_cameraInside)
        {
            if (!_location.DoorBuildingManager.AnyDoorOpened)
            {
                ToggleInterior(_buildModeEnabled);
            }
            else
            {
                ToggleInterior(true);
            }
        }
        else
        {
            ToggleInterior(true);
        }
    }

    void ToggleRenderer(bool enable)
    {
        if (_location == null)
        {
            return;
        }

        if (_location.ItemsParent == null)
        {
            return;
        }

        foreach (var furniture in _location.ItemsParent.GetComponentsInChildren<Furniture>())
        {
            if (furniture == null)
            {
                continue;
            }

            // Furniture flagged DoNotHide keeps its renderers in both directions.
            if (furniture.DoNotHide)
            {
                continue;
            }

            foreach (var item in furniture.transform.GetComponentsInChildren<Renderer>())
            {
                if (item == null)
                {
                    continue;
                }

                item.enabled = enable;
            }
        }

        // Interactables are skipped when held, set to RotateToNormal, lacking item info, or
        // centred outside the location, so only items resting inside get toggled.
        foreach (var interactable in _location.ItemsParent.GetComponentsInChildren<Interactable>())
        {
            if (interactable == null)
            {
                continue;
            }

            if (interactable.IsHeld())
            {
                continue;
            }

            if (interactable.RotateToNormal)
            {
                continue;
            }

            if (interactable.GetItemInfo() == null)
            {
                continue;
            }

            if (!interactable.GetItemInfo().LocationChecker.IsCenterInsideLocation())
            {
                continue;
            }

            interactable.ToggleRenderer(enable);
        }
    }

    void TogglePropsRenderer(bool enable)
    {
        if (_props == null)
        {
            return;
        }

        for (int i = 0; i < _props.transform.childCount; i++)
        {
            var child = _props.transform.GetChild(i);
            // Prop children on either interactable layer keep their renderers unchanged.
            if (child.gameObject.layer != LayerMask.NameToLayer("Interactable") &&
                child.gameObject.layer != LayerMask.NameToLayer("InteractableNoCollision"))
            {
                foreach (var item in child.GetComponentsInChildren<Renderer>())
                {
                    item.enabled = enable;
                }
            }
        }    
    }

    void ToggleLight(bool enable)
    {
        _light.SetActive(enable);
    }

    void ToggleInterior(bool enable)
    {
        // Returning on no change avoids walking every child renderer again.
        if (_enabled == enable)
        {
            return;
        }

        _enabled = enable;

        TogglePropsRenderer(enable);
        ToggleRenderer(enable);
        ToggleLight(enable);
    }
}
