/*
 * Broadcasts a BuildModeChangedEvent over the SignalBus, using either the state set in the
 * inspector or one passed by the caller.
 */
using UnityEngine;
using Zenject;

public class SetBuildModeState : MonoBehaviour
{
    [SerializeField] private BuildModeState _buildModeState;

    [Inject] private readonly SignalBus _signalBus;

    public void SetState()
    {
        SetState(_buildModeState);
    }

    public void SetState(BuildModeState state)
    {
        _signalBus.Fire(new BuildModeChangedEvent()
        {
            Mode = state, 
        });
    }
}
