/*
 * Builds the dependency scope for one animal object. It exposes components on the animal and on
 * its children as single bindings, adds one hygiene controller object and one spawned status-icon
 * object, and declares the signals the animal's parts send to each other. The component bindings
 * read what is already on the GameObject, so those components must be attached before install
 * runs. Every binding is NonLazy, so it resolves when the container starts rather than on first
 * use.
 */
using UnityEngine;
using Zenject;

public class AnimalInstallerLocal : MonoInstaller
{
    /// <summary>
    /// Injected from the parent container before InstallBindings runs; its IconStatusesController
    /// prefab is the one copied for the icon-status binding below.
    /// </summary>
    [Inject] private AnimalsFiles _animalsFiles;

    /// <summary>
    /// Created with new once per installer instance, so every animal gets its own controller rather
    /// than one shared by all animals.
    /// </summary>
    private HygieneController _hygieneController = new HygieneController();

    public override void InstallBindings()
    {
        Container.Bind<AnimalInfo>().FromInstance(GetComponent<AnimalInfo>()).AsSingle().NonLazy();
        Container.Bind<HygieneController>().FromInstance(_hygieneController).AsSingle().NonLazy();
        // Queues the object for injection, so its [Inject] members are filled while the container
        // initializes even though the container did not create it.
        Container.QueueForInject(_hygieneController);
        // Instantiates a fresh copy of the prefab and binds the AnimalIconStatusesController found
        // on it; AsSingle keeps this to one copy per container.
        Container.Bind<AnimalIconStatusesController>().FromComponentInNewPrefab(_animalsFiles.IconStatusesController).AsSingle().NonLazy();
        
        // BindInterfacesAndSelfTo also registers every interface the component implements, so
        // Zenject lifecycle interfaces such as IInitializable or ITickable, if present, are driven
        // by this container. GetComponentInChildren checks this object first, then its active
        // descendants.
        Container.BindInterfacesAndSelfTo<AnimalLODController>().FromInstance(GetComponentInChildren<AnimalLODController>()).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<AnimalColliderController>().FromInstance(GetComponentInChildren<AnimalColliderController>()).AsSingle().NonLazy();
        Container.Bind<AnimalBehaviourController>().FromInstance(GetComponentInChildren<AnimalBehaviourController>()).AsSingle().NonLazy();
        Container.Bind<BubbleManager>().FromInstance(GetComponentInChildren<BubbleManager>()).AsSingle().NonLazy();
        Container.Bind<AnimalBounds>().FromInstance(GetComponentInChildren<AnimalBounds>()).AsSingle().NonLazy();
        // From here on, components are taken only from this GameObject itself, never from its
        // children.
        Container.Bind<AnimalParameters>().FromInstance(GetComponent<AnimalParameters>()).AsSingle().NonLazy();
        Container.Bind<AnimalDiseasesController>().FromInstance(GetComponent<AnimalDiseasesController>()).AsSingle().NonLazy();
        Container.Bind<AnimalAnimationController>().FromInstance(GetComponent<AnimalAnimationController>()).AsSingle().NonLazy();
        Container.Bind<WoundsSystem>().FromInstance(GetComponent<WoundsSystem>()).AsSingle().NonLazy();
        Container.Bind<BreakSystem>().FromInstance(GetComponent<BreakSystem>()).AsSingle().NonLazy();
        // Bound by interface: Unity's GetComponent accepts an interface type, so whichever
        // component on this object implements IWashAnimal is returned. Consumers must request
        // IWashAnimal, not a concrete class.
        Container.Bind<IWashAnimal>().FromInstance(GetComponent<IWashAnimal>()).AsSingle().NonLazy();
        Container.Bind<HealingAnimalTooltips>().FromInstance(GetComponent<HealingAnimalTooltips>()).AsSingle().NonLazy();
        Container.Bind<AnimalCravings>().FromInstance(GetComponent<AnimalCravings>()).AsSingle().NonLazy();
        Container.Bind<AnimalDataBasePointsOnSkin>().FromInstance(GetComponent<AnimalDataBasePointsOnSkin>()).AsSingle().NonLazy();
        Container.Bind<AnimalInternalState>().FromInstance(GetComponent<AnimalInternalState>()).AsSingle().NonLazy();
        Container.Bind<AnimalInteraction>().FromInstance(GetComponent<AnimalInteraction>()).AsSingle().NonLazy();
        Container.Bind<AnimalShaderController>().FromInstance(GetComponent<AnimalShaderController>()).AsSingle().NonLazy();
        Container.Bind<AnimalCageInfo>().FromInstance(GetComponent<AnimalCageInfo>()).AsSingle().NonLazy();
        Container.Bind<BonesListAnimal>().FromInstance(GetComponent<BonesListAnimal>()).AsSingle().NonLazy();
        Container.Bind<AnimalLocationChecker>().FromInstance(GetComponent<AnimalLocationChecker>()).AsSingle().NonLazy();
        Container.Bind<AnimalAI>().FromInstance(GetComponent<AnimalAI>()).AsSingle().NonLazy();
        Container.Bind<AnimalVisualEffects>().FromInstance(GetComponent<AnimalVisualEffects>()).AsSingle().NonLazy();
        Container.Bind<AnimalConditionController>().FromInstance(GetComponent<AnimalConditionController>()).AsSingle().NonLazy();
        Container.Bind<HorseAppearance>().FromInstance(GetComponent<HorseAppearance>()).AsSingle().NonLazy();
        Container.Bind<AnimalEquipment>().FromInstance(GetComponent<AnimalEquipment>()).AsSingle().NonLazy();



        // Declaring these signals in this container lets a SignalBus resolved here handle them
        // locally, so a signal fired on one animal's bus reaches the subscribers on that same bus.
        Container.DeclareSignal<StickItemEvent>();
        Container.DeclareSignal<CreateWoundEvent>();
        Container.DeclareSignal<CleanAnimalEvent>();
        Container.DeclareSignal<ResetCravingEvent>();
        Container.DeclareSignal<CleanedToPercentEvent>();
        Container.DeclareSignal<PassStatusEvent>();
        Container.DeclareSignal<CombedOutToggleEvent>();
        Container.DeclareSignal<StartPattingEvent>();
        Container.DeclareSignal<EndPattingEvent>();
        Container.DeclareSignal<ShowUIEvent>();
        Container.DeclareSignal<HideUIEvent>();
        Container.DeclareSignal<AddBubbleEvent>();
        Container.DeclareSignal<PassBubblesCountEvent>();
        Container.DeclareSignal<AppliedMedTooEarlyEvent>();
        Container.DeclareSignal<DiseaseHealedEvent>();
        Container.DeclareSignal<GoodMedAppliedEvent>();
        Container.DeclareSignal<BrakeSomethingAroundEvent>();
        Container.DeclareSignal<ToggleWashAnimalsHeadEvent>();
        Container.DeclareSignal<ToggleJawOpenEvent>();
    }
}
