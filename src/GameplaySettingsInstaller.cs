/*
 * Declares the signal types that switch individual gameplay rules on and off, each with its own
 * event type. No handlers are attached here, so any subscriber registers with the SignalBus
 * itself.
 */
using Zenject;


public class GameplaySettingsInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<ToggleInfinityFoodAndWaterEvent>();
        Container.DeclareSignal<ToggleThrowingOutEvent>();
        Container.DeclareSignal<ToggleBlockEnterBuildModeEvent>();
        Container.DeclareSignal<ToggleBlockExpandTerrainEvent>();
        Container.DeclareSignal<ToggleAnimalAlwaysHungryThirstyEvent>();
        Container.DeclareSignal<ToggleAnimalAlwaysCleanEvent>();
        Container.DeclareSignal<ToggleBlockDemolishingEvent>();
        Container.DeclareSignal<ToggleBlockAnimalDiseaseEvent>();
        Container.DeclareSignal<ToggleBlockSaveGameEvent>();
        Container.DeclareSignal<ToggleBlockCancelAdEvent>();
    }
}
