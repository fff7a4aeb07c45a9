/*
 * Holds a camera item on a tripod and keeps it moving with the tripod. Use with a CameraInfo in
 * hand drops it, snaps it to the mount point, fires CameraPutOnTripodEvent and stores it; Update
 * then copies the mount pose onto it. A PickUp action event, subscribed while enabled, detects
 * that stored camera being taken, fires CameraTakenFromTripodEvent and releases it. Moves into or
 * out of the photography building fire the matching put or taken events, and hiding the tripod or
 * picking it up hides the camera.
 */
using UnityEngine;

public class Tripod : Interactable
{
    [SerializeField] private Transform _cameraPosition;

    private CameraInfo _cameraInfo;


    protected override void OnEnable()
    {
        // Shows an attached camera again that ObjectHiddenToEQ deactivated.
        if (_cameraInfo != null)
            _cameraInfo.gameObject.SetActive(true);

        // Subscribing here and unsubscribing in OnDisable keeps registrations balanced across
        // enable cycles.
        _signalBus.Subscribe<PassActionEvent>(OnPickupObject);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(OnPickupObject);
        base.OnDisable();
    }

    private void Update()
    {
        MoveConnectedCamera();
    }

    private void MoveConnectedCamera()
    {
        if (_cameraInfo == null)
            return;

        // While interactions are locked, the camera keeps its last pose.
        if (_player.LockedInteractions)
            return;

        _cameraInfo.transform.position = _cameraPosition.position;
        _cameraInfo.transform.rotation = _cameraPosition.rotation;
    }

    private void OnPickupObject(PassActionEvent passActionEvent)
    {
        if (passActionEvent.Action != PlayerAction.PickUp)
            return;

        // Only the camera mounted here counts; picking up any other object is ignored.
        var camera = _player.HeldInteractable() as CameraInfo;
        if (camera == null)
            return;
        if (_cameraInfo != camera)
            return;

        _signalBus.Fire(new CameraTakenFromTripodEvent
        {
            Camera = camera.Camera,
            Location = _itemInfo.LocationChecker.CurrentLocation
        });

        // Releasing resets the eye flag, disables the view camera and clears the reference, so
        // Update stops moving it.
        _cameraInfo._closeToEyes = false;
        _cameraInfo.Camera.gameObject.SetActive(false);
        _cameraInfo = null;
    }

    public override void Use()
    {
        if (_cameraInfo == null) //if no camera is connected
        {
            var heldObj = _player.HeldInteractable();
            var camera = heldObj as CameraInfo;
            if (camera == null)
                return;

            // The camera leaves the hand first, then is placed at the mount pose.
            _signalBus.Fire(new ForceToDropObjectEvent {InstantDrop = true});
            camera.transform.position = _cameraPosition.position;
            camera.transform.rotation = _cameraPosition.rotation;
            _signalBus.Fire(new CameraPutOnTripodEvent
            {
                Camera = camera.Camera,
                Location = _itemInfo.LocationChecker.CurrentLocation
            });

            _cameraInfo = camera;
            _cameraInfo.Clickable = true;
            _cameraInfo.HandlePutOnTripod();
        }

        // Base Use runs in every case, whether or not a camera was mounted.
        base.Use();
    }

    public override void OnChangeLocation(LocationType from, Location to)
    {
        base.OnChangeLocation(from, to);
        // With no destination the taken event fires but the camera stays attached.
        if (to == null && _cameraInfo != null)
        {
            _signalBus.Fire(new CameraTakenFromTripodEvent
            {
                Camera = _cameraInfo.Camera,
                Location = _itemInfo.LocationChecker.CurrentLocation
            });
            return;
        }

        if (_cameraInfo == null)
            return;

        // Leaving the photography building counts as taking the camera off and entering counts as
        // putting it on; at most one of the two checks can be true.
        if (from == LocationType.PhotographyBuilding &&
            to.ThisLocation != LocationType.PhotographyBuilding)
        {
            _signalBus.Fire(new CameraTakenFromTripodEvent
            {
                Camera = _cameraInfo.Camera,
                Location = _itemInfo.LocationChecker.CurrentLocation
            });
        }

        if (from != LocationType.PhotographyBuilding &&
            to.ThisLocation == LocationType.PhotographyBuilding)
        {
            _signalBus.Fire(new CameraPutOnTripodEvent
            {
                Camera = _cameraInfo.Camera,
                Location = _itemInfo.LocationChecker.CurrentLocation
            });
        }
    }

    public override void ObjectHiddenToEQ()
    {
        base.ObjectHiddenToEQ();

        if (_cameraInfo == null)
            return;
        _cameraInfo.gameObject.SetActive(false);
    }

    public override void OnPickUp()
    {
        // A tripod with a camera hides its camera; base pickup runs in every case.
        if (_cameraInfo != null)
            _cameraInfo.Camera.gameObject.SetActive(false);
        base.OnPickUp();
    }
}
