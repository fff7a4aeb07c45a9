/*
 * Walks the animal back and forth along a straight segment from where the action started.
 * OnStartAction remembers this object's start position. Whenever the base run action asks for a
 * new target, RandomPosition returns whichever end of the segment is farther away; the segment
 * runs _dist along this object's current forward.
 */
using UnityEngine;

public class WalkStraightLoop : AnimalRunRandomly
{
    [SerializeField] private float _dist;
    [SerializeField] private float _speed;

    private Vector3 _startPos;
    
    public override void OnStartAction(AnimalAI animalAi)
    {
        base.OnStartAction(animalAi);
        _startPos = transform.position;
    }

    public override bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return base.DoActions(animalBehaviour, animalAi);
    }

    protected override Vector3 RandomPosition(AnimalInfo animal)
    {
        // Picks the farther end. For example, with _dist 4 and this object 1 unit ahead of the
        // start, the start is 1 away and the far end about 3, so the far end is returned. The far
        // end follows the current forward direction, so it moves when the object turns.
        if (Vector3.Distance(transform.position, _startPos) > Vector3.Distance(transform.position, _startPos + transform.forward * _dist))
        {
            return _startPos;
        }
        
        return _startPos + transform.forward * _dist;
    }
}
