/*
 * Lets a horse lick a salt block that shrinks with use and keeps its remaining amount across
 * saves. OnStartAction picks a licking time, DoActions walks the horse up and licks while
 * depleting the block, and FinishWithAction frees the block and destroys it once empty. Picking
 * the block up makes it unusable until it is dropped.
 */
using UnityEngine;

public class SaltBlock : Interactable, IUsableByAnimal, ISaveLoad
{
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    [SerializeField] private float _funModifier = 2f;

    /// <summary>
    /// The full amount, used as the divisor when scaling the block.
    /// </summary>
    private int _startAmountOfFood = 300;
    private float _amountOfFood = 300;

    private float _eatingTime;
    private float _eatingTimer;
    private float _eatingTimeMin = 10, _eatingTimeMax = 15;
    
    private float _amountOfBite = 5;
    public void OnStartAction(AnimalAI animalAi)
    {
        // The float overload of Random.Range includes both ends, so licking lasts 10 to 15
        // seconds.
        _eatingTime = Random.Range(_eatingTimeMin, _eatingTimeMax);
        Animal = animalAi;
        TargetToLookAt = transform;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Any animal without a HorseAnimationController ends the action at once.
        HorseAnimationController haLI = animalBehaviour.Animation as HorseAnimationController;
        if (haLI == null)
            return true;

        // Once within SafeDistance, each call repeats the lick setup, keeps the horse placed and
        // facing the block, and raises Fun by _funModifier per second.
        if (animalBehaviour.GoToTarget(animalBehaviour.SafeDistance, false, transform, true))
        {
            haLI.SetLickSalt(true);
            animalBehaviour.Eat(SoundID.Horse_Eating_Salt);
            CurrentlyUsed = true;
            Pickable = false;
            AdjustAnimalPosition(animalBehaviour, animalAi);
            animalBehaviour.RotateToTarget(transform);
            animalAi.AnimalInfo.InternalState.SetState(animalAi.AnimalInfo.InternalState.Fun + Time.deltaTime * _funModifier, AnimalNeedType.Fun);
            // Example: a 12-second lick at 5 per second removes 60 of 300. The scale changes only
            // when licking ends or on load.
            if (_eatingTimer <= _eatingTime)
            {
                _amountOfFood -= _amountOfBite * Time.deltaTime;
                _eatingTimer += Time.deltaTime;
                return false;
            }
            else
            {
                HandleVisualization();
                haLI.SetLickSalt(false);
                animalBehaviour.StopEatingDrinking();
                Pickable = true;
                CurrentlyUsed = false;
                return true;
            }
        }
        return false;
    }
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        HorseAnimationController haLI = animalBehaviour.Animation as HorseAnimationController;
        // With the licking time zeroed, a later DoActions call that reaches the block finishes at
        // once.
        _eatingTime = 0;
        if (haLI == null)
            return true;

        haLI.SetLickSalt(false);
        animalBehaviour.StopEatingDrinking();
        return true;
    }
    public void FinishWithAction()
    {
        Animal = null;
        _eatingTimer = 0;
        Pickable = true;
        CurrentlyUsed = false;
        CheckIfReadyToDestroy();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        SaveLoadInfo saveInfo = new SaveLoadInfo();
        // Only the remaining amount is saved, as the single entry that LoadInfo reads back.
        saveInfo.FloatArray_1 = new float[] { _amountOfFood };
        return saveInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _amountOfFood = saveLoadInfo.FloatArray_1[0];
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
        // Destruction is checked only from FinishWithAction, after the block has been released.
        if(_amountOfFood > 0)
        {
            return; 
        }
        Destroy(gameObject); 
    }
    private void HandleVisualization()
    {
        // Scale follows the fraction left, e.g. 150 of 300 gives half size.
        transform.localScale = Vector3.one * _amountOfFood / (float)_startAmountOfFood;
    }
    private void AdjustAnimalPosition(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        Vector3 mouthPos = animalAi.AnimalInfo.Mouth.position;
        mouthPos.y = animalAi.transform.position.y;
        float mouthBodyDistance = Vector3.Distance(mouthPos, animalAi.transform.position);
        mouthBodyDistance -= mouthBodyDistance * 0.2f;
        Vector3 foodPos = transform.position;
        foodPos.y = animalBehaviour.transform.position.y;
        Vector3 directionToAnimal = (animalAi.transform.position - foodPos).normalized;
        // The horse is held at 1.5 times its reduced body-to-mouth gap from the block, on its own
        // side. For example, a gap of 1.0 becomes 0.8 and then 1.2.
        animalBehaviour.ForceMoveToPoint(transform.position + (directionToAnimal * mouthBodyDistance * 1.5f), 1);
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (_amountOfFood <= 0)
        {
            return false;
        }
        if (IsHeld())
        {
            return false;
        }
        return true;
    }

    public override void ShowUsageTooltip()
    {
        base.ShowUsageTooltip(TranslationKeys.SaltBlockUsage);
    }
}
