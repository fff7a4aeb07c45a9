/*
 * Sets up missions. The container constructs one MissionsList itself, and the scene's
 * MissionCanvas is looked up while installing, so it must be present and active then. The mission
 * and tutorial signal types are declared for the SignalBus. Both bindings are single and resolved
 * when the container starts.
 */
using UnityEngine.Playables;
using Zenject;

public class MissionInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<MissionsList>().AsSingle().NonLazy();
        Container.Bind<MissionCanvas>().FromInstance(FindObjectOfType(typeof(MissionCanvas)) as MissionCanvas).AsSingle().NonLazy();
        Container.DeclareSignal<ToggleTutorialArrowEvent>();
        Container.DeclareSignal<HideAllTutorialArrowsEvent>();
        Container.DeclareSignal<ToggleTutorialArrowTransparencyEvent>();
        Container.DeclareSignal<PassMissionsTasksTextEvent>();
        Container.DeclareSignal<PassMissionsBigTextEvent>();
        Container.DeclareSignal<MissionNotificationEvent>();
        Container.DeclareSignal<ForcePassTaskEvent>();
        Container.DeclareSignal<SkipMissionEvent>();
        Container.DeclareSignal<SetMissionListEvent>();
        Container.DeclareSignal<PlayDogMissionEvent>();
        Container.DeclareSignal<PlayCatMissionEvent>();
        Container.DeclareSignal<ToggleMissionsEvent>();
        Container.DeclareSignal<ToggleVisibilityOfTasksEvent>();
        Container.DeclareSignal<RefreshMissionTasksEvent>();
    }
}
