/*
 * Lets a player place a held animal into the hut, and lets an animal AI use the hut as a queued
 * action. Use either runs PutAnimalToHut, which empties the player's hands and makes the hut the
 * animal's only action, or, if an animal is already inside, raises a stop flag. CanDoAction gates
 * the action, OnStartAction sets it up and DoActions advances it one step per call.
 * FinishWithAction or BreakAction then frees the hut and starts a random cooldown, which Update
 * counts down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimalHut : Interactable, IUsableByAnimal
{
    [SerializeField] List<AnimalType> _animalTypes;
    [SerializeField] Transform _walkInPoint;
    /// <summary>
    /// Lower and upper bound, in seconds, of one stay. With the defaults, OnStartAction picks a
    /// stay between 20 and 40 seconds.
    /// </summary>
    [SerializeField] Vector2 _boredMinMaxTime = new Vector2(20, 40);

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    /// <summary>
    /// Remaining stay time. It only decreases in DoActions step 3, and while it is positive
    /// CanDoAction refuses any use.
    /// </summary>
    float _timer;
    /// <summary>
    /// Chosen again for every stay by CheckCatJumpOnHut. It decides between the jump-on-hut and
    /// lie-on-pillow animations.
    /// </summary>
    bool _catJumpOnHut;
    /// <summary>
    /// Set by Use or TakeAnimalOut and cleared in OnStartAction. DoActions checks it before any
    /// step.
    /// </summary>
    bool _shouldStopAction;
    /// <summary>
    /// Seconds left before the hut can be used again. Only Update decreases it.
    /// </summary>
    float _coolDownTimer = 0;

    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    void Update()
    {
        Timer();
    }

    public override void Use()
    {
        // An occupied hut does not take a second animal; pressing use asks the current one to
        // leave.
        if (Animal)
        {
            _shouldStopAction = true;
            return;
        }

        AnimalInteraction newAnimal = _player.HeldInteractable() as AnimalInteraction;
        if (newAnimal == null) return;

        // Clears the bored timer and the cooldown so CanDoAction accepts the queued action.
        _timer = 0f;
        _coolDownTimer = 0f;
        StartCoroutine(PutAnimalToHut(newAnimal));
    }

    public bool AbleToUseManually(AnimalInfo animal)
    {
        return animal.PlayerOwnAdoptionInfo.IsAdopted;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        CurrentlyUsed = true;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        CurrentlyUsed = false;
    }

    public void TakeAnimalOut()
    {
        _shouldStopAction = true;
    }

    public override void OnFocus()
    {
        base.OnFocus();
        TooltipsHandler.SetLeftTooltip(Animal ? TranslationKeys.Translate(TranslationKeys.TakeOutOfDogHouse) : "");
    }

    IEnumerator PutAnimalToHut(AnimalInteraction newAnimal)
    {
        _signalBus.Fire(new ForceToDropObjectEvent());

        // The player stays blocked until the forced drop has actually emptied their hand, which
        // can take several frames.
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        while (_player.HeldInteractable() != null) yield return null;

        // Stopping and clearing the AI first leaves the hut as its only pending action.
        newAnimal.AnimalInfo.AnimalAI.StopInteraction();
        newAnimal.AnimalInfo.AnimalAI.ClearActions();
        newAnimal.AnimalInfo.AnimalAI.AddAction(this);
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (_timer > 0) return false;
        if (_coolDownTimer > 0) return false;
        if (!_animalTypes.Contains(animalAi.AnimalInfo.Type)) return false;
        if (_walkInPoint == null) return false;
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        _shouldStopAction = false;
        CheckCatJumpOnHut();
        // The float overload of Random.Range is used, so the stay can be any value in the range,
        // e.g. 27.3 seconds.
        _timer = UnityEngine.Random.Range(_boredMinMaxTime.x, _boredMinMaxTime.y);
        // While occupied, the hut cannot be pushed, picked up or clicked. Step 3 of DoActions
        // makes it clickable again.
        Rb.isKinematic = true;
        CurrentlyUsed = true;
        Animal = animalAi;
        // Resets the step counter so DoActions begins with the walk-in step.
        animalAi.ActionIndex = 0;
        Pickable = false;
        Clickable = false;
    }

    void CheckCatJumpOnHut()
    {
        _catJumpOnHut = false;

        if (!_animalTypes.Contains(AnimalType.Cat)) return;
        // Random.value lies in [0, 1], so a cat jumps onto the hut only when the roll is above
        // 0.5, about half the time. A hut that does not accept cats never sets it.
        if (UnityEngine.Random.value <= 0.5f) return;

        _catJumpOnHut = true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // A stop request skips the current step. The action reports done only after
        // CanFinishAction sees every exit animation finished.
        if (_shouldStopAction)
        {
            GetOutTheHut(animalAi);
            return CanFinishAction(animalBehaviour);
        }

        // Steps: 0 walk to the entry point, 1 face the hut, 2 play the entry animation, 3 wait out
        // the stay, 4 leave.
        switch (animalAi.ActionIndex)
        {
            case 0:
                // The animal's PlaceCollider stays disabled until BreakAction or FinishWithAction
                // turns it back on.
                animalAi.AnimalInfo.Interaction.PlaceCollider.enabled = false;
                if (animalBehaviour.GoToTarget(0f, false, _walkInPoint)) animalAi.ActionIndex++;
                break;
            case 1:
                if (animalBehaviour.RotateToPoint(transform.position)) animalAi.ActionIndex++;
                break;
            case 2:
                if (!InteractWithHut(animalAi)) return false;
                animalAi.ActionIndex++;
                break;
            case 3:
                // The timer is checked before it is decreased, so the step advances on the frame
                // after it reaches zero.
                if (_timer <= 0) animalAi.ActionIndex++;
                Clickable = true;
                _timer -= Time.deltaTime;
                break;
            case 4:
                CurrentlyUsed = false;
                GetOutTheHut(animalAi);
                // Returns true only once the exit transition and the Pillow Out state have both
                // ended.
                if (animalBehaviour.InTransition() || animalBehaviour.Animation.IsInState("Pillow Out")) return false;
                return true;
            default:
                return false;
        }

        return false;
    }

    static bool CanFinishAction(AnimalBehaviourController animalBehaviour)
    {
        return !animalBehaviour.InTransition() &&
               !animalBehaviour.Animation.IsInState("Pillow Out") &&
               !animalBehaviour.Animation.IsInState("Pillow Mid") &&
               !animalBehaviour.Animation.IsInState("Cat Hut Up Out");
    }

    bool InteractWithHut(AnimalAI animalAi)
    {
        // The chosen entry animation is toggled on every call. Success needs the matching Mid
        // state to be reached outside a transition.
        if (_catJumpOnHut) ((CatAnimationController)animalAi.Behaviour.Animation).ToggleJumpOnHut(true);
        else animalAi.Behaviour.Animation.ToggleLieOnPillow(true);

        return !animalAi.Behaviour.Animation.InTransition() &&
               (animalAi.Behaviour.Animation.IsInState("Pillow Mid") ||
                animalAi.Behaviour.Animation.IsInState("Cat Hut Up Mid"));
    }

    void GetOutTheHut(AnimalAI animalAi)
    {
        AnimalBehaviourController animalBehaviour = animalAi.Behaviour;
        // This guard keeps repeated calls from turning the animal or toggling animations again
        // while an exit is under way.
        if (animalBehaviour.InTransition() ||
            animalBehaviour.Animation.IsInState("Pillow Out") ||
            animalBehaviour.Animation.IsInState("Cat Hut Up Out"))
            return;

        // Turns the animal 180 degrees so it faces out of the hut.
        animalAi.transform.Rotate(Vector3.up, 180);

        if (_catJumpOnHut)
        {
            ((CatAnimationController)animalBehaviour.Animation).ToggleJumpOnHut(false);
        }
        else
        {
            _catJumpOnHut = false;
            animalBehaviour.Animation.ToggleLieOnPillow(false);
        }
    }

    void Timer()
    {
        // Only the cooldown is counted here; the stay timer runs in DoActions.
        if (_coolDownTimer <= 0) return;
        _coolDownTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Returns false until every exit animation is done, and restores hut and animal state only
    /// after that.
    /// </summary>
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Rb.isKinematic = false;
        Clickable = true;
        GetOutTheHut(animalAi);
        if (!CanFinishAction(animalBehaviour)) return false;
        CurrentlyUsed = false;
        Pickable = true;
        animalAi.AnimalInfo.Interaction.PlaceCollider.enabled = true;
        Animal = null;
        // The int overload of Random.Range excludes its maximum, so the cooldown is a whole number
        // from 20 to 54 seconds.
        _coolDownTimer = UnityEngine.Random.Range(20, 55);
        return true;
    }

    public void FinishWithAction()
    {
        Animal.AnimalInfo.Interaction.PlaceCollider.enabled = true;
        Clickable = true;
        Pickable = true;
        Rb.isKinematic = false;
        Animal = null;
        _coolDownTimer = UnityEngine.Random.Range(20, 55);
        // Clearing the stay timer keeps CanDoAction from waiting on a leftover value.
        _timer = 0f;
    }
}
