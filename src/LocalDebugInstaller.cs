/*
 * Declares the debug info signal type; nothing else is bound.
 */
using Zenject;

public class LocalDebugInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<PassDebugInfoEvent>();
    }
}
