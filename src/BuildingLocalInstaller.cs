/*
 * Declares DoorStateEvent so this container's SignalBus handles door-state signals locally.
 */
using Zenject;

public class BuildingLocalInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<DoorStateEvent>();   
    }
}
