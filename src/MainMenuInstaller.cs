/*
 * Binds the Settings component found in this context's hierarchy under its own type and all its
 * interfaces.
 */
using UnityEngine;
using Zenject;

public class MainMenuInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<Settings>().FromComponentInHierarchy().AsSingle().NonLazy();
    }
}
