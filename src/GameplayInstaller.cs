/*
 * Sets up the gameplay scene. A few services are created as components on new named GameObjects,
 * the rest are taken from objects already in the scene, and the gameplay signal types are declared
 * on the container. Every binding is single and non-lazy, so one shared instance per type is
 * resolved when the container starts rather than on first use. Scene lookups run while bindings
 * are being installed, so those objects must already be loaded and active at that point.
 */
using UnityEngine;
using Zenject;

public class GameplayInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        // FromNewComponentOnNewGameObject creates an empty GameObject with the given name and adds
        // the component to it, so these services need no object placed in the scene. The name only
        // labels the object in the hierarchy.
        Container.Bind<AnimationWithAnimalController>().FromNewComponentOnNewGameObject().WithGameObjectName("Animator Controller").AsSingle().NonLazy();
        Container.Bind<AnimalHealthExamination>().FromNewComponentOnNewGameObject().WithGameObjectName("Animator Healt Examination").AsSingle().NonLazy();
        Container.Bind<DoneActionsDatabase>().FromNewComponentOnNewGameObject().WithGameObjectName("Done Actions Data Base").AsSingle().NonLazy();

        Container.Bind<ComputerSetting>().FromNewComponentOnNewGameObject().WithGameObjectName("Shop Filter").AsSingle().NonLazy();
        Container.Bind<CourierManager>().FromNewComponentOnNewGameObject().WithGameObjectName("Courier manager").AsSingle().NonLazy();
        Container.Bind<ExpandTicketsDatabase>().FromNewComponentOnNewGameObject().WithGameObjectName("Expand Tickets Database").AsSingle().NonLazy();

        // FindObjectOfType runs immediately, while installing, even though resolution happens
        // later. It returns one loaded, active object of the type, or null if there is none. So
        // each of these managers must exist, active, in the scene at that moment. If several
        // copies exist, which one is returned is not defined. Unlike these lookups, the order of
        // the Bind calls themselves does not matter, since nothing is resolved until every
        // installer has run.
        Container.Bind<HUDController>().FromInstance(FindObjectOfType(typeof(HUDController)) as HUDController).AsSingle().NonLazy();
        Container.Bind<PopupSystem>().FromInstance(FindObjectOfType(typeof(PopupSystem)) as PopupSystem).AsSingle().NonLazy();
        Container.Bind<HealingManager>().FromInstance(FindObjectOfType(typeof(HealingManager)) as HealingManager).AsSingle().NonLazy();
        Container.Bind<PlayerHandle>().FromInstance(FindObjectOfType(typeof(PlayerHandle)) as PlayerHandle).AsSingle().NonLazy();
        Container.Bind<PlayerInfo>().FromInstance(FindObjectOfType(typeof(PlayerInfo)) as PlayerInfo).AsSingle().NonLazy();
        Container.Bind<GameTimeController>().FromInstance(FindObjectOfType(typeof(GameTimeController)) as GameTimeController).AsSingle().NonLazy();
        Container.Bind<BuildMode>().FromInstance(FindObjectOfType(typeof(BuildMode)) as BuildMode).AsSingle().NonLazy();
        Container.Bind<Backyard>().FromInstance(FindObjectOfType(typeof(Backyard)) as Backyard).AsSingle().NonLazy();
        Container.Bind<KeyIconHandler>().FromInstance(FindObjectOfType(typeof(KeyIconHandler)) as KeyIconHandler).AsSingle().NonLazy();
        Container.Bind<Equipment>().FromInstance(FindObjectOfType(typeof(Equipment)) as Equipment).AsSingle().NonLazy();
        Container.Bind<WarehouseManager>().FromInstance(FindObjectOfType(typeof(WarehouseManager)) as WarehouseManager).AsSingle().NonLazy();
        Container.Bind<ExpandSystemController>().FromInstance(FindObjectOfType(typeof(ExpandSystemController)) as ExpandSystemController).AsSingle().NonLazy();
        Container.Bind<HologramSystem>().FromInstance(FindObjectOfType(typeof(HologramSystem)) as HologramSystem).AsSingle().NonLazy();
        Container.Bind<PictureFrameOrderHolder>().FromInstance(FindObjectOfType(typeof(PictureFrameOrderHolder)) as PictureFrameOrderHolder).AsSingle().NonLazy();
        Container.Bind<DebugManager>().FromInstance(FindObjectOfType(typeof(DebugManager)) as DebugManager).AsSingle().NonLazy();
        Container.Bind<SendReportByEmail>().FromInstance(FindObjectOfType(typeof(SendReportByEmail)) as SendReportByEmail).AsSingle().NonLazy();

        Container.Bind<ShelterNameController>().FromInstance(FindObjectOfType(typeof(ShelterNameController)) as ShelterNameController).AsSingle().NonLazy();
        Container.Bind<SoundIndicatorsController>().FromInstance(FindObjectOfType(typeof(SoundIndicatorsController)) as SoundIndicatorsController).AsSingle().NonLazy();


        Container.Bind<HelpersManager>().FromInstance(FindObjectOfType(typeof(HelpersManager)) as HelpersManager).AsSingle().NonLazy();
        Container.Bind<HelperBonusesManager>().FromInstance(FindObjectOfType(typeof(HelperBonusesManager)) as HelperBonusesManager).AsSingle().NonLazy();
        Container.Bind<PlayerAdoptionsManager>().FromInstance(FindObjectOfType(typeof(PlayerAdoptionsManager)) as PlayerAdoptionsManager).AsSingle().NonLazy();


        Container.Bind<AnalyticsManager>().FromInstance(FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager).AsSingle().NonLazy();



        // Declaring a signal type registers it with the SignalBus, so objects that resolve the bus
        // from this container or a container below it can fire and subscribe to it. Declaration
        // attaches no handler; subscribers register on their own.
        Container.DeclareSignal<RotateCameraWhileUsableModeEvent>();
        Container.DeclareSignal<EnterUsableModeEvent>();
        Container.DeclareSignal<DemolishEvent>();
        Container.DeclareSignal<ExitUsableModeEvent>();
        Container.DeclareSignal<ChangedDirtState>();
        Container.DeclareSignal<DestroyAnimalEvent>();
        Container.DeclareSignal<DestroyHumanEvent>();
        Container.DeclareSignal<ToggleLockRandomAnimalsToTakeEvent>();
        Container.DeclareSignal<AddSpecifiedAnimalToTakeEvent>();
        Container.DeclareSignal<RemoveAllAnimalsToTakeEvent>();
        Container.DeclareSignal<LoadToEquipmentItemEvent>();
        Container.DeclareSignal<EquipToProperSlotEvent>();
        Container.DeclareSignal<DisposeHeldObjectFromEquipment>();
        Container.DeclareSignal<EQSlotEnterButtonEvent>();
        Container.DeclareSignal<EQSlotExitButtonEvent>();
        Container.DeclareSignal<EQSlotClickedButtonEvent>();
        Container.DeclareSignal<EQSlotStartDraggedButtonEvent>();
        Container.DeclareSignal<EQSlotEndDraggedButtonEvent>();
        Container.DeclareSignal<LockEqScrolling>();
        Container.DeclareSignal<HideAnimalStatusesUIEvent>();
        Container.DeclareSignal<ToggleAnimalStatusesUIEvent>();
        Container.DeclareSignal<HealAllDiseasesOffAllAnimalsEvent>();
        Container.DeclareSignal<RefreshHoldPositionEvent>();
        Container.DeclareSignal<OnChangeProjectionLocationEvent>();
        Container.DeclareSignal<UseHologramTooltipTargetEvent>();
        Container.DeclareSignal<CountShelterCleanlinessEvent>();
        Container.DeclareSignal<GetWholeCageCleanlinessEvent>();
        Container.DeclareSignal<PlayerChangedLocationEvent>();
        Container.DeclareSignal<SetPlayersFocusRange>();
        Container.DeclareSignal<ToggleFocusEvent>();
        Container.DeclareSignal<PutItemInWarehouseEvent>();
        Container.DeclareSignal<NewGameStartedEvent>();
        Container.DeclareSignal<MakeAllAnimalsHappyEvent>();
        Container.DeclareSignal<AddPhotoToFrameOrderHolderEvent>();
        Container.DeclareSignal<AdsUpdatedEvent>();
        Container.DeclareSignal<ErrorOccurredEvent>();

        Container.DeclareSignal<UpdateShelterNameEvent>();
        Container.DeclareSignal<ShelterNameUpdatedEvent>();


        Container.DeclareSignal<ShowSoundIndicatorEvent>();
        Container.DeclareSignal<HideSoundIndicatorEvent>();
        Container.DeclareSignal<ToggleShowHideAllSoundIndicatorsEvent>();

        Container.DeclareSignal<PlayerMoveToOtherShelterEvent>();

        Container.DeclareSignal<ToggleTabletEvent>();

        Container.DeclareSignal<SetCustomParentsForEqSlots>();
    }
}
