/*
 * Declares one signal type, BuildModeCategoryChangedEvent, for this container's SignalBus.
 */
using Zenject;

public class BuildModeMenuInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<BuildModeCategoryChangedEvent>();
    }
}
