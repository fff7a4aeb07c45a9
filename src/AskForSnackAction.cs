/*
 * Makes an animal walk up to the player and beg while the player holds an item in the same
 * location object as the animal. DoActions runs each tick and ends the action as soon as that
 * condition fails. Otherwise the animal approaches and faces the player, and once its agent has
 * stopped, DoaskforSnackAnim is scheduled through Invoke. That method plays the begging animation
 * and sets _askingAnim for one second, until StopAskforSnack clears it.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class AskForSnackAction : MonoBehaviour, IUsableByAnimal {
    [SerializeField] private float _distanceToPlayer = 2.3f;
    [Inject] private PlayerHandle _player;

    /// <summary>
    /// True from the moment the begging animation starts until StopAskforSnack runs one second
    /// later or FinishWithAction resets it; while true, DoActions skips movement and scheduling.
    /// </summary>
    private bool _askingAnim;
    private ItemInfo _itemInfo;

    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        animalBehaviour.CancelAskForSnack();
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        if (_player.HeldInteractable() == null) {
            return true;
        }

        // Looked up once per run and kept until FinishWithAction clears it, so later ticks compare
        // the location of the same item.
        if (_itemInfo == null) {
            _itemInfo = _player.HeldInteractable().gameObject.GetComponent<ItemInfo>();
        }

        if (_itemInfo == null) {
            return true;
        }

        if (_itemInfo.LocationChecker.ObjectOfLocation != animalAi.AnimalInfo.LocationChecker.ObjectOfLocation) {
            return true;
        }

        LookAtTarget = LookingAtTarget.Always;
        TargetToLookAt = null;
        animalBehaviour.MakeMouthSoundRandomly(1, 3);

        if (_askingAnim) {
            return false;
        }

        if (animalBehaviour.GoToTarget(_distanceToPlayer, true, _player.transform, true, true)) {
            animalBehaviour.RotateToTarget(_player.transform, 0, 0);

            // The string names must match the private methods exactly; checking both pending calls
            // avoids queuing a second begging cycle while one is still scheduled.
            if (!IsInvoking("DoaskforSnackAnim") && !IsInvoking("StopAskforSnack")) {
                if (animalBehaviour.GetAgent().velocity.magnitude == 0) {
                    // Both arguments are ints, so Unity's integer overload with an exclusive
                    // maximum returns 1 and the delay is one second.
                    Invoke("DoaskforSnackAnim", Random.Range(1, 2));
                }
            }
        }

        return false;
    }

    private void DoaskforSnackAnim() {
        CancelInvoke("StopAskforSnack");

        if (Animal == null) {
            return;
        }

        // The agent may have started moving during the delay; then no animation plays, nothing
        // stays scheduled, and the next stop found by DoActions schedules it again.
        if (Animal.Behaviour.GetAgent().velocity.magnitude > 0) {
            return;
        }

        Animal.Behaviour.AskForSnackAnim();
        _askingAnim = true;
        Invoke("StopAskforSnack", 1f);
    }

    private void StopAskforSnack() {
        _askingAnim = false;
    }

    public void FinishWithAction() {
        _askingAnim = false;
        _itemInfo = null;
    }

    public bool CanDoAction(AnimalAI animalAi) {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi) {
        Animal = animalAi;
    }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
}
