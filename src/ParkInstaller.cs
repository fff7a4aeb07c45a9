/*
 * Binds the scene's active ParkBehavior, found during installing, as a single instance resolved at
 * startup.
 */
using UnityEngine;
using Zenject;

public class ParkInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<ParkBehavior>().FromInstance(FindObjectOfType(typeof(ParkBehavior)) as ParkBehavior).AsSingle().NonLazy(); ;
    }
}
