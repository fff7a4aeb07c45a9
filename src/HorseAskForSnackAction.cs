/*
 * Horse version of snack begging. While the player holds an item with ItemInfo in the same
 * location object as the horse, the horse walks to within _distanceToPlayer of the player, faces
 * them and neighs. Any failed condition ends the action. An animal whose animation controller is
 * not a HorseAnimationController ends it on the first tick.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class HorseAskForSnackAction : MonoBehaviour, IUsableByAnimal {
    [SerializeField] private float _distanceToPlayer = 2.3f;
    [Inject] private PlayerHandle _player;

    private ItemInfo _itemInfo;
    private HorseAnimationController _horseAnimationController;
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

        if (_itemInfo == null) {
            // Cached on first lookup and kept until FinishWithAction, so the location check keeps
            // using this item.
            _itemInfo = _player.HeldInteractable().gameObject.GetComponent<ItemInfo>();
        }

        if (_itemInfo == null) {
            return true;
        }

        if (_itemInfo.LocationChecker.ObjectOfLocation != animalAi.AnimalInfo.LocationChecker.ObjectOfLocation) {
            return true;
        }

        if (_horseAnimationController == null) {
            return true;
        }

        LookAtTarget = LookingAtTarget.Always;
        TargetToLookAt = null;

        // Sound, rotation and neigh are requested on every tick in which GoToTarget reports the
        // horse near enough; this branch never ends the action.
        if (animalBehaviour.GoToTarget(_distanceToPlayer, true, _player.transform, true, true)) {
            animalBehaviour.MakeMouthSoundRandomly(1, 3);
            animalBehaviour.RotateToTarget(_player.transform, 0, 0);

            _horseAnimationController.PlayRandomNeigh();
        }

        return false;
    }

    void DoaskforSnackAnim() {
        Animal.Behaviour.Animation.AskForSnack();
    }

    public void FinishWithAction() {
        _itemInfo = null;
    }

    public bool CanDoAction(AnimalAI animalAi) {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi) {
        Animal = animalAi;
        // The cast yields null for a controller that is not a HorseAnimationController, which
        // DoActions treats as a reason to stop.
        _horseAnimationController = animalAi.Behaviour.Animation as HorseAnimationController;
    }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
}
