/*
 * Declares the save, load, loading-progress and related signals so they can be fired and
 * subscribed through SignalBus. It binds the game save manager and the photo save manager as
 * single instances. NonLazy creates them when the container is built rather than on first request.
 */
using UnityEngine;
using Zenject;

public class SaveLoadGameInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<PrepareEQToSaveEvent>();
        Container.DeclareSignal<SaveGameEvent>();
        Container.DeclareSignal<SecondLoadGameEvent>();
        Container.DeclareSignal<FirstLoadGameEvent>();
        Container.DeclareSignal<LoadingCompletedEvent>();
        Container.DeclareSignal<PrepareDLCBuildings>();
        Container.DeclareSignal<LoadGameplaySettings>();
        Container.DeclareSignal<ReputationLoadedEvent>();
        Container.DeclareSignal<OnAllAnimalsLoaded>();
        Container.DeclareSignal<AnimalsDatabaseLoaded>();
        Container.DeclareSignal<ToggleStaticLoadingScreenEvent>();
        Container.DeclareSignal<AnimalPetEvent>();
        Container.DeclareSignal<PlayLaserWithAnimalEvent>();
        Container.DeclareSignal<AskIfPhotoExistOnSceneEvent>();

        Container.Bind<SaveLoadGameManager>().AsSingle().NonLazy();
        Container.Bind<SaveLoadPhotosManager>().AsSingle().NonLazy();
    }
}
