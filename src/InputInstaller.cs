/*
 * Declares the input signal types, binds the scene's active InputController found during
 * installing, and has the container construct one InputData itself at startup.
 */
using UnityEngine;
using Zenject;

public class InputInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<SwitchInputActionMapEvent>();
        Container.DeclareSignal<UpdateInputIconsEvent>();
        Container.DeclareSignal<UndoInputActionMapEvent>();

        Container.Bind<InputController>().FromInstance(FindObjectOfType(typeof(InputController)) as InputController).AsSingle().NonLazy();
        Container.Bind<InputData>().AsSingle().NonLazy();
    }
}
