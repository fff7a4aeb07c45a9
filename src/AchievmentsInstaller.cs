/*
 * Registers the Steam-related services with the Zenject container, using objects assigned to this
 * installer asset in the inspector. A SteamManager is created as a new component on its own game
 * object named "Steam Manager". The four serialized instances are bound as singletons under their
 * own type and every interface they implement. They are then queued so the container fills their
 * injected members. Every binding is non-lazy, so each one resolves when the container starts.
 */
using UnityEngine;
using Zenject;


[CreateAssetMenu(fileName = "SteamInstaller", menuName = "Installers/SteamInstaller")]
public class AchievmentsInstaller : ScriptableObjectInstaller<AchievmentsInstaller>
{
    public AchievmentManager AchievmentManager;
    public SteamStatsManager SteamStatsManager;
    public SteamCommunicator SteamCommunicator;
    public SteamAppIDHandler SteamAppIDHandler;

    public override void InstallBindings()
    {
        Container.Bind<SteamManager>().FromNewComponentOnNewGameObject().WithGameObjectName("Steam Manager").AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<SteamCommunicator>().FromInstance(SteamCommunicator).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<SteamAppIDHandler>().FromInstance(SteamAppIDHandler).AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<AchievmentManager>().FromInstance(AchievmentManager).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<SteamStatsManager>().FromInstance(SteamStatsManager).AsSingle().NonLazy();

        Container.QueueForInject(SteamCommunicator);
        Container.QueueForInject(SteamAppIDHandler);

        Container.QueueForInject(AchievmentManager);
        Container.QueueForInject(SteamStatsManager);
    }

}
