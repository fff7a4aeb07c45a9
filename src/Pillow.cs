/*
 * A pillow that an animal AI lies on for a random time and then leaves, followed by a cooldown
 * before it can be used again. Use drops the animal the player holds, waits until the player's
 * hands are empty, and makes the pillow the animal's only queued action; using it again while an
 * animal lies there asks it to get up. DoActions steps through animalAi.ActionIndex: walk to a
 * point near the pillow, turn, lie down, wait out _timer, get up, and wait for the animation to
 * end. BreakAction and FinishWithAction restore the animal's collider centre, tooltip offset and
 * pillow flags, and start a cooldown of 20 to 54 whole seconds that Update counts down.
 */
using UnityEngine;

public class Pillow : Interactable, IUsableByAnimal
{
    /// <summary>
    /// Nap length range in seconds: x is the minimum and y the maximum.
    /// </summary>
    [SerializeField] private Vector2 _boredMinMaxTime = new Vector2(20, 40);
    /// <summary>
    /// Distance from the pillow centre to the point the animal walks to before turning.
    /// </summary>
    [SerializeField] private float _distanceToLieDown = 1f;

    /// <summary>
    /// Collider centre and tooltip offset the animal uses while lying on the pillow.
    /// </summary>
    private Vector3 _colliderOffset = new Vector3(-0.06f, 0.3f, 1.48f);
    private Vector3 _tooltipOffset = new Vector3(1.45f, 0f, 0.45f);

    /// <summary>
    /// The animal's own values, captured when it lies down so they can be restored when it gets up.
    /// </summary>
    private Vector3 _initialColliderPosition = Vector3.zero;
    private Vector3 _initialTooltipOffset = Vector3.zero;

    private Vector3 _goToPoint = Vector3.zero;

    /// <summary>
    /// Counted down in Update; CanDoAction refuses while it is positive, and Use resets it to zero.
    /// </summary>
    public float _coolDownTimer;

    private float _timer;
    private bool _shouldStopAction;
    /// <summary>
    /// Keeps the 180 degree turn in GetOutOfPillow to once per nap; OnStartAction clears it.
    /// </summary>
    private bool _rotated;

    private void Update()
    {
        Timer();
    }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;

    public bool AbleToUseManually(AnimalInfo animal)
    {
        // Only adopted animals can be put on the pillow by hand.
        return animal.PlayerOwnAdoptionInfo.IsAdopted;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        // Refuses while a nap timer or the cooldown after the last nap is still running.
        if (_timer > 0)
            return false;
        if (_coolDownTimer > 0)
            return false;

        return true;
    }

    public override void OnFocus()
    {
        base.OnFocus();
        // The take-out hint is shown only while an animal is on the pillow.
        TooltipsHandler.SetLeftTooltip((Animal ? TranslationKeys.Translate(TranslationKeys.TakeOutOfDogHouse) : ""));
    }

    public override void Use()
    {
        if (Animal)
        {
            // Only requests the stop; DoActions performs it on the animal's next update.
            _shouldStopAction = true;
            return;
        }

        // Both timers are cleared so that CanDoAction accepts an animal the player places by hand.
        _timer = 0;
        _coolDownTimer = 0;

        var newAnimal = _player.HeldInteractable() as AnimalInteraction;
        if (newAnimal == null)
            return;

        StartCoroutine(PutAnimalOnPillow(newAnimal));
    }

    private System.Collections.IEnumerator PutAnimalOnPillow(AnimalInteraction newAnimal)
    {
        _signalBus.Fire<ForceToDropObjectEvent>();
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(true, this, true));

        // Waits until the forced drop has actually emptied the player's hands.
        while (_player.HeldInteractable() != null)
            yield return null;

        // Stop, clear and add make the pillow the animal's only queued action.
        newAnimal.AnimalInfo.AnimalAI.StopInteraction();
        newAnimal.AnimalInfo.AnimalAI.ClearActions();
        newAnimal.AnimalInfo.AnimalAI.AddAction(this);

        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this, true));
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        _shouldStopAction = false;

        Clickable = false;
        Pickable = false;

        _rotated = false;

        _initialTooltipOffset = animalAi.AnimalInfo.Interaction.WorldTooltipOffset;


        // Example: pillow at (0,0,0) and animal at (4,0,3) give direction (0.8,0,0.6); with a
        // distance of 1 the point is (0.8,0,0.6), on the animal's side.
        _goToPoint = transform.position + (animalAi.transform.position - transform.position).normalized * _distanceToLieDown;

        Animal = animalAi;

        // The float overload includes both ends, so the defaults give a nap of 20 to 40 seconds.
        _timer = Random.Range(_boredMinMaxTime.x, _boredMinMaxTime.y);

        CurrentlyUsed = true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The animal's bounds object is pinned to the pillow for the whole action.
        animalAi.AnimalInfo.AnimalBounds.transform.position = transform.position;

        // Stop path: get up, restore the collider centre, then wait each frame until no pillow
        // animation state is active before enabling the agent and ending.
        if (_shouldStopAction)
        {
            GetOutOfPillow(animalAi);
            animalAi.AnimalInfo.Interaction.PlaceCollider.center = _initialColliderPosition;
            if (!CanFinishAction(animalBehaviour))
                return false;
            animalBehaviour.ToggleAgent(true);

            return true;
        }

        switch (animalAi.ActionIndex)
        {
            case 0:
                // Advances once GoToPoint reports arrival; the movement animation is forced to
                // zero every frame meanwhile.
                if (animalBehaviour.GoToPoint(0f, false, _goToPoint))
                    animalAi.ActionIndex++;

                animalBehaviour.Animation.ForceMovementAnimation(0, 0);
                break;
            case 1:
                // Turns to face the pillow; the agent is off and the collider disabled, and the
                // centre is captured before case 2 overwrites it.
                if (animalBehaviour.RotateToPoint(transform.position))
                    animalAi.ActionIndex++;
                animalBehaviour.ToggleAgent(false);


                animalAi.AnimalInfo.Interaction.PlaceCollider.enabled = false;
                _initialColliderPosition = animalAi.AnimalInfo.Interaction.PlaceCollider.center;
                break;
            case 2:
                animalBehaviour.Animation.ToggleLieOnPillow(true);

                // Proceeds only while the animator is in a transition and not yet in Pillow Mid;
                // otherwise it returns and checks again next frame.
                if (!animalAi.Behaviour.Animation.InTransition() ||
                    animalAi.Behaviour.Animation.IsInState("Pillow Mid"))
                    return false;

                animalAi.AnimalInfo.Interaction.PlaceCollider.enabled = true;
                animalAi.AnimalInfo.Interaction.PlaceCollider.center = _colliderOffset;

                animalAi.AnimalInfo.Interaction.WorldTooltipOffset = _tooltipOffset;

                Clickable = true;

                animalAi.ActionIndex++;
                break;
            case 3:
                // The check comes before the decrement, so the step advances one frame after the
                // timer reaches zero.
                if (_timer <= 0)
                    animalAi.ActionIndex++;

                _timer -= Time.deltaTime;
                break;
            case 4:
                // Restores the collider centre and starts getting up.
                animalAi.AnimalInfo.Interaction.PlaceCollider.center = _initialColliderPosition;
                GetOutOfPillow(animalAi);

                animalAi.ActionIndex++;
                break;
            case 5:
                if (!CanFinishAction(animalBehaviour))
                    return false;
                animalBehaviour.ToggleAgent(true);


                return true;
        }

        // False keeps the action running; only the stop path and case 5 return true.
        return false;
    }

    private static bool CanFinishAction(AnimalBehaviourController animalBehaviour)
    {
        // The action cannot finish while the animator is in Pillow Out or Pillow Mid.
        if (animalBehaviour.Animation.IsInState("Pillow Out") ||
            animalBehaviour.Animation.IsInState("Pillow Mid"))
            return false;

        return true;
    }

    private void GetOutOfPillow(AnimalAI animalAi)
    {
        if (_rotated)
            return;

        var behaviour = animalAi.Behaviour;

        // Waits while a transition runs or Pillow Out already plays; callers retry every frame.
        if (behaviour.InTransition() || 
            behaviour.Animation.IsInState("Pillow Out"))
            return;

        // The animal is turned around before the get-up animation starts.
        animalAi.transform.Rotate(Vector3.up, 180f);
        _rotated = true;
        behaviour.Animation.ToggleLieOnPillow(false);
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // The lie flag is cleared first, so repeated calls keep pushing the animator out until
        // CanFinishAction allows the reset below.
        animalBehaviour.Animation.ToggleLieOnPillow(false);

        if (!CanFinishAction(animalBehaviour))
            return false;
        CurrentlyUsed = false;

        animalAi.AnimalInfo.Interaction.PlaceCollider.enabled = true;
        animalAi.AnimalInfo.Interaction.PlaceCollider.center = _initialColliderPosition;

        animalAi.AnimalInfo.Interaction.WorldTooltipOffset = _initialTooltipOffset;

        // The int overload excludes the maximum, giving a whole-second cooldown from 20 to 54.
        _coolDownTimer = Random.Range(20, 55);

        animalBehaviour.ToggleAgent(true);

        Animal = null;

        Pickable = true;
        Clickable = true;


        return true;
    }

    public void FinishWithAction()
    {
        // Requires Animal to still be set; it is cleared at the end, so a second call would fail
        // on it.
        Animal.AnimalInfo.AnimalBounds.transform.localPosition = Vector3.zero;
        Animal.AnimalInfo.Interaction.PlaceCollider.enabled = true;
        Pickable = true;
        Animal.AnimalInfo.Interaction.PlaceCollider.enabled = true;
        Animal.AnimalInfo.Interaction.PlaceCollider.center = _initialColliderPosition;

        Animal.AnimalInfo.Interaction.WorldTooltipOffset = _initialTooltipOffset;

        _coolDownTimer = Random.Range(20, 55);
        Clickable = true;
        
        CurrentlyUsed = false;
        Animal = null;
        _timer = 0;
    }

    private void Timer()
    {
        if (_coolDownTimer <= 0)
            return;

        _coolDownTimer -= Time.deltaTime;
    }
}
