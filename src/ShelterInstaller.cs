/*
 * Declares the syringe and sampler count signal and the module build signal for SignalBus use.
 */
using UnityEngine;
using Zenject;

public class ShelterInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<ChangeSyringesSamplersCountEvent>();
        Container.DeclareSignal<ModuleBuildEvent>();
    }
}
