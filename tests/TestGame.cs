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
/// One test's engine, shared by every test: a clean engine (Boot.Shutdown), a fresh data folder (or a former run's),
/// the logged exceptions and errors collected, the add-ons Steam is told are owned, then the start (Boot.Start) and a
/// menu, a new game or a loaded save; signals recorded. Disposing unsubscribes, shuts down and takes ownership back.
/// </summary>
internal sealed class TestGame : IDisposable
{
    private readonly Application.LogCallback _onLog;
    private readonly List<Action> _unsubscribe = new List<Action>();
    private readonly List<AppId_t> _owned = new List<AppId_t>();

    public string DataPath { get; }
    public List<string> Exceptions { get; } = new List<string>();
    public List<string> Errors { get; } = new List<string>();

    private TestGame(string dataPath, DLCName[] owned)
    {
        Boot.Shutdown();
        DataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        Application.SetPersistentDataPath(DataPath);
        _onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
            else if (type == LogType.Error)
            {
                Errors.Add(condition);
            }
        };
        Application.logMessageReceived += _onLog;
        foreach (DLCName dlc in owned)
        {
            AppId_t id = AppIdOf(dlc);
            SteamApps.SetDlcOwnedForTests(id, true);
            _owned.Add(id);
        }
    }

    /// <summary>Started (project context made), no scene loaded yet.</summary>
    public static TestGame Started(string dataPath = null, params DLCName[] owned)
    {
        TestGame game = new TestGame(dataPath, owned);
        Boot.Start();
        return game;
    }

    /// <summary>Boots to the main menu (dataPath: reuse a former run's data folder, as the next start of the game would).</summary>
    public static TestGame Menu(string dataPath = null, params DLCName[] owned)
    {
        TestGame game = Started(dataPath, owned);
        Boot.LoadMainMenu();
        return game;
    }

    /// <summary>
    /// Boots to the shelter with a new game from the menu; closePopups closes the welcome popups (they pause the game).
    /// tutorial: false starts a free game, as the player does by turning the introduction missions off in the gameplay
    /// customisation window before the new game (MenuWorld.TurnMissionsOff): the mission controller then lifts every
    /// tutorial lock (DisableMissionsInGame on the settings' refresh) and turns itself off.
    /// </summary>
    public static TestGame New(AnimalType animal = AnimalType.Cat, string dataPath = null, bool closePopups = false, bool tutorial = true, params DLCName[] owned)
    {
        TestGame game = Menu(dataPath, owned);
        if (!tutorial)
        {
            MenuWorld.TurnMissionsOff();
        }
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The new game did not reach the Main scene");
        }
        if (closePopups)
        {
            DismissPopups();
        }
        return game;
    }

    /// <summary>Boots again on a former game's data folder and loads its save through the menu's load panel.</summary>
    public static TestGame Load(string dataPath, string save)
    {
        TestGame game = Menu(dataPath);
        if (!Boot.LoadGame(save))
        {
            game.Dispose();
            throw new InvalidOperationException($"The save '{save}' did not load");
        }
        return game;
    }

    /// <summary>Back to the main menu (as the pause menu's quit does) and the save loaded again through its load panel.</summary>
    public static void ReloadFromMenu(string save)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        Xunit.Assert.True(Boot.LoadGame(save));
        Boot.RunFrames(5);
    }

    /// <summary>The Steam app id the game's DLC data (DLCInstaller's DLCManager) gives an add-on.</summary>
    public static AppId_t AppIdOf(DLCName name)
    {
        DLCInstaller installer = Resources.Load<DLCInstaller>("Installers/DLCInstaller");
        DLC[] dlcs = (DLC[])Prefabs.GetField(installer.DLCManager, "DLCs");
        return dlcs.First(d => d.DLCName == name).AppID;
    }

    public SignalBus Signals => Boot.Resolve<SignalBus>();

    public DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;

    /// <summary>The scene's T, inactive ones too.</summary>
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

    /// <summary>A constant of the game's internal TranslationKeys (notification and e-mail keys).</summary>
    public static T TranslationKey<T>(string field) => (T)typeof(AnimalInfo).Assembly.GetType("TranslationKeys").GetField(field).GetValue(null);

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

    /// <summary>
    /// Runs frames, closing each popup that opens as the player does, by a click on its shown Close (its hide animation
    /// then reports HidingDone), until none is showing or queued.
    /// </summary>
    public static void DismissPopups(int maxFrames = 300)
    {
        PopupSystem popups = Find<PopupSystem>();
        object closed = null;
        for (int i = 0; i < maxFrames && popups != null; i++)
        {
            Boot.RunFrames(1);
            object current = Prefabs.GetField(popups, "_currentPopup");
            if ((bool)Prefabs.GetField(popups, "_showing"))
            {
                if (current != closed)
                {
                    Transform close = ((GameObject)Prefabs.GetField(current, "Panel")).transform.Find("Close");
                    Xunit.Assert.True(close.gameObject.activeInHierarchy, close.parent.name + "'s Close is hidden");
                    close.GetComponent<PopupCloser>().OnPointerClick(null);
                    closed = current;
                }
            }
            else if (current == null && ((System.Collections.ICollection)Prefabs.GetField(popups, "_queuedPopupsID")).Count == 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Answers the open confirmation dialog (the one NotificationController showed for a CreateNotificationEvent; it
    /// pauses the game) through its OK or Cancel button, as the player does; a frame runs before (it shows), two after
    /// (it is gone and the game runs again).
    /// </summary>
    public static void Answer(bool positive)
    {
        Boot.RunFrames(1);
        Notification[] open = UnityEngine.Object.FindObjectsOfType<Notification>();
        if (open.Length != 1)
        {
            throw new InvalidOperationException($"{open.Length} dialogs are open, expected one");
        }
        GameObject button = (GameObject)Prefabs.GetField(open[0], positive ? "_positiveButton" : "_negativeButton");
        OfficeWorld.Click(button.GetComponent<UnityEngine.UI.Button>());
    }

    /// <summary>Runs game time in frames of a tenth of a second.</summary>
    public static void RunSeconds(float seconds) => RunSecondsUntil(() => false, seconds);

    /// <summary>
    /// Runs frames until files the game writes in the background (its photos, encoded on a worker thread) are there:
    /// the wait is in real time, at most 30 s, since the worker does not go by frames.
    /// </summary>
    public static bool RunUntilWritten(params string[] files)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!files.All(f => File.Exists(f) && new FileInfo(f).Length > 8))
        {
            if (clock.Elapsed.TotalSeconds > 30)
            {
                return false;
            }
            Boot.RunFrames(1);
            System.Threading.Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>Runs frames of a tenth of a second until the condition holds (checked before each), at most the seconds given.</summary>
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

    /// <summary>
    /// An animal arrives as a carrier lets it out (BaseCarrier.SpawnAnimal/InitAnimal/MoveToOwnedDataBase): its
    /// AnimalsFiles prefab instantiated by the scene's container, initialized with its name (which enters it in
    /// MyAnimalsDataBase), its needs set; then a frame runs so it starts.
    /// </summary>
    public AnimalInfo Spawn(AnimalType type, string name, Vector3 position = default, float needs = 50f, bool wounded = false, bool tick = false)
    {
        AnimalsFiles files = Boot.Resolve<AnimalsFiles>();
        List<Animal> list = type == AnimalType.Dog ? files.Dogs : type == AnimalType.Cat ? files.Cats
            : type == AnimalType.Puppy ? files.PuppiesAll : type == AnimalType.Kitten ? files.KittiesAll : files.HorsesAll;
        AnimalInfo animal = Container.InstantiatePrefab(list[0].ModelPrefab, position, Quaternion.identity, null).GetComponent<AnimalInfo>();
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
    /// Stands in for chance in the animal's AI: of its idle actions it draws only those of the types given (none when
    /// none is given), and when it must relieve itself the draw between pooping and peeing comes out pooping.
    /// </summary>
    public static AnimalInfo Draws(AnimalInfo animal, params Type[] idle)
    {
        ((List<IUsableByAnimal>)Prefabs.GetField(animal.AnimalAI, "_idleScripts")).RemoveAll(action => Array.IndexOf(idle, action.GetType()) < 0);
        Prefabs.SetField(animal.AnimalAI, "_peeAction", Prefabs.GetField(animal.AnimalAI, "_poopAction"));
        return animal;
    }

    /// <summary>An item as the game spawns one: its ItemsFiles prefab instantiated by the scene's container at a place; then a frame runs.</summary>
    public T Place<T>(ItemID id, Vector3 position) where T : Component
    {
        GameObject prefab = Boot.Resolve<ItemsFiles>().GetPrefab(id);
        T item = Container.InstantiatePrefab(prefab, position, Quaternion.identity, null).GetComponent<T>();
        Boot.RunFrames(1);
        return item;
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
        foreach (AppId_t id in _owned)
        {
            SteamApps.SetDlcOwnedForTests(id, false);
        }
    }
}
