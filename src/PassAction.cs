/*
 * Fires a PassActionEvent carrying the PlayerAction set in the inspector each time Pass is called.
 */
using UnityEngine;
using Zenject;

public class PassAction : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    
    [SerializeField] private PlayerAction _action;

    public void Pass()
    {
        _signalBus.Fire(new PassActionEvent(){Action = _action});
    }
}
