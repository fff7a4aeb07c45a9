/*
 * Moves and turns the dryer toward a target point on each moving step, refreshing that point from
 * the player's focus first. While an animal is focused, the target is the focus point itself and
 * its distance from the camera is remembered. Otherwise the target stays along the current focus
 * direction at that remembered distance. Position is offset in the camera-to-target frame and
 * eased with Slerp, and rotation looks along the same direction with a fixed tilt.
 */
using UnityEngine;

public class DryerMove : MoveAutonomously
{
    [SerializeField] private float _speed = 10;
    [SerializeField] 
    private Vector3 _positionOffset = new Vector3(0.1f, -0.1f, -0.2f);

    private Vector3 _targetPoint = Vector3.zero;

    /// <summary>
    /// Camera-to-focus distance from the last refresh with an animal focused; it stays zero until
    /// then, so the target sits at the camera.
    /// </summary>
    private float _lastDistanceToPoint;
    private Camera _camera;
    private void Start()
    {
        _camera = Camera.main;
    }

    protected override void OnMoving()
    {
        // The target is refreshed before the base moving step so that position and rotation use
        // this frame's focus.
        RefreshTargetPoint();
        base.OnMoving();
    }

    protected override void UpdatePosition()
    {
        Vector3 _parentDir = _targetPoint - _camera.transform.position;
        _parentDir = _parentDir.normalized;

        if (_parentDir == Vector3.zero)
            return;

        // The offset is applied in a frame facing from the camera toward the target, so it stays
        // the same relative to the view.
        Vector3 _dirOfF = _targetPoint + Quaternion.LookRotation(_parentDir) * _positionOffset;

        transform.position = Vector3.Slerp(transform.position, _dirOfF, Time.fixedDeltaTime * _speed);
    }

    protected override void UpdateRotation()
    {
        Vector3 _cameraPos = Camera.main.transform.position;
        Vector3 _dir = _targetPoint - _cameraPos;
        _dir = _dir.normalized;
        if (_dir == Vector3.zero)
            return;

        Quaternion _targRot = Quaternion.LookRotation(_dir);
        // Adds a fixed tilt of -15 degrees about x and -10 about y to the look rotation.
        _targRot *= Quaternion.Euler(-15, -10, 0);
        Quaternion _realTargRot = Quaternion.Slerp(transform.rotation, _targRot, Time.deltaTime * _speed);
        transform.rotation = _realTargRot;
    }

    void RefreshTargetPoint()
    {
        Vector3 _cameraPos = _camera.transform.position;
        Vector3 _dir = _player.GetPlayerFocus().FocusPoint().position - _cameraPos;
        _dir = _dir.normalized;

        Vector3 _newTargetPoint;

        if (_player.FocusedInteractable() == null || _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
        {
            _newTargetPoint = _cameraPos + _dir * _lastDistanceToPoint;
        }
        else
        {
            Vector3 _dirOfF = _player.GetPlayerFocus().FocusPoint().position - _cameraPos;

            _lastDistanceToPoint = _dirOfF.magnitude;
            _newTargetPoint = _player.GetPlayerFocus().FocusPoint().position;
        }

        _targetPoint = _newTargetPoint;
    }

}
