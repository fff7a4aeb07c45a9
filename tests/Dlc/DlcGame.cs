using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using Steamworks;
using UnityEngine;
using Zenject;

/// <summary>
/// One booted game for a DLC test: a clean engine, a fresh data folder, the add-ons Steam is told are owned (by
/// the app ids the game's DLC data gives them, set before the project context asks), the logged exceptions
/// counted. Disposing takes the ownership back and shuts everything down.
/// </summary>
internal sealed class DlcGame : IDisposable
{
    private readonly Application.LogCallback _onLog;
    private readonly List<Action> _unsubscribe = new List<Action>();
    private readonly List<AppId_t> _owned = new List<AppId_t>();

    public List<string> Exceptions { get; } = new List<string>();

    private DlcGame(string dataPath, DLCName[] owned)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(dataPath ?? Directory.CreateTempSubdirectory().FullName);
        _onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
        };
        Application.logMessageReceived += _onLog;
        foreach (DLCName dlc in owned)
        {
            AppId_t id = AppIdOf(dlc);
            SteamApps.SetDlcOwnedForTests(id, true);
            _owned.Add(id);
        }
        Boot.Start();
    }

    /// <summary>Boots to the main menu (the data folder kept when given) with the add-ons named owned.</summary>
    public static DlcGame Menu(string dataPath, params DLCName[] owned)
    {
        DlcGame game = new DlcGame(dataPath, owned);
        Boot.LoadMainMenu();
        return game;
    }

    /// <summary>Boots into the intro and runs a second of it (its logo still showing).</summary>
    public static DlcGame Intro()
    {
        DlcGame game = new DlcGame(null, new DLCName[0]);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Intro");
        Boot.RunFrames(60);
        return game;
    }

    /// <summary>Boots to the shelter with a new game (and its welcome popups closed), the add-ons named owned.</summary>
    public static DlcGame New(AnimalType animal, params DLCName[] owned)
    {
        DlcGame game = new DlcGame(null, owned);
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The new game did not reach the Main scene");
        }
        DismissPopups();
        return game;
    }

    /// <summary>The Steam app id the game's DLC data (DLCInstaller's DLCManager) gives an add-on.</summary>
    public static AppId_t AppIdOf(DLCName name)
    {
        DLCInstaller installer = Resources.Load<DLCInstaller>("Installers/DLCInstaller");
        DLC[] dlcs = (DLC[])Prefabs.GetField(installer.DLCManager, "DLCs");
        return dlcs.First(d => d.DLCName == name).AppID;
    }

    public DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;

    /// <summary>Records every T the active scene's signal bus fires from now on.</summary>
    public List<T> Record<T>()
    {
        List<T> fired = new List<T>();
        SignalBus bus = Boot.Resolve<SignalBus>();
        Action<T> handler = fired.Add;
        bus.Subscribe(handler);
        _unsubscribe.Add(() => bus.TryUnsubscribe(handler));
        return fired;
    }

    /// <summary>
    /// An animal arrives as a carrier lets it out (SpawnAnimal, InitAnimal): its AnimalsFiles prefab instantiated by
    /// the scene's container and initialized with its name (which enters it in MyAnimalsDataBase), its needs set.
    /// </summary>
    public AnimalInfo Arrive(AnimalType type, string name, Vector3 position)
    {
        AnimalsFiles files = Boot.Resolve<AnimalsFiles>();
        List<Animal> list = type == AnimalType.Dog ? files.Dogs : type == AnimalType.Cat ? files.Cats
            : type == AnimalType.Puppy ? files.PuppiesAll : type == AnimalType.Kitten ? files.KittiesAll : files.HorsesAll;
        AnimalInfo animal = Container.InstantiatePrefab(list[0].ModelPrefab, position, Quaternion.identity, null).GetComponent<AnimalInfo>();
        animal.Initialize(type, name, 0);
        foreach (AnimalNeedType need in new[] { AnimalNeedType.Health, AnimalNeedType.Hunger, AnimalNeedType.Thirst, AnimalNeedType.Hygiene, AnimalNeedType.Fun, AnimalNeedType.Bladder })
        {
            animal.InternalState.SetState(need == AnimalNeedType.Health ? 100f : 50f, need);
        }
        animal.Wounds.Initialize(false, false);
        animal.Breaks.Initialize(false);
        Boot.RunFrames(1);
        return animal;
    }

    /// <summary>An item as the game spawns one: its ItemsFiles prefab instantiated by the scene's container.</summary>
    public T Spawn<T>(ItemID id, Vector3 position) where T : Component
    {
        GameObject prefab = Boot.Resolve<ItemsFiles>().GetPrefab(id);
        return Container.InstantiatePrefab(prefab, position, Quaternion.identity, null).GetComponent<T>();
    }

    /// <summary>
    /// The player saddles a horse and gets on: the riding harness and the saddle put on it, then the saddle's second
    /// use (the horse takes the saddle as its action, whose Mount fires HorseMountedEvent).
    /// </summary>
    public Saddle Mount(AnimalInfo horse)
    {
        Spawn<BridleSaddle>(ItemID.Other_RidingHarness, horse.transform.position).ForcePutOnHorse(horse);
        Saddle saddle = Spawn<Saddle>(ItemID.Accessories_Saddle, horse.transform.position);
        saddle.ForcePutOnHorse(horse);
        horse.AnimalAI.AddAction(saddle);
        Boot.RunFrames(5);
        return saddle;
    }

    /// <summary>Closes the welcome popups a new game opens (they pause the game) as the player does.</summary>
    public static void DismissPopups(int maxFrames = 300)
    {
        PopupSystem popups = UnityEngine.Object.FindObjectOfType<PopupSystem>();
        object closed = null;
        for (int i = 0; i < maxFrames && popups != null; i++)
        {
            Boot.RunFrames(1);
            object current = Prefabs.GetField(popups, "_currentPopup");
            if ((bool)Prefabs.GetField(popups, "_showing"))
            {
                if (current != closed)
                {
                    popups.Close();
                    closed = current;
                }
            }
            else if (current == null && ((System.Collections.ICollection)Prefabs.GetField(popups, "_queuedPopupsID")).Count == 0)
            {
                return;
            }
        }
    }

    /// <summary>Runs game time in frames of a tenth of a second.</summary>
    public static void RunSeconds(float seconds)
    {
        RunSecondsUntil(() => false, seconds);
    }

    /// <summary>Runs game time in frames of a tenth of a second until the condition holds, at most the seconds given.</summary>
    public static bool RunSecondsUntil(Func<bool> done, float maxSeconds)
    {
        float frame = PlayerLoop.FrameDelta;
        try
        {
            PlayerLoop.FrameDelta = 0.1f;
            return Boot.RunUntil(done, Mathf.RoundToInt(maxSeconds * 10f));
        }
        finally
        {
            PlayerLoop.FrameDelta = frame;
        }
    }

    public void Dispose()
    {
        foreach (Action unsubscribe in _unsubscribe)
        {
            unsubscribe();
        }
        Application.logMessageReceived -= _onLog;
        Boot.Shutdown();
        foreach (AppId_t id in _owned)
        {
            SteamApps.SetDlcOwnedForTests(id, false);
        }
    }
}
