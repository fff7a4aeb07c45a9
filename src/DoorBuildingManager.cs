/*
 * Tracks each door's last reported open or closed state from DoorStateEvent signals and derives
 * whether the building as a whole is open, raising BuildingOpened or BuildingClosed after every
 * update. Doors are known only once they have sent a state event, so both door lookups return null
 * until then. The class is not a MonoBehaviour, so OnEnable and OnDisable subscribe and
 * unsubscribe only when something calls them.
 */
using Game.EventBusSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class DoorBuildingManager
{
    [Inject] private readonly SignalBus _signalBus;

    private Dictionary<Door, bool> _doors = new Dictionary<Door, bool>();

    public bool AnyDoorOpened { get; private set; }

    public SimpleEvent BuildingClosed;
    public SimpleEvent BuildingOpened;

    public void OnEnable()
    {
        _signalBus.Subscribe<DoorStateEvent>(DoorCloseOpen);
    }

    public void OnDisable()
    {
        _signalBus.Unsubscribe<DoorStateEvent>(DoorCloseOpen);
    }

    public Door GetRandomOpenedDoor(NavMeshAgent agent)
    {
        if(_doors.Count == 0)
        {
            return null;
        }

        // Keeps doors whose last state is open and that let this agent through, then drops the
        // flags.
        List<Door> openedDoors = _doors.ToList()
                            .FindAll(door => door.Value && door.Key.AllowToGoThroughDoor(agent))
                            .Select(door => door.Key).ToList();

        if (openedDoors.Count == 0)
        {
            return null;
        }

        // Random.Range with int bounds excludes the maximum, so with 3 doors the index is 0, 1 or
        // 2.
        return openedDoors[UnityEngine.Random.Range(0, openedDoors.Count)];
    }

    public Door GetRandomDoorFor(NavMeshAgent agent)
    {
        if (_doors.Count == 0)
        {
            return null;
        }

        // Unlike GetRandomOpenedDoor, this ignores whether the door is open.
        List<Door> doors = _doors.Keys.ToList().FindAll(door => door.AllowToGoThroughDoor(agent));

        if (doors.Count == 0)
        {
            return null;
        }

        return doors[UnityEngine.Random.Range(0, doors.Count)];
    }

    private void DoorCloseOpen(DoorStateEvent myEvent)
    {
        if (_doors.ContainsKey(myEvent.Object))
        {
            _doors[myEvent.Object] = myEvent.Opened;
        }
        else
        {
            // A door is registered on its first event.
            _doors.Add(myEvent.Object, myEvent.Opened);
        }

        // One of the two events fires on every door event, even when the overall state is
        // unchanged, so a second door opening raises BuildingOpened again.
        if (IsAnyDoorOpened())
        {
            AnyDoorOpened = true;
            BuildingOpened?.Invoke();
        }
        else
        {
            AnyDoorOpened = false;
            BuildingClosed?.Invoke();
        }
    }

    private bool IsAnyDoorOpened()
    {
        foreach (bool isOpened in _doors.Values)
        {
            if (isOpened)
            {
                return true;
            }
        }
        return false;
    }
}
