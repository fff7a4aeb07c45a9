/*
 * Declares the computer's signals, then exposes its cart manager and several UI parts as single
 * bindings taken from the computer object and its children.
 */
using Zenject;

public class ComputerInstallerLocal : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<DisplayingTheNotificationCompletedEvent>();
        Container.DeclareSignal<SendComputerMessageEvent>();
        Container.DeclareSignal<SendSelectedPhotoEvent>();
        Container.DeclareSignal<PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent>();
        Container.DeclareSignal<WaitingForImageComputerEvent>();
        Container.DeclareSignal<ShowMoreInfoEvent>();
        Container.DeclareSignal<OfferForAdoptionEvent>();

        Container.Bind<ComputerCartManager>().FromInstance(GetComponent<ComputerCartManager>()).AsSingle().NonLazy();
        // The true argument makes GetComponentInChildren include inactive children, so these
        // panels are found even while hidden. Without it, a disabled panel would be skipped and
        // its binding would get null.
        Container.Bind<HumanMoreInfoPanel>().FromInstance(GetComponentInChildren<HumanMoreInfoPanel>(true)).AsSingle().NonLazy();
        Container.Bind<AdoptionMatchSystem>().FromInstance(GetComponentInChildren<AdoptionMatchSystem>(true)).AsSingle().NonLazy();
        Container.Bind<ComputerHumanList>().FromInstance(GetComponentInChildren<ComputerHumanList>(true)).AsSingle().NonLazy();
        Container.Bind<ComputerAdoptedAnimalsList>().FromInstance(GetComponentInChildren<ComputerAdoptedAnimalsList>(true)).AsSingle().NonLazy();
    }
}
