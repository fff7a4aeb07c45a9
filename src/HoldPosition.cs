/*
 * Keeps a held Interactable at a hold point near the player. PickingUp records the item and drops
 * any previous one if already holding, PickedUp starts the following, and Dropped clears both and
 * restores the item's materials. Items with MoveSmooth are eased in FixedUpdate; all others are
 * snapped in Update. Rotation follows the same split. While the item reports AbleToDrop, its
 * renderer shows the block material. ForceSmoothPositionEvent pauses position updates for 0.15 s,
 * and RefreshHoldPositionEvent re-runs the pick-up sequence.
 */
using Obi;
using UnityEngine;
using Zenject;

public class HoldPosition : MonoBehaviour
{
    [SerializeField] private Transform _camera;
    [SerializeField] private Material _blockMaterial;

    /// <summary>
    /// Maps the item's distance from the hand position (x) to a speed factor used by SmoothMoving.
    /// With the default keys this runs from 5 at distance 0 down to 1.2 at distance 1.
    /// </summary>
    [SerializeField] private AnimationCurve _holdSmoother = new AnimationCurve(new Keyframe(0, 5), new Keyframe(1, 1.2f));

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerInfo _player;

    private Material[] _oldMaterials;
    private Vector3 _holdLocalPosition;

    private bool _isHolding;
    private Interactable _heldInteractable;
    private bool _blockMaterialApplied;

    private Vector3 reff = Vector3.zero;

    /// <summary>
    /// While true, both SmoothMoving and HardMoving leave the item's position untouched.
    /// </summary>
    private bool _forcePos;

    private void OnEnable() {
        _signalBus.Subscribe<ForceSmoothPositionEvent>(ForceSmoothPosition);
        _signalBus.Subscribe<RefreshHoldPositionEvent>(RefreshHoldPosition);
    }

    private void OnDisable() {
        _signalBus.Unsubscribe<ForceSmoothPositionEvent>(ForceSmoothPosition);
        _signalBus.Unsubscribe<RefreshHoldPositionEvent>(RefreshHoldPosition);
    }

    private void Start() {
        _camera = Camera.main.transform;
    }

    private void FixedUpdate() {
        SmoothMoving();
        SmoothRotateObject();
    }

    private void Update() {
        HardRotateObject();
        HardMoving();

        BlockMaterial();
    }

    /// <summary>
    /// Each event schedules its own DisableForcePos. With overlapping events, the earliest
    /// scheduled call clears the flag.
    /// </summary>
    private void ForceSmoothPosition() {
        _forcePos = true;
        Invoke(nameof(DisableForcePos), 0.15f);
    }

    private void DisableForcePos() {
        _forcePos = false;
    }

    /// <summary>
    /// Swaps in the block material once when AbleToDrop turns true, and swaps back once when it
    /// turns false. _blockMaterialApplied keeps each swap from repeating every frame, and
    /// _oldMaterials holds the array to restore.
    /// </summary>
    private void BlockMaterial() {
        if (!_heldInteractable) {
            return;
        }

        if (!_heldInteractable.MyRenderer) {
            return;
        }

        if (_heldInteractable.MyRenderer != null && !_blockMaterialApplied && _heldInteractable.AbleToDrop()) {
            _oldMaterials = _heldInteractable.MyRenderer.materials;
            Material[] desired = new Material[_heldInteractable.MyRenderer.materials.Length];
            for (int i = 0; i < desired.Length; i++) {
                desired[i] = _blockMaterial;
            }
            _heldInteractable.MyRenderer.materials = desired;
            _blockMaterialApplied = true;
        }
        if (_heldInteractable.MyRenderer != null && _blockMaterialApplied && !_heldInteractable.AbleToDrop()) {
            _heldInteractable.MyRenderer.materials = _oldMaterials;
            _blockMaterialApplied = false;
        }
    }

    /// <summary>
    /// Following does not begin until PickedUp sets _isHolding. A previous item is released through
    /// Dropped only if it was already picked up.
    /// </summary>
    public void PickingUp(Interactable interactable) {
        if (_isHolding) {
            Dropped();
        }

        _heldInteractable = interactable;
        _holdLocalPosition = _heldInteractable.StaticLocalPosition;
    }
    public void PickedUp() {
        _isHolding = true;
    }
    /// <summary>
    /// Materials are restored before the reference is cleared, since restoring needs the item's
    /// renderer.
    /// </summary>
    public void Dropped() {
        if (!_heldInteractable) {
            return;
        }

        if (_blockMaterialApplied) {
            if (_heldInteractable.MyRenderer) {
                _heldInteractable.MyRenderer.materials = _oldMaterials;
            }
            _blockMaterialApplied = false;
        }

        _holdLocalPosition = Vector3.zero;
        _heldInteractable = null;

        _isHolding = false;
    }

    private void SmoothRotateObject() {
        if (!_heldInteractable) {
            return;
        }
        if (!_heldInteractable.MoveSmooth) {
            return;
        }
        if (!_isHolding) {
            return;
        }
        if (!_heldInteractable.UpdatePosAndRot) {
            return;
        }
        if (_heldInteractable.DisableRotationUpdate) {
            return;
        }

        // Uses the virtual camera's rotation for camera-relative items and this object's rotation
        // otherwise. It then applies the item's RotationOffset in local space.
        Quaternion desired = _heldInteractable.AdjustStaticPositionToCamera ? _player.CinemachineVirtualCamera.transform.rotation : transform.rotation;
        desired *= Quaternion.Euler(_heldInteractable.RotationOffset);
        _heldInteractable.transform.rotation = desired;
    }
    private void HardRotateObject() {
        if (!_heldInteractable) {
            return;
        }
        if (_heldInteractable.MoveSmooth) {
            return;
        }
        if (!_isHolding) {
            return;
        }
        if (!_heldInteractable.UpdatePosAndRot) {
            return;
        }
        if (_heldInteractable.DisableRotationUpdate) {
            return;
        }

        Quaternion desired = _heldInteractable.AdjustStaticPositionToCamera ? _player.CinemachineVirtualCamera.transform.rotation : transform.rotation;
        desired *= Quaternion.Euler(_heldInteractable.RotationOffset);
        _heldInteractable.transform.rotation = desired;
    }

    private void SmoothMoving() {
        if (!_heldInteractable) {
            return;
        }
        if (!_heldInteractable.MoveSmooth) {
            return;
        }
        if (!_isHolding || _forcePos) {
            return;
        }
        if (!_heldInteractable.UpdatePosAndRot) {
            return;
        }

        Vector3 desired = GetHandPosition();

        var distance = (_heldInteractable.transform.position - desired).magnitude;
        // With a 0.02 s step, t = 0.02 × curve × 100, which is 10 at distance 0 and 2.4 at
        // distance 1 with the default curve. Vector3.Lerp clamps t to 1, so only curve values
        // below 0.5 give a partial step.
        _heldInteractable.transform.position = Vector3.Lerp(_heldInteractable.transform.position, desired, Time.fixedDeltaTime * _holdSmoother.Evaluate(distance) * 100f);
    }
    private void HardMoving() {
        if (!_heldInteractable) {
            return;
        }
        if (_heldInteractable.MoveSmooth) {
            return;
        }
        if (!_isHolding || _forcePos) {
            return;
        }
        if (!_heldInteractable.UpdatePosAndRot) {
            return;
        }

        Vector3 desired = GetHandPosition();
        _heldInteractable.transform.position = desired;
    }

    /// <summary>
    /// Converts the item's StaticLocalPosition from the local space of this object, or of the
    /// virtual camera for camera-relative items, into world space. Returns zero when nothing is
    /// held.
    /// </summary>
    public Vector3 GetHandPosition() {
        if (!_heldInteractable) {
            return Vector3.zero;
        }

        if (!_heldInteractable.AdjustStaticPositionToCamera) {
            return transform.TransformPoint(_heldInteractable.StaticLocalPosition);
        }
        return _player.CinemachineVirtualCamera.transform.TransformPoint(_heldInteractable.StaticLocalPosition);
    }

    /// <summary>
    /// The item is passed as the argument before Dropped clears the field, so the same item is held
    /// again. Its original materials are restored, and BlockMaterial re-applies the block material
    /// on the next Update if it is still droppable.
    /// </summary>
    private void RefreshHoldPosition() {
        PickingUp(_heldInteractable);
        PickedUp();
    }
}
