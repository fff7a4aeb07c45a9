/*
 * Declares GetProbeEvent, a signal whose payload carries the AnimalInfo of the animal concerned.
 */
using Zenject;

public class CollecterInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<GetProbeEvent>();   
    }
}

public class GetProbeEvent
{
    public AnimalInfo Animal;
}
