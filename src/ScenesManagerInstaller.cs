/*
 * Binds three scene managers, created in field initializers, as Zenject singletons;
 * CustomSceneManager is also bound to its interfaces. NonLazy creates the bindings eagerly, and
 * QueueForInject has the container fill their [Inject] fields, such as HorseRidingSceneManager's,
 * during container setup.
 */
using UnityEngine;
using Zenject;

public class ScenesManagerInstaller : MonoInstaller
{
    public CustomSceneManager CustomSceneManager = new CustomSceneManager();
    public HorseRidingSceneManager HorseRidingSceneManager = new HorseRidingSceneManager();
    public ParkManager ParkSceneManager = new ParkManager();

    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<CustomSceneManager>().FromInstance(CustomSceneManager).AsSingle().NonLazy();
        Container.Bind<HorseRidingSceneManager>().FromInstance(HorseRidingSceneManager).AsSingle().NonLazy();
        Container.Bind<ParkManager>().FromInstance(ParkSceneManager).AsSingle().NonLazy();
        Container.QueueForInject(CustomSceneManager);
        Container.QueueForInject(HorseRidingSceneManager);
        Container.QueueForInject(ParkSceneManager);
    }
}
