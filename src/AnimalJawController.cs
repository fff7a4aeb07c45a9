/*
 * Blends the animator layer named "Jaw" in and out so the animal's jaw opens or closes smoothly. A
 * ToggleJawOpenEvent from the signal bus sets the wanted state, and Update moves the layer weight
 * toward 1 (open) or 0 (closed) every frame. The subscription lives only while the component is
 * enabled, and Start caches the layer index that Open and Close use.
 */
using System;
using UnityEngine;
using Zenject;

public class AnimalJawController : MonoBehaviour
{
    [Inject] AnimalInfo _animalInfo;

    [Inject] SignalBus _signalBus;

    int _layerIndex;

    bool _jawOpened;

    void OnEnable()
    {
        // Paired with the Unsubscribe in OnDisable so a disabled jaw ignores toggle events and
        // leaves no dangling handler.
        _signalBus.Subscribe<ToggleJawOpenEvent>(CloseOpenJaw);
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleJawOpenEvent>(CloseOpenJaw);
    }

    void Start()
    {
        // Done in Start rather than OnEnable because the injected animal info and its animator are
        // needed to resolve the index.
        _layerIndex = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerIndex("Jaw");
    }

    void Update()
    {
        // Runs every frame even at the target weight; Open and Close return without writing once
        // the weight is at its limit. At speed 7 a full sweep takes about 1/7 of a second.
        if (_jawOpened)
        {
            Open(7);
        }
        else
        {
            Close(7);
        }
    }

    void CloseOpenJaw(ToggleJawOpenEvent myEvent)
    {
        // Only stores the wanted state; the actual blending happens gradually in Update.
        _jawOpened = myEvent.Opened;
    }

    void Close(float closingSpeed)
    {
        float actualValue = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerWeight(_layerIndex);
        // Skips the write once the weight is already 0. Example: weight 0.5 with deltaTime 0.02
        // and speed 7 becomes 0.36.
        if (actualValue > 0)
        {
            actualValue -= Time.deltaTime * closingSpeed;
            // Clamps so a large frame time cannot push the weight below 0.
            if (actualValue < 0)
                actualValue = 0;

            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, actualValue);
        }
    }
    
    void Open(float openSpeed)
    {
        float actualValue = _animalInfo.AnimalBehaviourController.Animation.Animator.GetLayerWeight(_layerIndex);
        // Mirror of Close: the weight climbs toward 1 and is clamped there, so 0.95 plus 0.14
        // becomes 1.
        if (actualValue < 1)
        {
            actualValue += Time.deltaTime * openSpeed;
            if (actualValue > 1)
                actualValue = 1;

            _animalInfo.AnimalBehaviourController.Animation.Animator.SetLayerWeight(_layerIndex, actualValue);
        }
    }
}
