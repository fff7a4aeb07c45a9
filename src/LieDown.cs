/*
 * Lays an animal down for a random time, switching the sleep animation on at start and off when
 * the timer expires or the action is broken. Saddled animals are refused.
 */
using UnityEngine;

public class LieDown : MonoBehaviour, IUsableByAnimal
{
    [SerializeField] private Vector2 _minMaxBoredTime;
    private float _timer;
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.AnimalEquipment.HasEquipmentPart(InteractableTypes.Saddle))
        {
            return false;
        }
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        // With (5, 12) as bounds the animal stays down for 5 to 12 seconds of accumulated frame
        // time.
        _timer = Random.Range(_minMaxBoredTime.x, _minMaxBoredTime.y);
        animalAi.Behaviour.Animation.Sleep(true);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            animalAi.Behaviour.Animation.Sleep(false);
            return true;
        }
        
        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        animalAi.Behaviour.Animation.Sleep(false);
        // Breaking reports success only once the animation no longer says the animal is lying, so
        // it returns false while the lying pose is still active.
        return !animalAi.Behaviour.Animation.IsLying();
    }

    public void FinishWithAction()
    {
        // Clears the reference stored in OnStartAction.
        Animal = null;
    }
}
