/*
 * Moves, rotates and zooms the build-mode camera rig from InputData every frame. This object pans
 * within X/Z limits, the pivot yaws and pitches, and the camera child's local height is the zoom.
 * BuildMode replaces the X/Z limits through SetBounds, while the height limits keep their
 * serialized values. Pan speed follows the height recorded by the zoom step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class BuildModeCameraController : MonoBehaviour
{
    [Header("Camera movement and zoom")]
    [SerializeField] private AnimationCurve _moveSpeed = new AnimationCurve(new Keyframe(30, 3), new Keyframe(60, 10));
    [SerializeField] private AnimationCurve _zoomSpeed = new AnimationCurve(new Keyframe(30, 100), new Keyframe(60, 500));

    [Header("Camera movement and zoom restrictions")]
    [SerializeField] private float _heightMin = 30;
    [SerializeField] private float _heightMax = 60;
    [SerializeField] private float _xMin = 30f;
    [SerializeField] private float _xMax = 60;
    [SerializeField] private float _zMin = -22;
    [SerializeField] private float _zMax = 30;

    [Header("Camera rotation")]
    [SerializeField] private float _rotationSpeed = 1f;
    [SerializeField] private float _rotationXMin = 0.1f;
    [SerializeField] private float _rotationXMax = 89.0f;

    [SerializeField] private Transform _camera;
    [SerializeField] private Transform _cameraPivot;

    Vector3 heightPos;

    [Inject] private readonly InputData _input;

    private void Start()
    {

    }

    /// <summary>
    /// Rotation and panning exclude each other, both keyed on the rotate button. Zoom runs last, so
    /// panning uses the previous frame's height.
    /// </summary>
    void Update()
    {
        RotateCamera();
        MoveCamera();
        ZoomCamera();
    }

    public void SetBounds(Bounds bounds)
    {
        _xMin = bounds.MinX;
        _zMin = bounds.MinZ;
        _xMax = bounds.MaxX;
        _zMax = bounds.MaxZ;
    }

    private void RotateCamera()
    {
        if (!_input.RotateCameraUIIsHeld)
        {
            return;
        }

        // Pitch is clamped between the serialized limits. For example, 80 plus 15 of input gives
        // 95, which is clamped to 89.
        float rotationX = _cameraPivot.localRotation.eulerAngles.x + _input.LookUI.y * _rotationSpeed;
        float rotationY = _cameraPivot.localRotation.eulerAngles.y + _input.LookUI.x * _rotationSpeed;
        rotationX = Mathf.Clamp(rotationX, _rotationXMin, _rotationXMax);
        _cameraPivot.localRotation = Quaternion.Euler(rotationX, rotationY, 0);
    }

    private void MoveCamera()
    {
        if (_input.RotateCameraUIIsHeld)
        {
            return;
        }

        Vector3 input = Vector3.zero;

        // With the default curve, speed is 3 units per second at height 30 and 10 at height 60,
        // scaled by frame time.
        input.x -= _input.HorizontalUIMovement * _moveSpeed.Evaluate(heightPos.y) * Time.deltaTime;
        input.z -= _input.VerticalUIMovement * _moveSpeed.Evaluate(heightPos.y) * Time.deltaTime;
        input = input.magnitude > 1 ? input.normalized : input;

        // The step is rotated by the pivot's yaw, so panning follows the view direction.
        Vector3 pos = transform.position + Quaternion.Euler(0, _cameraPivot.rotation.eulerAngles.y, 0) * input;

        // Each axis is checked on its own, so a step past an X limit still moves along Z and the
        // camera slides along the edge.
        if (pos.x >= _xMin && pos.x <= _xMax)
        {
            transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
        }

        if (pos.z >= _zMin && pos.z <= _zMax)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, pos.z);
        }
    }

    private void ZoomCamera()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        heightPos = _camera.transform.localPosition;

        // Scrolling down raises the camera and scrolling up lowers it. For example, at height 30
        // with speed 100 and a 0.02 s frame, one scroll-down frame gives 32.
        heightPos.y = _input.MouseScrollWheelUIDown ? heightPos.y + _zoomSpeed.Evaluate(heightPos.y) * Time.deltaTime : heightPos.y;
        heightPos.y = _input.MouseScrollWheelUIUp ? heightPos.y + -_zoomSpeed.Evaluate(heightPos.y) * Time.deltaTime : heightPos.y;
        heightPos.y = Mathf.Clamp(heightPos.y, _heightMin, _heightMax);
        _camera.transform.localPosition = heightPos;
    }

    /// <summary>
    /// DrawWireCube takes a full size, so the full X/Z spans are passed and the box outlines the
    /// pan limits.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Vector3 center = Vector3.zero;
        center.x = (_xMax + _xMin) / 2;
        center.z = (_zMax + _zMin) / 2;
        Vector3 extents = Vector3.zero;
        extents.x = _xMax - _xMin;
        extents.z = _zMax - _zMin;
        extents.y = 1;
        Gizmos.DrawWireCube(center, extents);
    }
}
