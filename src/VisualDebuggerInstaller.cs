/*
 * Binds one VisualConsoleUI instance, created from the assigned prefab as soon as the container is
 * built, for injection.
 */
using UnityEngine;
using VisualDebug;
using Zenject;

public class VisualDebuggerInstaller : MonoInstaller
{
    [SerializeField] private VisualConsoleUI _consolePrefab;

    public override void InstallBindings()
    {
        Container.Bind<VisualConsoleUI>().FromComponentsInNewPrefab(_consolePrefab).AsSingle().NonLazy();
    }
}
