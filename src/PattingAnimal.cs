/*
 * Turns a player's patting of this animal into effects. The start signal sets the patting flag,
 * shows a heart, narrows the player's focus distance and mask, and starts a trust bonus every 2
 * seconds. While patting and focused on the animal, Update keeps the heart at the focus point,
 * adds fun about once a second and eases a hand rotation toward the hit surface normal. About
 * every 3 seconds it reports the pet action. The end signal restores focus settings, cancels the
 * trust loop, announces the end of the interaction and hides the heart.
 */
using System;
using UnityEngine;
using Zenject;

public class PattingAnimal : MonoBehaviour
{
    [SerializeField] private float _handRotationSpeed = 3;
    [SerializeField] private LayerMask _animalMask = Physics.DefaultRaycastLayers;
    [SerializeField] private float _maxFocusDist = 1.4f;
    [SerializeField] private int _funPerSec = 10;
    private AnimalCraving _animalCraving = AnimalCraving.Pat;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly AnimalInfo _myAnimal;
    [Inject] private readonly PerksDataBase _perksDataBase;

    private Quaternion _currHandQuaternion;

    private bool _patting = false;
    private float _passActionTimer = 0f;

    private void OnEnable()
    {
        _signalBus.Subscribe<StartPattingEvent>(StartPatting);
        _signalBus.Subscribe<EndPattingEvent>(EndPatting);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<StartPattingEvent>(StartPatting);
        _signalBus.Unsubscribe<EndPattingEvent>(EndPatting);
    }

    void Update()
    {
        WhilePatting();
    }

    private void StartPatting()
    {
        _patting = true;
        // A bored animal still sets the patting flag and counts for the 3-second signals, but it
        // gets no trust loop, initial heart or focus change.
        if (_myAnimal.InternalState.IsBored("Patting"))
            return;
        Invoke("TrustinessWhilePatting", 2);
        _myAnimal.AnimalVisualEffect.DisplayEffect(AnimalVisualEffectsType.Heart, _player.FocusedPoint());
        _player.GetPlayerFocus().SetDetectonSettings(_maxFocusDist, _animalMask);
    }
    private void WhilePatting()
    {
        if (!_patting)
            return;
        // After a signal the timer is set to -2, which this clamp returns to 0 on the next frame,
        // so each cycle restarts from zero and takes about 3 seconds plus a frame.
        if (_passActionTimer < 0)
            _passActionTimer = 0;
        if (_passActionTimer < 3 && _passActionTimer >= 0)
            _passActionTimer += Time.deltaTime;
        if (_passActionTimer >= 3)
        {
            _passActionTimer = -2;
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.PetAnimal, Caller = gameObject });
            _signalBus.Fire(new AnimalPetEvent() { Animal = _myAnimal });
        }



        // Losing focus or getting bored hides the heart and skips fun and hand rotation, but the
        // flag stays on until EndPatting.
        if (_myAnimal.InternalState.IsBored("Patting") || _player.FocusedInteractable() != _myAnimal.Interaction)
        {
            _myAnimal.AnimalVisualEffect.TurnOffEffect(AnimalVisualEffectsType.Heart);
            return;
        }
        _myAnimal.AnimalVisualEffect.DisplayEffect(AnimalVisualEffectsType.Heart, _player.FocusedPoint());
        // Only one TryAddFun is pending at a time, so fun is added at most once per second.
        if (!IsInvoking("TryAddFun"))
            Invoke("TryAddFun", 1);
        _currHandQuaternion = Quaternion.Slerp(_currHandQuaternion, Quaternion.LookRotation(_player.HitPoint().normal), Time.deltaTime * _handRotationSpeed);
    }
    private void TrustinessWhilePatting()
    {
        // Reschedules itself first, so it repeats every 2 seconds until EndPatting cancels it.
        Invoke("TrustinessWhilePatting", 2);
        _myAnimal.InternalState.AddTrustiness(.5f, "Patting", .25f);
        _myAnimal.InternalState.CheckWhim(_animalCraving);
        _myAnimal.AnimalConditionController.ResetDepressiongTimer();
        _myAnimal.Parameters.RemovePerk(_perksDataBase.DepressionPerk);
    }
    private void TryAddFun()
    {
        _myAnimal.InternalState.ModifyStatus(_funPerSec, 1, AnimalNeedType.Fun, true);
    }

    private void EndPatting()
    {
        _player.GetPlayerFocus().ResetDetectionSettings();
        CancelInvoke("TrustinessWhilePatting");
        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _myAnimal });
        _patting = false;
        _myAnimal.AnimalVisualEffect.TurnOffEffect(AnimalVisualEffectsType.Heart);
    }
}
