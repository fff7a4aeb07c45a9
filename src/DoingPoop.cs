/*
 * Runs an animal's poop routine. OnStartAction clears the timer and _pooped and picks a random
 * point inside the animal's location. DoActions or BreakAction then walk there, tick Pooping, and
 * ask the behaviour controller to poop until it reports success. Horses go through
 * HorseBehaviourController's DoPoop and other animals through the base controller's. The action
 * completes only when a poop has happened and Bladder reads at least 99.
 */
using UnityEngine;

public class DoingPoop : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    private float _timer;
    /// <summary>
    /// Records the first successful DoPoop so that it is not requested again during the same
    /// action.
    /// </summary>
    private bool _pooped;
    private Vector3 _randomPoint;

    public bool CanDoAction(AnimalAI animalAi) { return animalAi.WantToPoop(); }

    public void OnStartAction(AnimalAI animalAi)
    {
        if (animalAi == null)
            return;
        
        Animal = animalAi;
        
        _timer = 0f;

        _pooped = false;

        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
    }

    private void Pooping()
    {
        _timer += Time.deltaTime;

        // Assumes Animal, its AnimalInfo and its InternalState are all set. After 2.5 s the need
        // is set to the maximum on every frame.
        if (_timer >= 2.5f)
            Animal.AnimalInfo.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _randomPoint, true))
        {
            Pooping();

            if (!_pooped)
            {
                // The cast assumes a horse's controller is a HorseBehaviourController; any other
                // type throws InvalidCastException.
                if (animalAi.AnimalInfo.Type == AnimalType.Horse)
                    if (((HorseBehaviourController)animalBehaviour).DoPoop()) 
                        _pooped = true;

                if (animalAi.AnimalInfo.Type != AnimalType.Horse)
                    if (animalBehaviour.DoPoop()) 
                        _pooped = true;
            }

            if (_pooped && Animal.AnimalInfo.InternalState.Bladder >= 99f)
                return true;

            return false;
        }

        // The animal is not yet at the point, so the break ends immediately.
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _randomPoint, true))
        {
            Pooping();

            if (!_pooped)
            {
                if (animalAi.AnimalInfo.Type == AnimalType.Horse)
                {
                    // For a horse, a failed DoPoop returns false right away, which skips the
                    // Bladder check this frame.
                    if (((HorseBehaviourController) animalBehaviour).DoPoop())
                        _pooped = true;
                    else
                        return false;
                }

                if (animalAi.AnimalInfo.Type != AnimalType.Horse)
                    if (animalBehaviour.DoPoop())
                        _pooped = true;
            }

            // Both conditions are required: a poop without a high enough Bladder reading keeps the
            // action running on later frames.
            if (_pooped && Animal.AnimalInfo.InternalState.Bladder >= 99f)
                return true;
        }

        return false;
    }

    public void FinishWithAction()
    {
        Animal = null;
        _timer = 0f;
        _pooped = false;
    }
}
