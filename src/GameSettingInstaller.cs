/*
 * Registers objects assigned on this asset in the inspector as single shared instances in the
 * container, so other code can receive them by injection. Most are registered under their own type
 * only, while those bound with BindInterfacesAndSelfTo are also reachable through their
 * interfaces. After binding, selected instances are queued for injection, because FromInstance
 * does not inject the object it is given. AnimalSetting is initialized in the middle of binding,
 * before any queued injection has run.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "Game Settings", menuName = "Installers/Game Settings")]
public class GameSettingInstaller : ScriptableObjectInstaller<GameSettingInstaller> 
{
    /// <summary>
    /// Each field holds an object assigned on the asset, and the binding below hands that same
    /// object to the container, so every consumer shares it.
    /// </summary>
    public AudioClipDataBase AudioClipDataBase;
    public AnimalSoundsDatabase AnimalSoundsDatabase;
    public AnimalSetting AnimalSetting;
    public GameSetting GameSetting;
    public ShadowsQualityDataBase ShadowsQualityDataBase;
    public GameDifficulty GameDifficulty;
    public GameplaySettings GameplaySettings;
    public AnimalsFiles AnimalsFiles;
    public ItemsFiles ItemsFiles;
    public FundsSetting FundsSetting;
    public ReputationSetting ReputationSetting;
    public DiseasesDatabase AnimalDiseases;
    public DecorationDatabase AnimalDecoration;
    public FoodDatabase AnimalFoodTypes;
    public TextureDatabase AnimalTexturesAndMasks;
    public ComputeShaders ComputeShaders;
    public LayerMasks LayerMasks;
    public PerksDataBase PerksDataBase;
    public AnimalsToTakeInDifficulty AnimalsToTakeInDifficulty;
    public PhotoEffects PhotoEffects;
    public LeaderboardBase LeaderboardBase;
    public AnimationsDatabase AnimationsDatabase;
    public override void InstallBindings()
    {
        // NonLazy makes the container resolve each binding when it starts rather than on first
        // request.
        Container.Bind<AnimationsDatabase>().FromInstance(AnimationsDatabase).AsSingle().NonLazy();
        Container.Bind<AudioClipDataBase>().FromInstance(AudioClipDataBase).AsSingle().NonLazy();
        Container.Bind<AnimalSoundsDatabase>().FromInstance(AnimalSoundsDatabase).AsSingle().NonLazy();
        Container.Bind<ShadowsQualityDataBase>().FromInstance(ShadowsQualityDataBase).AsSingle().NonLazy();
        Container.Bind<ItemsFiles>().FromInstance(ItemsFiles).AsSingle().NonLazy();
        Container.Bind<FundsSetting>().FromInstance(FundsSetting).AsSingle().NonLazy();
        Container.Bind<ReputationSetting>().FromInstance(ReputationSetting).AsSingle().NonLazy();
        Container.Bind<DiseasesDatabase>().FromInstance(AnimalDiseases).AsSingle().NonLazy();
        Container.Bind<FoodDatabase>().FromInstance(AnimalFoodTypes).AsSingle().NonLazy();
        Container.Bind<DecorationDatabase>().FromInstance(AnimalDecoration).AsSingle().NonLazy();
        Container.Bind<AnimalsToTakeInDifficulty>().FromInstance(AnimalsToTakeInDifficulty).AsSingle().NonLazy();
        Container.Bind<PhotoEffects>().FromInstance(PhotoEffects).AsSingle().NonLazy();

        Container.Bind<AnimalsFiles>().FromInstance(AnimalsFiles).AsSingle().NonLazy();
        Container.Bind<AnimalSetting>().FromInstance(AnimalSetting).AsSingle().NonLazy();
        // This runs while bindings are still being registered, before the container injects any
        // queued object, and AnimalSetting is never queued below, so this call cannot rely on
        // injected members.
        AnimalSetting.Initialize();

        // BindInterfacesAndSelfTo also registers each instance under every interface it
        // implements, so a consumer asking for an interface gets the same object.
        Container.BindInterfacesAndSelfTo<LeaderboardBase>().FromInstance(LeaderboardBase).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GameDifficulty>().FromInstance(GameDifficulty).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GameplaySettings>().FromInstance(GameplaySettings).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<ComputeShaders>().FromInstance(ComputeShaders).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<LayerMasks>().FromInstance(LayerMasks).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<PerksDataBase>().FromInstance(PerksDataBase).AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<TextureDatabase>().FromInstance(AnimalTexturesAndMasks).AsSingle().NonLazy();

        Container.BindInterfacesAndSelfTo<GameSetting>().FromInstance(GameSetting).AsSingle().NonLazy();

        // These objects have their [Inject] members filled when the container initializes; without
        // this, FromInstance leaves them uninjected and their dependencies stay unset.
        Container.QueueForInject(GameplaySettings);
        Container.QueueForInject(AnimalsFiles);
        Container.QueueForInject(AnimalTexturesAndMasks);
        Container.QueueForInject(GameSetting);

        Container.QueueForInject(AnimationsDatabase);
        Container.QueueForInject(AnimalDecoration);

        Container.QueueForInject(AnimationsDatabase);
        Container.QueueForInject(AnimalSoundsDatabase);

    }
}
