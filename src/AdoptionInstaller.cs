/*
 * Declares the adoption-related signal types on the container, so they can be fired and subscribed
 * to through the SignalBus in this context.
 */
using UnityEngine;
using Zenject;

public class AdoptionInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<PassDogToHumanEvent>();
        Container.DeclareSignal<PassAnimalToHumanWithoutLeashEvent>();
        Container.DeclareSignal<PassCatToHumanEvent>();
        
        Container.DeclareSignal<PassHumanWaitingToArriveEvent>();
        Container.DeclareSignal<AnimalInVehicleEvent>();
        
    }
}
