/*
 * The language installer runs first, because the SignalBus it adds is what the following signal
 * declarations rely on. Then the assigned UI audio asset and a Logger are bound.
 */
using UnityEngine;
using Zenject;

public class ProjectContextInstaller : MonoInstaller
{
    public UIAudioClipDataBase UIAudioClipDataBase;
    public Logger Logger;
    public override void InstallBindings()
    {
        LanguageManagerInstaller.Install(Container);

        Container.DeclareSignal<SaveSettingsEvent>();
        Container.DeclareSignal<LoadSettingsEvent>();
        Container.DeclareSignal<PassActionEvent>();
        Container.DeclareSignal<ToggleCloudsEvent>();
        Container.Bind<UIAudioClipDataBase>().FromInstance(UIAudioClipDataBase).AsSingle().NonLazy();
        // Instantiates a copy of the assigned Logger prefab and binds the Logger component on that
        // copy, not the prefab itself.
        Container.Bind<Logger>().FromComponentInNewPrefab(Logger).AsSingle().NonLazy();
    }
}
