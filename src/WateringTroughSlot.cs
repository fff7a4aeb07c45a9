/*
 * One drinking position at a water trough, run as a stepped action by AnimalAI. OnStartAction
 * resets the step counter and picks where to go afterwards. DoActions moves through four steps:
 * walking in, turning to the trough, drinking in timed sips, and walking away. FinishWithAction
 * frees the slot so AssignSlot can hand it out again.
 */
using System;
using UnityEngine;

public class WateringTroughSlot : MonoBehaviour, IUsableByAnimal
{
    [SerializeField]
    private Transform _goToTransform;
    
    private WateringTrough _wateringTrough;
    /// <summary>
    /// Each sip raises the animal's thirst status and drains the trough by the same 5 units, once
    /// slightly more than _drinkingTime seconds of drinking have passed.
    /// </summary>
    private int _amountOfSip = 5;
    private float _drinkingTime = 1f;
    private float _drinkingTimer;
    private Vector3 _pointAfterDrinking;
    
    public bool IsAssigned;

    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }

    private void Awake()
    {
        // The owning trough must be on the direct parent object.
        _wateringTrough = transform.parent.gameObject.GetComponent<WateringTrough>();
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        animalAi.ActionIndex = 0;
        Animal = animalAi;
        // The exit point is chosen once, at the animal's current height, so step 3 walks to a
        // fixed destination.
        _pointAfterDrinking = 
            animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.transform.position.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // ActionIndex is the step counter. Each step advances it only when its movement or
        // rotation reports completion, and the method returns true only when step 3 arrives.
        switch (animalAi.ActionIndex)
        {
            case 0:
                CurrentlyUsed = true;
                if (animalBehaviour.GoToTarget(minDist:0.1f,
                    running: false, 
                    target: _goToTransform, 
                    forceStopOnFinish: true,
                    forceAnimation: true))
                    animalAi.ActionIndex++;
                break;
            case 1:
                if (animalBehaviour.RotateToTarget(transform)) 
                    animalAi.ActionIndex++;
                break;
            case 2: 
                animalBehaviour.StartEatingDrinking();
                animalBehaviour.Drink();
                animalBehaviour.RotateToTarget(transform);
                // While drinking, the animal keeps facing the trough and is pushed towards the
                // slot position on every call.
                animalBehaviour.ForceMoveToPoint(_goToTransform.position, 3f);
                // Each call returns false early until the timer exceeds _drinkingTime; then one
                // sip is taken and the timer restarts.
                if (_drinkingTimer <= _drinkingTime)
                {
                    _drinkingTimer += Time.deltaTime;
                    return false;
                }
                _drinkingTimer = 0;
                animalAi.AnimalInfo.InternalState.ModifyStatus(_amountOfSip, 0, AnimalNeedType.Thirst, false);
                _wateringTrough.DecreaseWaterAmount(_amountOfSip); 
                // Drinking ends when the trough runs dry or thirst reaches 99. A full trough of
                // 1000 units can supply 200 sips of 5.
                if (_wateringTrough.WaterAmount <= 0 || animalAi.AnimalInfo.InternalState.Thirst >= 99)
                {
                    animalBehaviour.StopEatingDrinking();
                    animalAi.ActionIndex++;
                }
                break;
            case 3: 
                if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _pointAfterDrinking,
                    forceStopOnFinish: true))
                {
                    return true;
                }
                break;
        }
        
        CurrentlyUsed = false;
        return false;
    }
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // An interruption stops drinking, halts the navigation agent, and always reports the break
        // as done.
        animalBehaviour.StopEatingDrinking();
        animalBehaviour.GetAgent().isStopped = true;
        return true;
    }

    public void FinishWithAction()
    {
        //what should happen when animal finish drinking
        Animal.Behaviour.StopEatingDrinking();
        CurrentlyUsed = false;
        // Clearing IsAssigned makes the slot available again to AssignSlot and to the trough's
        // CanDoAction.
        IsAssigned = false;
        Animal = null;
    }

    public void ToggleHide(bool toggle)
    {
        // AssignSlot skips hidden slots.
        UnableToUse = toggle;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        // Only horses may use a slot, and only while the trough holds water and the animal's
        // thirst is below 99.
        if (_wateringTrough.WaterAmount <= 0 || animalAi.AnimalInfo.InternalState.Thirst >= 99)
            return false;

        if (animalAi.AnimalInfo.Type != AnimalType.Horse)
            return false;
        
        return _wateringTrough.WaterAmount > 0;
    }
}
