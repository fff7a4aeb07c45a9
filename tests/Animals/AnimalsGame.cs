using System;
using System.Collections.Generic;
using System.IO;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Zenject;

/// <summary>
/// One booted game for an Animals test: a clean engine, a fresh data folder, a new game reached through the main
/// menu, the logged exceptions counted. Disposing shuts everything down.
/// </summary>
internal sealed class AnimalsGame : IDisposable
{
    private readonly Application.LogCallback _onLog;
    private readonly List<Action> _unsubscribe = new List<Action>();

    public List<string> Exceptions { get; } = new List<string>();

    private AnimalsGame()
    {
        _onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
        };
        Application.logMessageReceived += _onLog;
    }

    /// <summary>Boots to the shelter with a new game (a cat by default).</summary>
    public static AnimalsGame New(AnimalType animal = AnimalType.Cat)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        AnimalsGame game = new AnimalsGame();
        Boot.Start();
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The new game did not reach the Main scene");
        }
        DismissPopups();
        return game;
    }

    /// <summary>Boots again on a former game's data folder and loads its save through the menu's load panel.</summary>
    public static AnimalsGame Load(string dataPath, string save)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(dataPath);
        AnimalsGame game = new AnimalsGame();
        Boot.Start();
        Boot.LoadMainMenu();
        if (!Boot.LoadGame(save))
        {
            game.Dispose();
            throw new InvalidOperationException($"The save '{save}' did not load");
        }
        return game;
    }

    public SignalBus Signals => Boot.Resolve<SignalBus>();

    public DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;

    /// <summary>
    /// An animal arrives as a carrier lets it out (BaseCarrier.SpawnAnimal/InitAnimal/MoveToOwnedDataBase): its
    /// AnimalsFiles prefab instantiated by the scene's container, initialized with its name, its needs set, and
    /// entered in MyAnimalsDataBase; then a frame runs so it starts.
    /// </summary>
    public AnimalInfo Spawn(AnimalType type, string name, float needs = 50f, bool wounded = false, bool tick = false)
    {
        AnimalsFiles files = Boot.Resolve<AnimalsFiles>();
        List<Animal> list = type == AnimalType.Dog ? files.Dogs : type == AnimalType.Cat ? files.Cats
            : type == AnimalType.Puppy ? files.PuppiesAll : type == AnimalType.Kitten ? files.KittiesAll : files.HorsesAll;
        AnimalInfo animal = Container.InstantiatePrefab(list[0].ModelPrefab, Vector3.zero, Quaternion.identity, null).GetComponent<AnimalInfo>();
        animal.Initialize(type, name, 0);
        foreach (AnimalNeedType need in new[] { AnimalNeedType.Health, AnimalNeedType.Hunger, AnimalNeedType.Thirst, AnimalNeedType.Hygiene, AnimalNeedType.Fun, AnimalNeedType.Bladder })
        {
            animal.InternalState.SetState(need == AnimalNeedType.Health ? 100f : needs, need);
        }
        animal.Wounds.Initialize(wounded, tick);
        animal.Breaks.Initialize(false);
        Boot.RunFrames(1);
        return animal;
    }

    /// <summary>
    /// Runs frames, dismissing each popup that opens (the welcome popups pause the game) as the player does: Close;
    /// its hide animation then reports HidingDone.
    /// </summary>
    public static void DismissPopups(int maxFrames = 120)
    {
        PopupSystem popups = UnityEngine.Object.FindObjectOfType<PopupSystem>();
        for (int i = 0; i < maxFrames && popups != null; i++)
        {
            Boot.RunFrames(1);
            if ((bool)Prefabs.GetField(popups, "_showing"))
            {
                popups.Close();
                Boot.RunUntil(() => !(bool)Prefabs.GetField(popups, "_showing"), 120);
            }
            else if (Prefabs.GetField(popups, "_currentPopup") == null && ((System.Collections.ICollection)Prefabs.GetField(popups, "_queuedPopupsID")).Count == 0)
            {
                return;
            }
        }
    }

    /// <summary>An item as the shop delivers it: its ItemsFiles prefab instantiated by the scene's container at a place.</summary>
    public T Place<T>(ItemID id, Vector3 position) where T : Component
    {
        GameObject prefab = Boot.Resolve<ItemsFiles>().GetPrefab(id);
        T item = Container.InstantiatePrefab(prefab, position, Quaternion.identity, null).GetComponent<T>();
        Boot.RunFrames(1);
        return item;
    }

    /// <summary>Runs game time in frames of a tenth of a second.</summary>
    public static void RunSeconds(float seconds)
    {
        float frame = PlayerLoop.FrameDelta;
        try
        {
            PlayerLoop.FrameDelta = 0.1f;
            Boot.RunFrames(Mathf.RoundToInt(seconds * 10f));
        }
        finally
        {
            PlayerLoop.FrameDelta = frame;
        }
    }

    /// <summary>Runs frames of a tenth of a second until the condition holds (checked before each), at most seconds long.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        float frame = PlayerLoop.FrameDelta;
        try
        {
            PlayerLoop.FrameDelta = 0.1f;
            return Boot.RunUntil(condition, Mathf.RoundToInt(seconds * 10f));
        }
        finally
        {
            PlayerLoop.FrameDelta = frame;
        }
    }

    /// <summary>Records every T the scene's signal bus (or a prefab context's) fires from now on.</summary>
    public List<T> Record<T>(DiContainer container = null)
    {
        List<T> fired = new List<T>();
        SignalBus bus = container != null ? container.Resolve<SignalBus>() : Signals;
        Action<T> handler = fired.Add;
        bus.Subscribe(handler);
        _unsubscribe.Add(() => bus.TryUnsubscribe(handler));
        return fired;
    }

    /// <summary>Fails with the first logged exception, if any.</summary>
    public void AssertNoExceptions()
    {
        Xunit.Assert.True(Exceptions.Count == 0, Exceptions.Count == 0 ? "" : Exceptions.Count + " exceptions, the first: " + Exceptions[0]);
    }

    public void Dispose()
    {
        foreach (Action unsubscribe in _unsubscribe)
        {
            unsubscribe();
        }
        Application.logMessageReceived -= _onLog;
        Boot.Shutdown();
    }
}
