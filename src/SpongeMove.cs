/*
 * Moves a sponge after the player's focus point. Over an animal it aims _distToPoint in front of
 * the hit point toward the camera and turns to face the surface. Elsewhere it stays on the camera
 * ray at the last distance recorded over an animal. SetDist animates that gap.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class SpongeMove : MoveAutonomously
{
    [SerializeField] private float _distToPoint = 0.2f;
    [SerializeField] private float _moveSpeed = 30f;
    [SerializeField] private float _rotationSpeed = 2f;
    [SerializeField] private Vector3 _rotationOffset = Vector3.zero;

    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly InputController _inputController;

    private float _lastDistanceToPoint;
    private Camera _camera;

    private void Start()
    {
        _camera = Camera.main;
    }

    protected override void UpdatePosition()
    {
        Vector3 camPos = _camera.transform.position;
        Vector3 toHitPoint = _player.GetPlayerFocus().FocusPoint().position - camPos;
        Vector3 dir = toHitPoint.normalized;

        Vector3 newPos;
        if (_player.FocusedInteractable() == null || _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
        {
            newPos = camPos + dir * _lastDistanceToPoint;
        }
        else
        {
            // Records the sponge's own camera distance, reused once focus leaves the animal.
            Vector3 distVec = transform.position - camPos;
            _lastDistanceToPoint = distVec.magnitude;
            newPos = _player.GetPlayerFocus().FocusPoint().position - dir * _distToPoint;
        }
        
        float lookSens = _inputController.GetCurrentDevice() == Device.Gamepad ? _gameSetting.GamepadLookSensivity : _gameSetting.MouseSensivity;
        // The blend factor grows with look sensitivity; e.g. 0.02 × 30 × 1 covers 60% of the way
        // per call, and factors above 1 clamp to a snap.
        transform.position = Vector3.Slerp(transform.position, newPos,  Time.fixedDeltaTime * _moveSpeed * lookSens);
    }

    protected override void UpdateRotation()
    {
        if (_player.FocusedInteractable() == null || _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
            return;
        
        Quaternion newRot = Quaternion.Slerp(transform.rotation, 
            Quaternion.Euler(_rotationOffset) * Quaternion.LookRotation(-_player.HitPoint().normal), _rotationSpeed * Time.deltaTime);
        transform.rotation = newRot;
    }

    public void SetDist(float dist, float duration = 0f)
    {
        DOTween.Kill(_distToPoint);
        DOTween.To(() => _distToPoint,
            x => _distToPoint = x, dist, duration);
    }
}
