using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Zenject;

/// <summary>
/// One booted game for an Economy test: a clean engine, a fresh data folder, a new game reached through the main
/// menu, the logged exceptions counted; the signals a test listens to are recorded. Disposing shuts everything down.
/// </summary>
internal sealed class EconomyGame : IDisposable
{
    private readonly Application.LogCallback _onLog;
    private readonly List<Action> _unsubscribe = new List<Action>();

    public List<string> Exceptions { get; } = new List<string>();

    private EconomyGame()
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
    public static EconomyGame New(AnimalType animal = AnimalType.Cat)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        EconomyGame game = new EconomyGame();
        Boot.Start();
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The new game did not reach the Main scene");
        }
        return game;
    }

    /// <summary>Boots again on a former game's data folder and loads its save through the menu's load panel.</summary>
    public static EconomyGame Load(string dataPath, string save)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(dataPath);
        EconomyGame game = new EconomyGame();
        Boot.Start();
        Boot.LoadMainMenu();
        if (!Boot.LoadGame(save))
        {
            game.Dispose();
            throw new InvalidOperationException($"The save '{save}' did not load");
        }
        return game;
    }

    /// <summary>
    /// Closes the welcome popups a new game opens (they pause the game) as the player does, running frames until
    /// none is showing or queued.
    /// </summary>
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

    public static string DataPath => Application.persistentDataPath;

    public SignalBus Signals => Boot.Resolve<SignalBus>();

    public DiContainer Container => UnityEngine.Object.FindObjectOfType<SceneContext>().Container;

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
    /// Gives every league the rivals the leaderboard asset lists (the data files here have none), highest first,
    /// so a reputation change ranks the shelter among them instead of beating an empty league.
    /// </summary>
    public static void SetRivals(params int[] points)
    {
        LeaderboardBase leaderboard = Boot.Resolve<LeaderboardBase>();
        for (int league = 0; league <= leaderboard.ClampedLeagueID(int.MaxValue); league++)
        {
            List<LeaderboardShelterInfo> rivals = leaderboard.GetCorrectCompetetiveSheltersList(league);
            rivals.Clear();
            foreach (int p in points)
            {
                rivals.Add(new LeaderboardShelterInfo("Rival " + p, p, null, ShelterName.Main));
            }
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
    }
}
