/*
 * Runs a camera-driven animation between the player and an animal when a StartAnimationEvent
 * arrives on the signal bus. On enable it creates a Cinemachine virtual camera under the player,
 * kept inactive and given a priority one above the player's camera, so switching it on takes over
 * the view. NewAnimation looks up the animation by type, places that camera at the main camera's
 * pose and plays the returned DOTween sequence, one at a time. When the sequence completes,
 * EndAnimation restores the given object's parent, turns the player to the camera's final rotation
 * and switches the camera off, handing the view back.
 */
using System;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class AnimationWithAnimalController : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly AnimationsDatabase _animationsDatabase;
    [Inject] private readonly PlayerInfo _playerInfo;

    private CinemachineVirtualCamera _cameraHandler;
    private Sequence _currentSequence;
    private Camera _mainCamera;

    private void OnEnable()
    {
        _cameraHandler = new GameObject("Animation with animal camera handler")
            .AddComponent<CinemachineVirtualCamera>();
        _cameraHandler.gameObject.SetActive(false);
        _cameraHandler.Priority = _playerInfo.CinemachineVirtualCamera.Priority + 1;
        _cameraHandler.transform.SetParent(_playerInfo.transform);

        _signalBus.Subscribe<StartAnimationEvent>(StartAnimation);
        // The field of view follows the game setting both now and every time settings are saved.
        _signalBus.Subscribe<SaveSettingsEvent>(SetCameraFOV);
        SetCameraFOV();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<StartAnimationEvent>(StartAnimation);
        _signalBus.Unsubscribe<SaveSettingsEvent>(SetCameraFOV);
    }

    private void SetCameraFOV()
    {
        _cameraHandler.m_Lens.FieldOfView = _gameSetting.FieldOfView;
    }

    private void StartAnimation(StartAnimationEvent caller)
    {
        if (!_cameraHandler) return;

        NewAnimation(caller.Animal, caller.Caller, caller.ObjectToGive);
    }

    public bool NewAnimation(AnimalInfo animal, IAnimatable animation, GameObject animationObject)
    {
        // Returns true while a sequence is running, so a new request is dropped instead of being
        // reported as a missing animation.
        if (_currentSequence != null && _currentSequence.IsPlaying()) return true;

        var newAnimation = _animationsDatabase.GetAnimation(animation.AnimationType);
        if (newAnimation == null) return false;

        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }

        _cameraHandler.transform.position = _mainCamera.transform.position;
        _cameraHandler.transform.rotation = _mainCamera.transform.rotation;
        _cameraHandler.gameObject.SetActive(true);

        var oldAnimationParent = animationObject ? animationObject.transform.parent : null;
        _currentSequence = newAnimation.StartAnimation(animal, animation, animationObject, _playerInfo, _cameraHandler);

        if (_currentSequence == null) return true;

        _currentSequence.OnStart(() => { animation.OnStartAnimation(); });

        _currentSequence.OnComplete(() => { EndAnimation(); });

        // Clearing the reference on kill lets the next NewAnimation call start instead of being
        // turned away at the top.
        _currentSequence.OnKill(() => { _currentSequence = null; });

        _currentSequence.Play();

        return true;

        // The parent is read before the animation starts, so any reparenting the animation does
        // is undone when it completes.
        void EndAnimation()
        {
            this.EndAnimation(animation, animationObject ? animationObject.transform : null,
                oldAnimationParent);
        }
    }

    private void EndAnimation(IAnimatable animation, Transform animationObject, Transform oldAnimationParent)
    {
        animation.OnEndAnimation();
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        if (animationObject != null)
        {
            animationObject.SetParent(oldAnimationParent);
        }

        // The player is turned to the animation camera's rotation before that camera is
        // deactivated, so the player faces where the animation camera ended when the view returns
        // to the player's camera.
        _playerInfo.PlayerMovement.ForceRotation(_cameraHandler.transform.rotation);
        _cameraHandler.gameObject.SetActive(false);
    }
}
