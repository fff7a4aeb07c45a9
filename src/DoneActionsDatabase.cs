/*
 * Keeps a count of each PlayerAction received through PassActionEvent while the component is
 * enabled, with one DoneAction per distinct action. Other code asks whether an action has happened
 * before or reads the whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class DoneActionsDatabase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;

    private List<DoneAction> _doneActions = new List<DoneAction>();

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(ReceiveAction);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(ReceiveAction);
    }

    /// <summary>
    /// Increments the matching entry's counter. The first time an action is seen, it adds a new
    /// entry starting at 1, so the list never holds two entries for one action.
    /// </summary>
    private void ReceiveAction(PassActionEvent myEvent)
    {
        for (int i = 0; i < _doneActions.Count; i++)
        {
            if (_doneActions[i].PlayerAction == myEvent.Action)
            {
                _doneActions[i].Counter++;
                return;
            }
        }
        
        CreateAction(myEvent.Action);
    }

    private void CreateAction(PlayerAction action)
    {
        DoneAction doneAction = new DoneAction
        {
            PlayerAction = action,
            Counter = 1
        };
        _doneActions.Add(doneAction);
    }

    public bool CheckIfActionHasBeenDoneBefore(PlayerAction action)
    {
        for (int i = 0; i < _doneActions.Count; i++)
        {
            if (_doneActions[i].PlayerAction == action)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made by the caller show up here.
    /// </summary>
    public List<DoneAction> GetDonActionsList()
    {
        return _doneActions;
    }
}
