using System.IO;
using System.Reflection;
using UnityEngine;
using Zenject;

/// <summary>
/// Shared setup of the OwnTypes tests: a clean engine and a scene container wired with the game's
/// own installers, plus the inspector values a scene or prefab would carry.
/// </summary>
internal static class OwnWorld
{
    private static readonly System.Collections.Generic.List<string> s_exceptions = new System.Collections.Generic.List<string>();

    /// <summary>Exceptions the game's messages logged since NewScene (the loop goes on after them).</summary>
    public static System.Collections.Generic.List<string> Exceptions => s_exceptions;

    /// <summary>
    /// Clean engine, saves under a temp folder, and a scene container with a SignalBus and the
    /// game-wide signals of GameplayEventsInstaller.
    /// </summary>
    public static DiContainer NewScene()
    {
        PlayerLoop.Reset();
        ProjectContext.DestroyInstance();
        Application.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        Application.logMessageReceived -= OnLog;
        Application.logMessageReceived += OnLog;
        s_exceptions.Clear();

        var container = new DiContainer();
        SignalBusInstaller.Install(container);
        Install<GameplayEventsInstaller>(container);
        return container;
    }

    private static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
            s_exceptions.Add(condition + " " + stackTrace);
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

    /// <summary>
    /// The services every Interactable injects, bound as the scene installers bind them (scene
    /// objects by instance, settings assets by instance).
    /// </summary>
    public static void BindInteractableServices(DiContainer container)
    {
        container.Bind<PlayerHandle>().FromInstance(Idle<PlayerHandle>()).AsSingle().NonLazy();
        container.Bind<Equipment>().FromInstance(Idle<Equipment>()).AsSingle().NonLazy();
        container.Bind<HologramSystem>().FromInstance(Idle<HologramSystem>()).AsSingle().NonLazy();
        container.Bind<BuildMode>().FromInstance(Idle<BuildMode>()).AsSingle().NonLazy();
        container.Bind<Logger>().FromInstance(Idle<Logger>()).AsSingle().NonLazy();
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

    /// <summary>Sets an inspector field, as Unity's serializer does when it loads the object.</summary>
    public static void SetSerialized(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }

        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
