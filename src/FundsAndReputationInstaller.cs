/*
 * Binds two components that already exist in the scene and creates three manager objects at
 * startup. It then declares the signals for funds, reputation and leaderboard updates.
 */
using Zenject;

public class FundsAndReputationInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // FromComponentInHierarchy searches existing scene objects instead of creating a
        // component, so an OnStartGame and a Settings component must already be in the scene. Both
        // are also bound by their interfaces.
        Container.BindInterfacesAndSelfTo<OnStartGame>().FromComponentInHierarchy().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<Settings>().FromComponentInHierarchy().AsSingle().NonLazy();

        // Each manager below is created on its own named GameObject.
        Container.Bind<FundsManager>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Funds Manager")
            .AsSingle()
            .NonLazy();
        Container.Bind<ReputationManager>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Reputation Manager")
            .AsSingle()
            .NonLazy();
         
        Container.Bind<LeaderboardManager>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Leaderboard Manager")
            .AsSingle()
            .NonLazy();

        Container.DeclareSignal<PayRemittanceEvent>();
        Container.DeclareSignal<UpdateAccountStateEvent>();
        Container.DeclareSignal<CustomerHappinessEvent>();
        Container.DeclareSignal<RefreshShelterReputationEvent>();
        Container.DeclareSignal<RefreshLeaderBoardEvent>();
        Container.DeclareSignal<RefreshLeagueEvent>();
        Container.DeclareSignal<ToggleLockFundsProcessEvent>();
        Container.DeclareSignal<RefreshShelterCleanlinessStatisticsEvent>();
        Container.DeclareSignal<AddFundsEvent>();
        Container.DeclareSignal<ChangeReputationEvent>();
        Container.DeclareSignal<ForceToPassGrantsEvent>();

    }
}
