using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;

/// <summary>
/// One booted game for a Flow test: a clean engine, a fresh data folder, the logged exceptions and errors counted;
/// disposing shuts everything down.
/// </summary>
public sealed class FlowGame : IDisposable
{
    public string DataPath { get; }
    public List<string> Exceptions { get; } = new List<string>();
    public List<string> Errors { get; } = new List<string>();

    private readonly Application.LogCallback _onLog;

    private FlowGame(string dataPath)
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
        Boot.Start();
    }

    /// <summary>Boots to the main menu (dataPath: reuse a former run's data folder, as the next start of the game would).</summary>
    public static FlowGame Menu(string dataPath = null)
    {
        FlowGame game = new FlowGame(dataPath);
        Boot.LoadMainMenu();
        return game;
    }

    /// <summary>Boots and starts a new game with a cat or a dog from the menu.</summary>
    public static FlowGame New(AnimalType animal = AnimalType.Cat, string dataPath = null)
    {
        FlowGame game = Menu(dataPath);
        if (!Boot.NewGame(animal))
        {
            game.Dispose();
            throw new InvalidOperationException("The Main scene was not reached");
        }
        return game;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

    /// <summary>
    /// The scene's T, or (where the start does not place one yet) a T put in the active scene the way Unity loads a
    /// scene object: its serialized references filled, injected by the scene's container, then woken.
    /// </summary>
    public static T InScene<T>(params System.Type[] alongside) where T : Component => InScene<T>(null, alongside);

    /// <summary>As InScene, with the prefab's serialized fields set by configure first (as the inspector holds them).</summary>
    public static T InScene<T>(Action<T> configure, params System.Type[] alongside) where T : Component
    {
        T present = Find<T>();
        if (present != null)
        {
            return present;
        }
        T prefab = Prefabs.New<T>(typeof(T).Name);
        foreach (System.Type type in alongside)
        {
            prefab.gameObject.AddComponent(type);
        }
        Placeholders.FillHierarchy(prefab.gameObject);
        configure?.Invoke(prefab);
        return Boot.Resolve<Zenject.DiContainer>().InstantiatePrefab(prefab).GetComponent<T>();
    }

    /// <summary>
    /// Runs frames, closing each popup that opens as the player does (its hide animation then reports HidingDone),
    /// until none is showing or queued.
    /// </summary>
    public static void DismissPopups(int maxFrames = 300)
    {
        PopupSystem popups = Find<PopupSystem>();
        object closed = null;
        for (int i = 0; i < maxFrames && popups != null; i++)
        {
            Boot.RunFrames(1);
            object current = Field(popups, "_currentPopup");
            if ((bool)Field(popups, "_showing"))
            {
                if (current != closed)
                {
                    popups.Close();
                    closed = current;
                }
            }
            else if (current == null && ((System.Collections.ICollection)Field(popups, "_queuedPopupsID")).Count == 0)
            {
                return;
            }
        }
    }

    public static object Field(object target, string name) => Prefabs.GetField(target, name);

    public void Dispose()
    {
        Application.logMessageReceived -= _onLog;
        Boot.Shutdown();
    }
}
