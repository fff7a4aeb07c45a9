/*
 * Lets a dog or puppy in the park pee on a nearby object. CanDoAction needs the park scene, a
 * bound park behaviour and the nearest such object closer than the maximum distance. OnStartAction
 * picks a random standing point around the object and a movement flag, and resets the step.
 * DoActions walks there, waits one frame, lifts the leg on the side chosen from which side the
 * object is on, changes the bladder status, waits while the pee animation plays, and finishes.
 * NotInterruptible defaults to true.
 */
using UnityEngine;
using Zenject;

public class PeeOnObject : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Radius of the random standing point around the object.
    /// </summary>
    [SerializeField] private float _distanceToObjectWhilePeeing = 2f;
    /// <summary>
    /// Objects at this distance or farther are refused; with 6, an object 6 units away already
    /// fails.
    /// </summary>
    [SerializeField] private float _maxDistanceToObject = 6f;
    
    private Vector3 _randomDirection = Vector3.zero;
    private Vector3 _objectToPeeOnPosition = Vector3.zero;

    [Inject] private readonly CustomSceneManager _sceneManager;
    [InjectOptional] private readonly ParkBehavior _parkBehavior;
    
    private bool _runTowards;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; } = true;
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi)
    {
        if (_sceneManager.CurrentScene != SceneName.Park)
            return false;
        
        if (_parkBehavior == null)
            return false;
        
        _objectToPeeOnPosition = _parkBehavior.GetNearestObjectToPeeOnPosition(animalAi.transform.position);
        if (Vector3.Distance(_objectToPeeOnPosition, animalAi.transform.position) >= _maxDistanceToObject)
            return false;
        // Only dogs and puppies pass; this check runs after the lookup, so the nearest object is
        // queried even for animals refused here.
        if (animalAi.AnimalInfo.Type != AnimalType.Dog && animalAi.AnimalInfo.Type != AnimalType.Puppy)
            return false;
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        // Looked up again because the animal may have moved since CanDoAction.
        _objectToPeeOnPosition = _parkBehavior.GetNearestObjectToPeeOnPosition(animalAi.transform.position);
        GetRandomDirection();
        // An even random draw sets the flag passed to GoToPoint as its second argument.
        _runTowards = Random.value >= 0.5f;
        animalAi.ActionIndex = 0;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, _runTowards, _objectToPeeOnPosition + _randomDirection, 
                        true, 0f))
                {
                    animalAi.ActionIndex++;
                }
                break;
            case 1:
                // Step 1 only advances, so the leg is lifted one frame after arrival.
                animalAi.ActionIndex++;
                break;
            case 2:
                // Dot of the animal's right vector with the direction from object to animal:
                // positive when the object lies on the animal's left, negative when on its right.
                var dot = Vector3.Dot(animalAi.transform.right, (animalAi.transform.position - _objectToPeeOnPosition).normalized);
                var dogAnim = (DogAnimationController)animalBehaviour.Animation;
                
                // Sign 1 (object on the left) passes false; zero or negative passes true, e.g. an
                // object straight to the right gives dot -1 and true.
                dogAnim.PeeLegUp(System.MathF.Sign(dot) != 1);
                animalAi.AnimalInfo.InternalState.ModifyStatus(100f,
                    2f, AnimalNeedType.Bladder, true);

                animalAi.ActionIndex++;
            break;
            
            case 3:
                // Stays here every frame until the animation stops reporting peeing.
                if (animalBehaviour.Animation.IsPeeing())
                    return false;
                animalAi.ActionIndex++;
                break;
            case 4:
                animalAi.ActionIndex = 0;
                return true;
        }

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public void FinishWithAction()
    {
    }

    private void GetRandomDirection()
    {
        float x = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);

        // Normalising puts the point exactly this far from the object; if both draws were zero the
        // offset is zero and the target is the object's own position.
        _randomDirection = new Vector3(x, 0f, z).normalized * _distanceToObjectWhilePeeing;
    }
}
