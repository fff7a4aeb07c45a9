/*
 * Blends a patting animation on the animal while any registered user keeps it enabled, and stops
 * it when the last user is removed. Refresh uses frame-scaled Lerp to smooth a position blend and
 * a side blend. It then starts or stops the animation based on recent look input.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[System.Serializable]
public class PattingAnimationController
{
    [SerializeField] private float _changeValueBlendMaxSpeed = 0.35f;
    [SerializeField] private float _changeDirectionBlendMaxSpeed = 0.3f;
    [SerializeField] private int _parts = 3;

    [Inject] private readonly AnimalInfo _animal;
    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly PlayerInfo _playerInfo;

    [Inject] private readonly InputData _input;

    private float _currBlendFloat;
    private float _desiredBlendFloat;
    private float _currDirectionBlend;

    private bool _dogFocused;
    private float _movingMouse;

    private List<object> _users = new List<object>();

    public void EnablePattingAnimation(object user)
    {
        // Duplicates are ignored, so a single Disable call always unregisters a user.
        if (_users.Contains(user))
        {
            return;
        }

        _users.Add(user);
    }

    public void DisablePattingAnimation(object user)
    {
        _users.Remove(user);

        if (_users.Count <= 0)
        {
            _animal.AnimalBehaviourController.StopPattingAnimation();
        }
    }

    public void Refresh()
    {
        if (_users.Count <= 0)
        {
            return;
        }

        // Only the sign is kept: +1 when the animal's forward points toward the player's right,
        // and -1 otherwise, including exactly zero.
        float dot = Vector3.Dot(_animal.transform.forward, _playerInfo.transform.right);
        if (dot > 0)
        {
            dot = 1;
        }
        else
        {
            dot = -1;
        }

        // GetBlendValue also refreshes _dogFocused, which Moving reads, so it must run first.
        _desiredBlendFloat = GetBlendValue();
        _currBlendFloat = Mathf.Lerp(_currBlendFloat, _desiredBlendFloat, _changeValueBlendMaxSpeed * Time.deltaTime);
        _currDirectionBlend = Mathf.Lerp(_currDirectionBlend, dot, _changeDirectionBlendMaxSpeed * Time.deltaTime);

        if (Moving())
        {
            _animal.AnimalBehaviourController.StartPattingAnimation();
        }
        else
        {
            _animal.AnimalBehaviourController.StopPattingAnimation();
        }

        _animal.AnimalBehaviourController.SetPattingBlend(_currBlendFloat, _currDirectionBlend);
    }

    private bool Moving()
    {
        // Positive look input on either axis, while the animal is focused, charges the timer at 3
        // per second up to 2. Otherwise the timer drains at 1 per second, so the animation
        // continues for up to two seconds after input stops.
        if (_input.Look.x > 0 || _input.Look.y > 0)
        {
            if (_dogFocused)
            {
                _movingMouse += Time.deltaTime * 3f;
                _movingMouse = Mathf.Clamp(_movingMouse, 0, 2);
                return true;
            }
        }

        _movingMouse -= Time.deltaTime;
        _movingMouse = Mathf.Clamp(_movingMouse, 0, 2);
        return _movingMouse > 0;
    }

    private float GetBlendValue()
    {
        _dogFocused = _player.FocusedInteractable() == _animal.Interaction;
        Vector3 pos = _player.FocusedPoint();
        float distanceX = Vector3.Distance(pos, _animal.Mouth.position);
        float distanceY = Vector3.Distance(pos, _animal.PoopPoint.position);

        // With _parts 3, distances of 1 and 3 give 1*2/4/2 = 0.25. The value is 0 at the mouth and
        // rises toward 1 nearer the poop point.
        return distanceX * ((_parts - 1)) / (distanceX + distanceY) / (_parts - 1);
    }
}
