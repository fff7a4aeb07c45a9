using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;

/// <summary>
/// Shared boot of the Build tests: a clean engine, saves and PlayerPrefs under a temp folder, a new
/// game reached through the main menu, and the exceptions the game's messages logged meanwhile.
/// </summary>
internal sealed class BuildGame : IDisposable
{
    private readonly Application.LogCallback _onLog;

    public List<string> Exceptions { get; } = new List<string>();
    public string DataPath { get; }

    private BuildGame(string dataPath)
    {
        DataPath = dataPath;
        _onLog = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception) Exceptions.Add(condition + "\n" + stackTrace);
        };
        Application.logMessageReceived += _onLog;
    }

    /// <summary>Boots to the main menu only (e.g. to load a save made in the same folder).</summary>
    public static BuildGame Menu(string dataPath)
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(dataPath);
        BuildGame game = new BuildGame(dataPath);
        Boot.Start();
        Boot.LoadMainMenu();
        return game;
    }

    /// <summary>Boots to the shelter with a new cat or dog game (dataPath reuses a folder, e.g. to see saved PlayerPrefs).</summary>
    public static BuildGame Start(AnimalType animal = AnimalType.Cat, string dataPath = null)
    {
        Boot.Shutdown();
        dataPath ??= Directory.CreateTempSubdirectory().FullName;
        Application.SetPersistentDataPath(dataPath);
        BuildGame game = new BuildGame(dataPath);
        Boot.Start();
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The new game did not reach the Main scene");
        }
        DismissPopups();
        // The start leaves the package menu's window (a placeholder) open, so every Escape on the UI map would
        // close a menu with no package; in the scene it starts closed.
        InteractWithPackageUI packageMenu = Find<InteractWithPackageUI>();
        if (packageMenu != null)
        {
            ((GameObject)Prefabs.GetField(packageMenu, "_menuObject")).SetActive(false);
        }
        return game;
    }

    /// <summary>Closes the welcome popups a new game opens (they pause the game) with their close button.</summary>
    public static void DismissPopups()
    {
        PopupSystem popups = Find<PopupSystem>();
        for (int i = 0; i < 5 && popups != null; i++)
        {
            Boot.RunFrames(2);
            if ((bool)Prefabs.GetField(popups, "_showing"))
            {
                popups.Close();
                Boot.RunUntil(() => !(bool)Prefabs.GetField(popups, "_showing"), 300);
            }
        }
        Boot.RunFrames(1);
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        Application.logMessageReceived -= _onLog;
        Boot.Shutdown();
    }
}
