/*
 * Fades the animator's "CloseEyes" layer weight toward 1 while a head-wash signal reports washing,
 * and back toward 0 otherwise. The signal handler only sets a flag. Update moves the weight each
 * frame at 5 per second, so a full fade takes about 0.2 seconds.
 */
using UnityEngine;
using Zenject;

public class AnimalCloseEyes : MonoBehaviour
{
    [Inject]
    private AnimalInfo _animalInfo;
    [Inject]
    private SignalBus _signalBus;
    private int _layerIndex;
    private bool _eyesClosed;

    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleWashAnimalsHeadEvent>(CloseEyess);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleWashAnimalsHeadEvent>(CloseEyess);
    }
    private void Start()
    {
        // Looked up once in Start, after injection has filled _animalInfo; Unity returns -1 when
        // the layer name is not found.
        _layerIndex = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerIndex("CloseEyes");
    }

    private void Update()
    {
        if (_eyesClosed)
        {
            Close(5);
        }
        else
            Open(5);
    }

    private void CloseEyess(ToggleWashAnimalsHeadEvent myEvent)
    {
        _eyesClosed = myEvent.Washing;
    }

    private void Open(float closingSpeed)
    {
        float x = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerWeight(_layerIndex);
        if (x > 0)
        {
            x -= Time.deltaTime * closingSpeed;
            // Clamping at 0 and 1 keeps the weight in the animator's range, and once a bound is
            // reached no further SetLayerWeight call is made.
            if (x < 0)
                x = 0;
            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, x);
        }
    }

    private void Close(float openSpeed)
    {
        float x = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerWeight(_layerIndex);
        if (x < 1)
        {
            x += Time.deltaTime * openSpeed;
            if (x > 1)
                x = 1;
            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, x);
        }
    }
}
