/*
 * Moves the hose in front of the camera while it is moving autonomously, and aims it at the point
 * the player is looking at. Each move step first refreshes the target point and then lets the base
 * run the position and rotation updates. Over an animal the target is the focus point. Elsewhere
 * it is a point along the view ray at the last remembered distance.
 */
using UnityEngine;

public class GardenHoseMove : MoveAutonomously
{
    [SerializeField] private float _speed = 10f;

    [SerializeField] private Vector3 _positionLocalOffset = Vector3.zero;

    private Vector3 _targetPoint = Vector3.zero;

    private float _lastDistanceToPoint;

    private Camera _camera;

    private void Start()
    {
        _camera = Camera.main;
    }

    protected override void OnMoving()
    {
        RefreshTargetPoint();
        base.OnMoving();
    }

    protected override void UpdatePosition()
    {
        var finishPoint = _camera.transform.TransformPoint(_positionLocalOffset);
        // Each step covers fixedDeltaTime × _speed of the remaining way, so 0.02 × 10 gives 20%.
        transform.position = Vector3.Slerp(transform.position, finishPoint, Time.fixedDeltaTime * _speed);
    }

    protected override void UpdateRotation()
    {
        var eyesPos = Camera.main.transform.position;
        // Aims from the eyes to the target, pulled back 0.3 along the camera's forward. A fixed
        // tilt of -15° pitch and -10° yaw is then added.
        var pointDir = _targetPoint - eyesPos - _camera.transform.forward * .3f;
        pointDir = pointDir.normalized;
        var lookRot = Quaternion.LookRotation(pointDir);
        lookRot *= Quaternion.Euler(-15f, -10f, 0f);
        var finishRot = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * _speed);
        transform.rotation = finishRot;
    }

    private void RefreshTargetPoint()
    {
        var eyesPos = _camera.transform.position;
        var dir = _player.GetPlayerFocus().FocusPoint().position - eyesPos;
        dir = dir.normalized;

        Vector3 sergetPoint;
        if (_player.FocusedInteractable() == null ||
            _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
        {
            // Without a focused animal the target stays on the view ray, at the distance
            // remembered while an animal was last focused.
            sergetPoint = eyesPos + dir * _lastDistanceToPoint;
        }
        else
        {
            // The remembered distance is taken from the previous target, before it is replaced.
            var dif = _targetPoint - eyesPos;
            _lastDistanceToPoint = dif.magnitude;
            sergetPoint = _player.GetPlayerFocus().FocusPoint().position;
        }

        _targetPoint = sergetPoint;
    }
}
