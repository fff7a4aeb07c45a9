/*
 * Orbits and zooms a camera around an item while enabled. Each Update rotates this transform from
 * UI input and moves the child camera point along its local z. The camera point is pulled in when
 * a sphere cast hits geometry between the pivot and the camera. ToggleCameraController switches
 * the camera point and the input handling on or off together.
 */
using UnityEngine;
using Zenject;

public class ItemCameraController : MonoBehaviour
{
	[SerializeField]
	private Vector2 _cameraUpDownRange = new Vector2(-20, 28);

	[SerializeField]
	private float _rotationSpeed = 100;

	[SerializeField]
	private float _zoomSpeed = 10;

	[SerializeField]
	private Vector2 _minMaxZoom = new Vector2(-3, -0.7f);

	[SerializeField]
	private LayerMask _hitLayerMask = 0;

	[Inject]
	private InputData _inputData;

	[SerializeField]
	private GameObject _cameraPoint = null;

	private bool _enabled = false;

	private void Update()
	{
		CameraControll();
	}

	private void CameraControll()
	{
		if (!_enabled)
		{
			return;
		}
		RotateCamera();
		ZoomCamera();
	}

	private void RotateCamera()
	{
		var localEulerAngles = transform.localEulerAngles;
		Vector2 rotationUIDirection = new Vector2(0, 0);
		// While the secondary UI button is held, look input drives rotation, inverted and at a
		// third of its value; otherwise the UI movement axes drive it.
		if (_inputData.InteractionSecondaryUIIsHeld)
		{
			rotationUIDirection.x = -(_inputData.LookUI.x / 3);
			rotationUIDirection.y = -(_inputData.LookUI.y / 3);
		}
		else
		{
			rotationUIDirection.x = _inputData.HorizontalUIMovement;
			rotationUIDirection.y = _inputData.VerticalUIMovement;
		}

		localEulerAngles.y -= rotationUIDirection.x * _rotationSpeed * Time.deltaTime;
		localEulerAngles.y = Mathf.Clamp(localEulerAngles.y, -360, 360);
		localEulerAngles.x += rotationUIDirection.y * _rotationSpeed * Time.deltaTime;
		// Pitch read back from localEulerAngles lies in 0 to 360, so values above 180 become
		// negative before clamping; for example, 350 becomes -10, which is inside the default -20
		// to 28 range.
		if (localEulerAngles.x > 180f)
		{
			localEulerAngles.x -= 360f;
		}

		localEulerAngles.x = Mathf.Clamp(localEulerAngles.x, _cameraUpDownRange.x, _cameraUpDownRange.y);
		transform.localRotation = Quaternion.Euler(localEulerAngles);
	}

	private void ZoomCamera()
	{
		var currentCameraPointPosition = _cameraPoint.transform.localPosition;
		// Scrolling down moves the point by -1 times _zoomSpeed per second and scrolling up by +1;
		// down wins if both are set.
		currentCameraPointPosition.z += (_inputData.MouseScrollWheelUIDown ? -1 : _inputData.MouseScrollWheelUIUp ? 1 : 0) *
		                                Time.deltaTime * _zoomSpeed;

		// Casts a sphere of radius 0.4 from the pivot to the camera point. On a hit, the camera
		// moves to the hit's local z when that is nearer, meaning larger, since zoom values are
		// negative.
		if (Physics.SphereCast(transform.position, 0.4f, (_cameraPoint.transform.position - transform.position).normalized,
			out RaycastHit raycastHit, Vector3.Distance(_cameraPoint.transform.position, transform.position),
			_hitLayerMask.value, QueryTriggerInteraction.Ignore))
		{
			var newPos = raycastHit.point;
			newPos = transform.InverseTransformPoint(newPos);
			if (newPos.z > currentCameraPointPosition.z)
			{
				currentCameraPointPosition.z = newPos.z;
			}
		}

		// This clamp applies even after a collision pull-in, keeping the distance within
		// _minMaxZoom, by default -3 to -0.7.
		currentCameraPointPosition.z = Mathf.Clamp(currentCameraPointPosition.z, _minMaxZoom.x, _minMaxZoom.y);
		_cameraPoint.transform.localPosition = currentCameraPointPosition;
	}

	public void ToggleCameraController(bool enabled)
	{
		_cameraPoint.gameObject.SetActive(enabled);
		_enabled = enabled;
	}

	public void SetHeight(float y)
	{
		this.transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}
}
