/*
 * Binds the AdoptionManager found in the scene at install time as an eagerly resolved single
 * instance, and declares the take-in and vehicle signals.
 */
using UnityEngine;
using Zenject;

public class TakeInInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<AdoptionManager>().FromInstance( (AdoptionManager)FindObjectOfType(typeof(AdoptionManager))).AsSingle().NonLazy();
        
        Container.DeclareSignal<PassAnimalToTakeInEvent>();
        Container.DeclareSignal<VehicleCanGoEvent>();
    }
}
