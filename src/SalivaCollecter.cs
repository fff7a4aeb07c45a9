/*
 * A tool used on a focused animal to take a saliva sample. Use stops the animal's interaction,
 * optionally queues an animal action, then polls CheckIsFree until the animal can be used by the
 * player. When it can, OnStartAnimation hides the tool, locks the player and fires
 * StartAnimationEvent with this object as caller. OnEndAnimation unlocks the player, restores the
 * animal's free will and fires drop and probe events before destroying the tool.
 */
using UnityEngine;
using UnityEngine.AI;

public class SalivaCollecter : Interactable, IAnimatable
{
    [SerializeField] private GameObject _objToHide;
    [SerializeField] private GameObject _objToAnimation;
    [SerializeField] private GameObject _animalActionObj;

    private AnimalInfo _animal;
    private IUsableByAnimal _action;

    public AnimationType AnimationType { get; set; } = AnimationType.TakeSaliva;

    protected override void Initialize()
    {
        if (_animalActionObj != null)
            _action = _animalActionObj.GetComponent<IUsableByAnimal>();

        base.Initialize();
    }

    public void OnEndAnimation()
    {
        _player.UnlockInteractions();
        _signalBus.Fire(new ToggleFreeWillEvent() { AnimalInfo = _animal, Toggle = true });
        Destroy(_objToAnimation);
        FinishedSequence();

        // Cleared only after FinishedSequence, because CreateSampler reads _animal for the probe
        // event.
        _animal = null;
    }

    public void OnStartAnimation()
    {
        // Does nothing if the animal reference has been cleared or destroyed in the meantime.
        if (_animal)
        {
            _objToHide.SetActive(false);
            _player.LockInteractions();
            // The Rigidbody is removed before the forced drop so physics no longer acts on the
            // tool during the animation.
            Destroy(GetComponent<Rigidbody>());
            _signalBus.Fire(new ForceToDropObjectEvent() { NuteDropSound = true });
            _player.UnpressedToDrop();
            _signalBus.Fire(new StartAnimationEvent()
            {
                ObjectToGive = _objToAnimation,
                Animal = _animal,
                Caller = this
            });
        }
    }

    public override void Use()
    {
        if (!_player.FocusedObject())
            return;

        if (_player.FocusedInteractable() is not AnimalInteraction aa || !aa)
            return;

        // Reads AnimalInfo from the same GameObject as the focused AnimalInteraction.
        _animal = _player.FocusedInteractable().gameObject.GetComponent<AnimalInfo>();

        // A very busy animal is refused before any event fires.
        if (_animal.Interaction.AnimalState == AnimalState.VeryBusy)
            return;

        _signalBus.Fire(new StopAnimalInteractionEvent() { AnimalInfo = _animal });

        if (_animalActionObj != null)
            _signalBus.Fire(new AddAnimalActionEvent() { Action = _action, AnimalInfo = _animal });


        // A zero delay makes the first check run on a later frame, after the events above have
        // been handled.
        Invoke(nameof(CheckIsFree), 0);
    }

    private void CheckIsFree()
    {
        if (_animal == null)
        {
            // With no animal left, the player block is lifted and polling stops.
            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            return;
        }

        if (_animal.Interaction._canBeUsedByPlayer)
        {
            // A moving animal gets 0.2 s before the animation starts.
            if (_animal.gameObject.GetComponent<NavMeshAgent>().velocity.magnitude > 0f)
                Invoke(nameof(OnStartAnimation), 0.2f);
            else
                OnStartAnimation();
        }
        else
            Invoke(nameof(CheckIsFree), 0);
    }

    public void FinishedSequence()
    {
        CreateSampler();
        Destroy(gameObject);
    }

    private void CreateSampler()
    {
        _signalBus.Fire(new ForceToDropObjectEvent());
        _signalBus.Fire(new GetProbeEvent() { Animal = _animal });
    }
}
