/*
 * Declares the shared gameplay signal types in one container. Any object using this container's
 * SignalBus, or a child bus that does not declare the type itself, can then fire and subscribe to
 * them. Nothing else is bound here; these signals carry data between systems without direct
 * references.
 */
using Zenject;

public class GameplayEventsInstaller : MonoInstaller
{
    public override void InstallBindings() 
    {
        // A signal type can only be fired or subscribed through the SignalBus once it is declared
        // here or in a parent container. With default settings, subscribers run synchronously
        // inside Fire.
        Container.DeclareSignal<CreateNotificationEvent>();
        Container.DeclareSignal<BuildModeChangedEvent>();
        Container.DeclareSignal<PlaceableDragEvent>();
        Container.DeclareSignal<PreparePlaceableToUseEvent>();
        Container.DeclareSignal<DisableExpandModeEvent>();
        Container.DeclareSignal<RefreshExpandableEvent>();
        Container.DeclareSignal<EnableExpandModeEvent>();
        Container.DeclareSignal<BoughtAreaExpansionEvent>();
        Container.DeclareSignal<RefreshExpandInformationsEvent>();
        Container.DeclareSignal<OnComputerModeChangedEvent>();
        Container.DeclareSignal<AnimalInteractionEvent>();
        Container.DeclareSignal<ResetPlayerCameraEvent>();
        Container.DeclareSignal<ResetPlayerEvent>();
        Container.DeclareSignal<OpenItemMenuEvent>();
        // The signal's type is its key, so types without an Event suffix, such as this one,
        // ObjectHiddenInEQ and ShelterShutDown, behave exactly like the rest.
        Container.DeclareSignal<UnlockEncyclopediaArticle>();
        Container.DeclareSignal<SendHealthTestEvent>();
        Container.DeclareSignal<ToggleInteractionEvent>();
        Container.DeclareSignal<RestorePreviousInteractionLockStateEvent>();
        Container.DeclareSignal<ForceToPickUpObjectEvent>();
        Container.DeclareSignal<ForceToDropObjectEvent>();
        Container.DeclareSignal<ObjectHiddenInEQ>();
        Container.DeclareSignal<SendEmailEvent>();
        Container.DeclareSignal<AnswerEmailEvent>();
        // These three list-update signals are separate types, so a subscriber to one is not called
        // when another fires.
        Container.DeclareSignal<UpdateListsOfAnimalsToAdoptInDevicesEvent>();
        Container.DeclareSignal<UpdateListsOfAdoptedAnimalsEvent>();
        Container.DeclareSignal<UpdateListsOfEmailsEvent>();
        Container.DeclareSignal<AdoptionOfferDeletedEvent>();
        Container.DeclareSignal<StartAnimationEvent>();
        Container.DeclareSignal<BlockPlayerEvent>();
        Container.DeclareSignal<AnimalDroppedEvent>();
        Container.DeclareSignal<AnimalPickedUpEvent>();
        Container.DeclareSignal<BreakRandomBoneEvent>();
        Container.DeclareSignal<PauseEvent>();
        Container.DeclareSignal<ToggleAllowToPauseEvent>();
        Container.DeclareSignal<BlockExitPauseMenuEvent>();
        Container.DeclareSignal<OnExitSceneEvent>();
        Container.DeclareSignal<UpdateListOfPhotosEvent>();
        Container.DeclareSignal<PrintPhotoEvent>();
        Container.DeclareSignal<BlockCloseGateEvent>();
        Container.DeclareSignal<ToggleGateEvent>();
        Container.DeclareSignal<ShowHideItemsByIDInShopEvent>();
        Container.DeclareSignal<ToggleModulesEvent>();
        Container.DeclareSignal<ToggleLockEmailAnswersEvent>();
        Container.DeclareSignal<ToggleHumansEvent>();
        Container.DeclareSignal<NewHumanEvent>();
        Container.DeclareSignal<HumanRemovedEvent>();
        Container.DeclareSignal<RefreshVisitationButtonEvent>();
        Container.DeclareSignal<VisitationPerformedEvent>();
        Container.DeclareSignal<ForceHumanAnswerEvent>();
        Container.DeclareSignal<ToggleLockEmailDeleteEvent>();
        Container.DeclareSignal<ToggleLockPuttingToAdoptEvent>();
        Container.DeclareSignal<UpdateCartEvent>();
        Container.DeclareSignal<PassAnimalToStatusesControllerEvent>();
        Container.DeclareSignal<NotLookingAtAnimalEvent>();
        Container.DeclareSignal<ShowAnimalStatusesEvent>();
        // Start and end are distinct types; a listener that tracks whether projecting is active
        // must subscribe to both.
        Container.DeclareSignal<StartProjectingEvent>();
        Container.DeclareSignal<EndProjectingEvent>();
        Container.DeclareSignal<AnimalTakenAwayEvent>();
        Container.DeclareSignal<ShelterShutDown>();
        Container.DeclareSignal<ShowAnimalVisualEffectEvent>();
        Container.DeclareSignal<RefreshSettingsEvent>();
        Container.DeclareSignal<ChangeShadowQualitySettingsEvent>();
        Container.DeclareSignal<LoadDefaultSettingsEvent>();
        Container.DeclareSignal<LoadSceneAsyncEvent>();
        Container.DeclareSignal<PrologueFinishedEvent>();
        Container.DeclareSignal<ToggleFurnishedBuildingsEvent>();
        Container.DeclareSignal<HighlightLostFocusEvent>();
        Container.DeclareSignal<PlaceableHighlightedEvent>();
        Container.DeclareSignal<ToggleDemolishingEvent>();
        Container.DeclareSignal<ToggleLockFurnishedBuildingsEvent>();
        Container.DeclareSignal<BuyExpandTicketEvent>();
        Container.DeclareSignal<AdoptionSummaryEvent>();
        Container.DeclareSignal<ToggleHighlightBuyButtonEvent>();
        Container.DeclareSignal<VetBuildEvent>();
        Container.DeclareSignal<CancelDragEvent>();
        Container.DeclareSignal<OpenBugReportEvent>();
        Container.DeclareSignal<AnimalReadyToGetMedicineOrSnackEvent>();
        Container.DeclareSignal<BreakAnimationWithAnimalEvent>();
        // Bound and unbound are separate signals, so leash state can only be followed by listening
        // to both.
        Container.DeclareSignal<AnimalBoundToLeashEvent>();
        Container.DeclareSignal<AnimalUnboundFromLeashEvent>();
        Container.DeclareSignal<HorseMountedEvent>();
        Container.DeclareSignal<PlayInteractionSoundEvent>();
        Container.DeclareSignal<RefreshPlayerFocusEvent>();
        // Declaring a signal creates no subscribers; a listener must subscribe on a SignalBus that
        // can see this declaration.
        Container.DeclareSignal<ReputationLevelUpEvent>();
    }

   
}
