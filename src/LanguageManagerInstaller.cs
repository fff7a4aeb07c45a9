/*
 * Plain installer that first installs the SignalBus, which the signal declaration after it needs,
 * then creates LanguageManager at startup.
 */
using UnityEngine;
using Zenject;

public class LanguageManagerInstaller : Installer<LanguageManagerInstaller>
{
    public override void InstallBindings()
    {
        SignalBusInstaller.Install(Container);
        Container.DeclareSignal<LanguageChangedEvent>();
        Container.Bind<LanguageManager>().AsSingle().NonLazy();
    }
}
