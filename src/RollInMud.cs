/*
 * Makes a horse walk to a random walkable point in its current location, roll in mud there for a
 * random time and lose hygiene each frame it rolls. It is refused without a location, inside a
 * horse box or with a saddle on. ActionIndex picks the step: 0 walks, 1 rolls, any other value
 * ends. Break and finish both stop the rolling.
 */
using UnityEngine;
using UnityEngine.AI;

public class RollInMud : MonoBehaviour, IUsableByAnimal
{
    /// <summary>
    /// Hygiene lost per second of rolling; at 4 and a frame of about 0.0167 s, each frame takes
    /// about 0.067.
    /// </summary>
    [SerializeField] private float _cleaninessModifier = 4f;
    /// <summary>
    /// Rolling time range in seconds, x the minimum and y the maximum.
    /// </summary>
    [SerializeField] private Vector2 _timerBounds = new Vector2(3f, 7f);
    
    private Vector3 _randomVectorToGoTo;

    private float _rollingInMudTimer;
    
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
        if (animalAi.AnimalInfo.LocationChecker.Location == null)
            return false;
        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation == LocationType.HorseBox)
            return false;
        if (animalAi.AnimalInfo.AnimalEquipment.HasEquipmentPart(InteractableTypes.Saddle))
            return false;
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        _randomVectorToGoTo = GeneratePosition(animalAi);
        animalAi.ActionIndex = 0;
        _rollingInMudTimer = Random.Range(_timerBounds.x, _timerBounds.y);
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        switch (animalAi.ActionIndex)
        {
            case 0:
                if (animalBehaviour.GoToPoint(4f, false, _randomVectorToGoTo,
                        true, 0f))
                {
                    animalAi.ActionIndex++;
                }

                return false;
            case 1:
                // The rolling step relies on the behaviour being a HorseBehaviourController, since
                // the result is used directly.
                HorseBehaviourController horseBehaviour = animalBehaviour as HorseBehaviourController;
                // Requested on every rolling frame, not only once.
                horseBehaviour.StartRollingInMud();
                _rollingInMudTimer -= Time.deltaTime;
                animalAi.AnimalInfo.InternalState.ModifyStatus(-Time.deltaTime * _cleaninessModifier,
                    0f, AnimalNeedType.Hygiene, false);
                // Checked after this frame's decrement and hygiene change, so the last frame still
                // lowers hygiene.
                if (_rollingInMudTimer <= 0f)
                {
                    horseBehaviour.StopRollingInMud();
                    animalAi.ActionIndex++;
                }

                return false;
            // Ends without resetting ActionIndex; OnStartAction resets it for the next run.
            default:
                return true;
        }
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        (animalBehaviour as HorseBehaviourController).StopRollingInMud();
        animalAi.ActionIndex = 0;
        return true;
    }

    public void FinishWithAction()
    {
        var horseBehaviour = Animal.Behaviour as HorseBehaviourController;
        horseBehaviour.StopRollingInMud();
    }

    private Vector3 GeneratePosition(AnimalAI animalAi)
    {
        Vector3 point = animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.transform.position.y);

        // The search covers 5 units around the point on the Walkable area mask; only success
        // matters, and on success the random point itself is used, not the hit position.
        if (!NavMesh.SamplePosition(point, out NavMeshHit hit,
                5f, 1 << NavMesh.GetAreaFromName("Walkable")))
        {
            // With no walkable spot nearby the animal targets where it already stands, so the walk
            // step ends straight away.
            point = animalAi.transform.position;
        }

        return point;
    }
}
