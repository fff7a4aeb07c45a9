/*
 * Declares the AI and animal-interaction signal types on the container, so other classes in this
 * context can fire and subscribe to them through the SignalBus.
 */
using UnityEngine;
using Zenject;

public class AiInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<ToggleFreeWillEvent>();
        Container.DeclareSignal<StopAnimalInteractionEvent>();
        Container.DeclareSignal<ForceStopAnimalInteractionEvent>();
        Container.DeclareSignal<ToggleAnimalAgentEvent>();
        Container.DeclareSignal<AddAnimalActionEvent>();
        
        Container.DeclareSignal<LockUsingBowlsEvent>();
    }
}
