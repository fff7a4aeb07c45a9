/*
 * Builds the "Main" shelter scene on a shared gameplay base. Gameplay creates the context with the
 * gameplay installers, then adds the scene objects, the component types that installers look up
 * with FindObjectOfType, the UI, the expand areas, the take-in and OnStartGame with its level-1
 * cat and dog enclosures. It returns without calling Run, so each caller can add its own objects
 * first. Build adds the shelter-only parts and then runs. Several steps find earlier objects with
 * FindObjectOfType, so the order of the calls matters.
 */
using Game.Databases.Upgrades;
using UnityEngine;

namespace Player.Scenes
{
    /// <summary>
    /// "Main" (build index 2): the shelter. The gameplay installers and the objects they and the code look up
    /// (FindObjectOfType, FromComponentInHierarchy); the starting enclosures OnStartGame chooses between.
    /// The horse map and the park are built on the same base.
    /// </summary>
    public static class MainScene
    {
        public static void Build()
        {
            SceneKit scene = Gameplay();
            scene.Add<StartCorrectMission>("Start Correct Mission");
            scene.Add<ConsoleCommands>("Console Commands");
            Prefabs.Computer(scene);
            SceneManagers.Shelter(scene);
            // Runs after Prefabs.Computer and before StablePrefabs.HorseShelter adds a second
            // computer, so it finds the shelter's first one.
            ComputerApps.Add(Object.FindObjectOfType<ComputerManager>());
            CarePrefabs.AdoptionSummary(scene);
            DlcPrefabs.ShelterZones();
            WashAndAdoptPrefabs.Shelter(scene);
            PrologueAndAnalytics.Compose(scene);
            OtherItemPrefabs.Shelter();
            // The horse shelter's computer gets its own tickets inside HorseShelter, since this
            // lookup runs before that computer exists.
            ExpandPrefabs.Tickets(Object.FindObjectOfType<ComputerShopList>());
            HorsePrefabs.TakeIn(scene);
            PhotoPrefabs.Shelter(scene);
            PhotographerPrefabs.BuildMenu();
            TakeInPrefabs.Crocodile(scene);
            // Writes into OnStartGame, which it finds by type, so it relies on the OnStartGame
            // that Gameplay added.
            StablePrefabs.HorseShelter(scene);
            scene.Run();
        }

        /// <summary>The installers and objects every gameplay scene (the shelter, the horse map, the park) has.</summary>
        public static SceneKit Gameplay()
        {
            SceneKit scene = new SceneKit();
            // Each installer is added to the context's list; they install and inject when the
            // context runs.
            scene.Install<GameplayInstaller>()
                .Install<GameplayEventsInstaller>()
                .Install<DataBaseInstaller>()
                .Install<FundsAndReputationInstaller>()
                .Install<InputInstaller>()
                .Install<PlayerInstaller>()
                .Install<MissionInstaller>()
                .Install<TakeInInstaller>()
                .Install<AdoptionInstaller>()
                .Install<AiInstaller>()
                .Install<ShelterInstaller>()
                .Install<ToolTipsInstaller>()
                .Install<GameplaySettingsInstaller>()
                .Install<CursorManagerInstaller>()
                .Install<FadeOutInstaller>()
                .Install<PhotographDLCInstaller>();
            // Added straight on the context rather than through Install, so the instance is kept
            // and its console prefab can be set.
            VisualDebuggerInstaller debugger = scene.Context.AddInstaller<VisualDebuggerInstaller>();
            Prefabs.SetField(debugger, "_consolePrefab", GameUI.VisualConsole());

            scene.AddBasics();
            // The returned controller's PlayerInput is handed on to the key icon handler.
            InputController input = Prefabs.InputController(scene);
            Prefabs.KeyIconHandler(scene, input.GetComponent<UnityEngine.InputSystem.PlayerInput>());
            Prefabs.Settings(scene);
            scene.Add<SceneFade>("Fade");
            Prefabs.Player(scene);
            Prefabs.DebugManager(scene);
            Prefabs.GameTimeController(scene);
            Prefabs.PopupSystem(scene);
            Prefabs.HologramSystem(scene);
            Prefabs.WarehouseManager(scene);
            Prefabs.PackageMenu(scene);
            // What GameplayInstaller, TakeInInstaller and MissionInstaller find with FindObjectOfType.
            scene.Add(typeof(HUDController), typeof(HealingManager), typeof(BuildMode),
                typeof(SoundIndicatorsController), typeof(Equipment), typeof(Backyard), typeof(ExpandSystemController),
                typeof(PictureFrameOrderHolder), typeof(SendReportByEmail), typeof(ShelterNameController), typeof(HelpersManager),
                typeof(HelperBonusesManager), typeof(PlayerAdoptionsManager), typeof(AnalyticsManager), typeof(AdoptionManager),
                typeof(MissionCanvas), typeof(GameplaySettingController));
            GameUI.Build(scene);
            EquipmentHud.Compose();
            Prefabs.BuildMenu(scene);
            SceneManagers.Gameplay(scene);

            // Finds the ExpandSystemController added in the batch above, so it must come after it.
            // It gets two areas: Main to Horses at (-10, 0, -25), and the horse area.
            Prefabs.SetField(Object.FindObjectOfType<ExpandSystemController>(), "_expandAreas",
                new System.Collections.Generic.List<NewExpandArea> { Prefabs.ExpandArea(scene, ShelterName.Main, ShelterName.Horses, new Vector3(-10f, 0f, -25f)), ExpandPrefabs.HorseArea(scene) });
            // The AdoptionManager also comes from that batch.
            Prefabs.TakeIn(scene, Object.FindObjectOfType<AdoptionManager>());

            OnStartGame start = scene.Add<OnStartGame>("On Start Game");
            Prefabs.SetField(start, "_catEnclosure", Prefabs.Building(ItemID.Building_CatCagesLevel1, scene));
            Prefabs.SetField(start, "_dogEnclosure", Prefabs.Building(ItemID.Building_DogCagesLevel1, scene));
            // Returned without Run; Build, HorseMapScene and ParkScene call it after adding their
            // own objects.
            return scene;
        }
    }
}
