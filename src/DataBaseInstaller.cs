/*
 * Creates the game's data stores at container startup. Most get a new, named GameObject with the
 * component added to it, while a few are plain objects built directly by the container. All are
 * single and NonLazy, so each exists once per container even when nothing requests it. The cage
 * register and unregister signals are declared here as well.
 */
using Zenject;

public class DataBaseInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // FromNewComponentOnNewGameObject spawns an empty GameObject, gives it this name and adds
        // the component; the name only labels the object in the scene hierarchy.
        Container.Bind<ShelterDatabase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Shelters DataBase")
            .AsSingle()
            .NonLazy();

        // With no From clause, the container constructs this instance through its constructor,
        // with no GameObject attached.
        Container.Bind<SpawnDestroyAnimal>()
            .AsSingle()
            .NonLazy();

        Container.Bind<AnimalPerksDataBase>()
            .AsSingle()
            .NonLazy();

        

        Container.Bind<AnimalsToTake>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Animal To Adopt Generator")
            .AsSingle()
            .NonLazy();

        Container.Bind<NotificationsHistory>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Notification History")
            .AsSingle()
            .NonLazy();

        Container.Bind<MyAnimalsDataBase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Adopted Animals Database")
            .AsSingle()
            .NonLazy();

        Container.Bind<EmailsDatabase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Emails Database")
            .AsSingle()
            .NonLazy();
         
        Container.Bind<ItemsOnSceneDataBase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Items On Scene Database")
            .AsSingle()
            .NonLazy();
        
        Container.Bind<CartStuffDatabase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Bought Items")
            .AsSingle()
            .NonLazy();

        Container.Bind<PhotosDatabase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Photos Database")
            .AsSingle()
            .NonLazy();

        Container.Bind<HumansDatabase>()
            .FromNewComponentOnNewGameObject()
            .WithGameObjectName("Classifieds With Animals For Adoption")
            .AsSingle()
            .NonLazy();

        // Also binds every interface BuildingDatabase implements, so a lookup by any of those
        // interfaces returns this same instance.
        Container.BindInterfacesAndSelfTo<BuildingDatabase>()
            .AsSingle()
            .NonLazy();

        Container.DeclareSignal<RegisterCageEvent>();
        Container.DeclareSignal<UnregisterCageEvent>();
    }
}
