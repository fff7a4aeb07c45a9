/*
 * A food pile that horses can eat from. An animal's AI calls OnStartAction, then DoActions each
 * frame until it returns true, then FinishWithAction, or BreakAction if the action is interrupted.
 * Each bite takes food from the pile, adds the same amount to the horse's hunger status and
 * shrinks the model in proportion to what is left. The remaining amount is the only state that is
 * saved and loaded, and the pile destroys itself when an eating session ends with it empty.
 */
using AnimalStates;
using UnityEngine;
using Zenject;

public class Hay : Interactable, IUsableByAnimal, ISaveLoad
{
    /// <summary>
    /// Full amount. The model's scale is the current amount divided by this, so 300 food gives
    /// scale 1.
    /// </summary>
    private int _startAmountOfFood = 300;
    private int _amountOfFood = 300;
    private float _eatingTime = 1f;
    private int _amountOfBite = 5;

    private float _eatingTimer = 0f;

#region USABLEBYANIMAL

    public bool NotInterruptible { get; set; } = true;
    public bool UnableToUse { get; set; } = false;
    public bool CurrentlyUsed { get; set; } = false;
    public bool IsImportant { get; set; } = true;

    public AnimalAI Animal { get; set; } = null;
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    /// <summary>
    /// Must run before DoActions, BreakAction and FinishWithAction, because all three call through
    /// Animal.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        TargetToLookAt = transform;
    }

    /// <summary>
    /// Each frame the horse is in range, the timer grows until it passes _eatingTime, and then one
    /// bite of 5 is taken. With 300 food that is 60 bites, or about a minute of eating. Returns
    /// true when the pile is empty or the horse's hunger reaches 99.
    /// </summary>
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalBehaviour.GoToTarget(2f, false, transform))
        {

            Animal.Behaviour.StartEatingDrinking();
            Animal.Behaviour.Eat(SoundID.Horse_Eating_Grass);

            CurrentlyUsed = true;
            Pickable = false;

            AdjustAnimalPosition(animalBehaviour, animalAi);
            animalBehaviour.RotateToTarget(transform);

            if (_eatingTimer <= _eatingTime)
            {
                _eatingTimer += Time.deltaTime;
                return false;
            }

            _eatingTimer = 0f;

            _amountOfFood -= _amountOfBite;
            animalAi.AnimalInfo.InternalState.ModifyStatus(_amountOfBite, 0f, AnimalNeedType.Hunger, false);

            HandleVisualization();

            if (_amountOfFood <= 0 || animalAi.AnimalInfo.InternalState.Hunger >= 99f)
            {
                Pickable = true;
                CurrentlyUsed = false;
                return true;
            }

            return false;
        }

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Animal.Behaviour.StopEatingDrinking();
        return true;
    }

    public void FinishWithAction()
    {
        Animal.Behaviour.StopEatingDrinking();
        Animal = null;
        Pickable = true;
        CurrentlyUsed = false;

        CheckIfReadyToDestroy();
    }
#endregion

    public SaveLoadInfo PassSaveInfo()
    {
        return new SaveLoadInfo { Int_1 = _amountOfFood };
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _amountOfFood = saveLoadInfo.Int_1;
        HandleVisualization();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        UnableToUse = true;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        UnableToUse = false;
    }

    private void CheckIfReadyToDestroy()
    {
        if (_amountOfFood > 0)
        {
            return;
        }

        Destroy(gameObject);
        return;
    }

    private void HandleVisualization()
    {
        // Multiplying the vector first keeps the division in floats, so 150 of 300 food gives
        // scale 0.5 and 0 food gives zero size.
        transform.localScale = Vector3.one * _amountOfFood / _startAmountOfFood;
    }

    /// <summary>
    /// Places the horse so its mouth reaches the hay. The flat distance from root to mouth is cut
    /// by 20% and then multiplied by 1.5, so a 1 m distance puts the root 1.2 m from the hay, on
    /// the line from the hay to the horse.
    /// </summary>
    private void AdjustAnimalPosition(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        var horseDirForward = animalAi.AnimalInfo.Mouth.position;
        horseDirForward.y = animalAi.transform.position.y; 
        var animalEatingDistance = Vector3.Distance(horseDirForward, animalAi.transform.position);
        animalEatingDistance -= animalEatingDistance * 0.2f;

        var hayPosition = transform.position;
        hayPosition.y = animalBehaviour.transform.position.y;
        var dir = (animalAi.transform.position - hayPosition).normalized;
        var forceToGo = transform.position + dir * animalEatingDistance * 1.5f;

        animalBehaviour.ForceMoveToPoint(forceToGo,1f);
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.Type != AnimalType.Horse)
        {
            return false;
        }

        if (IsHeld())
        {
            return false;
        }

        return _amountOfFood > 0;
    }
}
