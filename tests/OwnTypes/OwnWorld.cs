using System.Reflection;
using UnityEngine;
using Zenject;

/// <summary>
/// Shared setup of the OwnTypes tests: a scene container wired with the game's own installers, plus the
/// inspector values a scene or prefab would carry.
/// </summary>
internal static class OwnWorld
{
    /// <summary>A scene container with a SignalBus and the game-wide signals of GameplayEventsInstaller (the engine cleaned by TestGame.Clean).</summary>
    public static DiContainer NewScene()
    {
        var container = new DiContainer();
        SignalBusInstaller.Install(container);
        Install<GameplayEventsInstaller>(container);
        return container;
    }

    /// <summary>Runs one of the game's MonoInstallers on the container, as a context does.</summary>
    public static T Install<T>(DiContainer container) where T : MonoInstaller
    {
        T installer = new GameObject(typeof(T).Name).AddComponent<T>();
        container.Inject(installer);
        installer.InstallBindings();
        return installer;
    }

    /// <summary>
    /// A scene object whose own behaviour is not under test: a component on an inactive
    /// GameObject, so none of its messages run.
    /// </summary>
    public static T Idle<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>Binds an idle scene object (see Idle) by instance, as a scene installer binds its scene objects.</summary>
    public static T BindIdle<T>(DiContainer container) where T : Component
    {
        T idle = Idle<T>();
        container.Bind<T>().FromInstance(idle).AsSingle().NonLazy();
        return idle;
    }

    /// <summary>
    /// The services every Interactable injects, bound as the scene installers bind them (scene
    /// objects by instance, settings assets by instance).
    /// </summary>
    public static void BindInteractableServices(DiContainer container)
    {
        BindIdle<PlayerHandle>(container);
        BindIdle<Equipment>(container);
        BindIdle<HologramSystem>(container);
        BindIdle<BuildMode>(container);
        BindIdle<Logger>(container);
        container.BindInterfacesAndSelfTo<GameplaySettings>().FromInstance(new GameplaySettings()).AsSingle().NonLazy();
        container.BindInterfacesAndSelfTo<LayerMasks>().FromInstance(new LayerMasks()).AsSingle().NonLazy();
        container.Bind<AudioClipDataBase>().FromInstance(new AudioClipDataBase()).AsSingle().NonLazy();
        // Signals an Interactable and its ItemTooltipHandler subscribe to, declared by
        // SaveLoadGameInstaller and GameplayInstaller in the game.
        container.DeclareSignal<LoadingCompletedEvent>();
        container.DeclareSignal<EnterUsableModeEvent>();
        container.DeclareSignal<ExitUsableModeEvent>();
    }

    /// <summary>
    /// Adds a component to a prefab with its inspector arrays and lists empty rather than null,
    /// as Unity's serializer leaves them.
    /// </summary>
    public static T AddSerialized<T>(GameObject prefab) where T : Component
    {
        T component = prefab.AddComponent<T>();
        for (var type = typeof(T); type != null && type.Assembly == typeof(T).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                if (!serialized || field.GetValue(component) != null)
                    continue;

                if (field.FieldType.IsArray)
                    field.SetValue(component, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                    field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
            }
        }

        return component;
    }
}
