/*
 * One feeding spot on a food trough that lets a horse walk up, eat in timed bites and walk away.
 * DoActions steps animalAi.ActionIndex from walking to the slot, to facing it, to eating, to
 * leaving for a random point picked in OnStartAction. It returns true only when that point is
 * reached. Each bite moves the same amount from the trough's food into the animal's hunger, and
 * eating stops when the trough is empty or hunger reaches 99.
 */
using UnityEngine;
using Zenject;

public class EatingTroughSlot : MonoBehaviour, IUsableByAnimal
{

    #region Interface properties

    public bool UnableToUse { get; set; }

    public bool NotInterruptible { get; set; } = true;

    public bool CurrentlyUsed { get; set; }

    public AnimalAI Animal { get; set; }

    public bool IsImportant { get; set; } = true;

    public LookingAtTarget LookAtTarget { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsAssigned { get; set; } = false;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    #endregion

    [SerializeField] private Transform _goToTransform;
    [SerializeField] private float _eatingTime = 1;
    [SerializeField] private int _amountOfBite = 5;

    private float _eatingTimer = 0;
    private FoodTrough _foodTrough;
    private Vector3 _pointAfterEating;

    private void Awake()
    {
        // The slot must be a direct child of a FoodTrough, whose food amount is read and decreased
        // here.
        _foodTrough = transform.parent.GetComponent<FoodTrough>();
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        animalAi.ActionIndex = 0;
        Animal = animalAi;

        // The exit point is chosen once at the start, at the animal's current height.
        _pointAfterEating = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.transform.position.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {   
            //Go closer to the food trough
            case 0:
                CurrentlyUsed = true;
                if (animalBehaviour.GoToTarget(.1f, false, _goToTransform, true))
                {
                    animalAi.ActionIndex++;
                }
                break;
            //Rotate to look at food trough
            case 1:
                if (animalBehaviour.RotateToTarget(transform, 1, 5))
                {
                    animalAi.ActionIndex++;
                }
                break;
            //Eat
            case 2:
                animalBehaviour.StartEatingDrinking();
                animalBehaviour.Eat(SoundID.UNASSIGNED);
                animalBehaviour.RotateToTarget(transform, 0, 0);

                animalBehaviour.ForceMoveToPoint(_goToTransform.position, 3);

                // A bite happens only after the timer exceeds _eatingTime, so with 1 second it
                // comes just over 1 second later; until then the early return keeps waiting.
                if (_eatingTimer <= _eatingTime)
                {
                    _eatingTimer += Time.deltaTime;
                    return false;
                }

                _eatingTimer = 0;
                animalAi.AnimalInfo.InternalState.ModifyStatus(_amountOfBite, 0, AnimalNeedType.Hunger);
                // With the default bite of 5, hunger rises by 5 and the trough loses 5.
                _foodTrough.DecreaseFoodAmount(_amountOfBite);

                if (_foodTrough.FoodAmount <= 0 || animalAi.AnimalInfo.InternalState.Hunger >= 99)
                {
                    animalBehaviour.StopEatingDrinking();
                    animalAi.ActionIndex++;
                }
                break;
            //Go far away from food trough
            case 3:
                if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _pointAfterEating, true))
                    return true;
                break;
        }
        // CurrentlyUsed is cleared after any pass that leaves the switch, even the walking stage
        // that set it just before; only the wait between bites returns early and keeps it.
        CurrentlyUsed = false;
        return false;
    }

    #region Interface Methods

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalBehaviour.StopEatingDrinking();
        return true;
    }

    public void FinishWithAction()
    {
        Animal.Behaviour.StopEatingDrinking();
        CurrentlyUsed = false;
        IsAssigned = false;
        Animal = null;
    }

    public void ToggleHide(bool toggle)
    {
        UnableToUse = toggle;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        // Refuses when the trough is empty or the animal is nearly full, and accepts only horses.
        if (_foodTrough.FoodAmount <= 0 || animalAi.AnimalInfo.InternalState.Hunger >= 99)
            return false;

        if (animalAi.AnimalInfo.Type != AnimalType.Horse)
            return false;

        return _foodTrough.FoodAmount > 0;
    }

    #endregion
}
