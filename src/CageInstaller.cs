/*
 * Exposes the cage's own ItemInfo component as a single binding and declares the door-state and
 * cage-cleanliness signals for this container's SignalBus.
 */
using Zenject;

public class CageInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<ItemInfo>().FromInstance(GetComponent<ItemInfo>()).AsSingle().NonLazy();
        Container.DeclareSignal<DoorStateEvent>();
        Container.DeclareSignal<PassCageCleanlinessEvent>();
    }
}
