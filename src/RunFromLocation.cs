/*
 * Makes an animal flee, reusing AnimalRunRandomly for movement but choosing its own destinations.
 * It picks a point inside the animal's cage when the animal is in one, otherwise a door of its
 * current location, otherwise a point ahead of it. The chosen Door is watched through its OnOpen
 * and OnClose events until ReachedDestination or the next OnStartAction drops it.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.AI;

public class RunFromLocation : AnimalRunRandomly
{
    private Door _passageDoor;
    public override bool CanDoAction(AnimalAI animalAi)
    {
        // Only sets the impatience settings; fleeing is always allowed.
        ImpatienceNeedTypeModifier = AnimalNeedType.GeneralStatus;
        ImpatienceThreshold = ImpatienceThreshold.High;
        return true;
    }

    public override void OnStartAction(AnimalAI animalAi) 
    {
        SetDoor(null);
        base.OnStartAction(animalAi);
        animalAi.IsFleeing = true;
        // The door-connection area is added to the agent's walkable areas, so the path may use passages.
        animalAi.Behaviour.GetAgent().areaMask |= 1 << NavMesh.GetAreaFromName(Constants.NavMeshDoorConnectionLayer);
    }

    protected override Vector3 RandomPosition(AnimalInfo animal)
    {
        // Running is allowed below 70% general status, e.g. 0.65 runs and 0.8 does not.
        // GetRandomPosInAFrontOfAnimal may override both flags afterwards.
        _canRun = animal.InternalState.GeneralStatusPercent < 0.7f;
        _dontWaitForAntoherDestination = false;
        Vector3? randomPos = GetRandomPos(animal);
        if (randomPos == null)
        {
            // With no destination, the action is forced to stop.
            _forceStop = true;
            return Animal.transform.position;
        }
        return (Vector3)randomPos;
    }

    private Vector3? GetRandomPos(AnimalInfo animal)
    {
        if (animal.AnimalCageInfo == null || animal.AnimalCageInfo.MyCage == null || !animal.AnimalCageInfo.IsInsideCage || animal.AnimalCageInfo.MyCage.Info.LocationChecker.Location == null)
        {
            return GetRandomPosFrom(animal.LocationChecker.Location);
        }
        return animal.AnimalCageInfo.MyCage.Info.LocationChecker.GetRandomPosInsideLocation(animal.transform.position.y);
    }
    private Vector3? GetRandomPosFrom(Location currentLocation)
    {
        if (currentLocation == null)
        {
            return GetRandomPosInAFrontOfAnimal(Animal.AnimalInfo, 5f);
        }
        if (!currentLocation.DoorBuildingManager.AnyDoorOpened)
        {
            return GetDoorDestination(currentLocation.DoorBuildingManager.GetRandomDoorFor(Animal.Behaviour.GetAgent()));
        }
        return GetDoorDestination(currentLocation.DoorBuildingManager.GetRandomOpenedDoor(Animal.Behaviour.GetAgent()));
    }
    private Vector3 GetRandomPosInAFrontOfAnimal(AnimalInfo animal, float radius = 5f)
    {
        _canRun = false;
        _dontWaitForAntoherDestination = true;
        // Turns the forward vector by a whole-degree angle from -90 to 89 and scales it between
        // two thirds of the radius and the radius. With a radius of 5, the point lies about 3.33
        // to 5 units ahead.
        Vector3 randomChange = Quaternion.Euler(0, Random.Range(-90, 90), 0) * animal.transform.forward * Random.Range(radius * 2 / 3, radius);
        return animal.transform.position + randomChange;
    }

    private Vector3 GetRandomPosInCircle(AnimalInfo animal, float radius = 5f)
    {
        Vector3 randomChange = new Vector3(Random.Range(-1, 1), 0, Random.Range(-1, 1));
        randomChange = randomChange.normalized * Random.Range(0, radius);
        return animal.transform.position + randomChange;
    }
    private Vector3? GetDoorDestination(Door door)
    {
        if (door == null)
        {
            return null;
        }
        SetDoor(door);
        // A closed door is approached from the near side; an open one is crossed to its far side.
        if (!door.Opened)
        {
            return _passageDoor.GetCloserDoorPoint(Animal.transform.position, Animal.Behaviour.GetAgent());
        }
        return _passageDoor.GetFurtherDoorPoint(Animal.transform.position, Animal.Behaviour.GetAgent());
    }
    private void SetDoor(Door door)
    {
        // Old handlers are removed first, so only the current door can stop the action or reset
        // the cooldown.
        if (_passageDoor != null)
        {
            _passageDoor.OnOpen -= ResetCoolDown;
            _passageDoor.OnClose -= StopAction;
        }
        _passageDoor = door;
        if (door == null) { return; }
        _passageDoor.OnClose += StopAction;
        _passageDoor.OnOpen += ResetCoolDown;
    }
    private void StopAction()
    {
        _forceStop = true;
    }
    private void ResetCoolDown()
    {
        _coolDownTimer = 0;
    }
    private void RandomizePoint()
    {
        RandomizePoint(Animal);
    }
    protected override void ReachedDestination(AnimalAI AnimalAi)
    {
        // RandomPosition is recomputed here and may pick a new door. If the new point is within
        // SafeDistance of the current one, the animal sits, with a cooldown of 1 and the boring
        // timer set three below its limit.
        if (Vector3.Distance(RandomPosition(Animal.AnimalInfo), (Vector3)_randomPoint) < AnimalAi.Behaviour.SafeDistance)
        {
            Animal.Behaviour.Sit(true);
            _coolDownTimer = 1;
            _boringTimer = _boredAfter - 3;
        }
        else
        {
            SetDoor(null);
            base.ReachedDestination(AnimalAi);
        }
    }
}
