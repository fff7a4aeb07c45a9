using System;
using Player.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// The start, for the program and for tests: registers the scene builders, creates the project context, loads
    /// the main menu and moves on through the menu's own handlers, runs frames, and types developer-console commands.
    /// </summary>
    public static class Boot
    {
        /// <summary>Frames a step may take before it is given up (scene loads wait for the loading screen's bar).</summary>
        public const int StepFrameLimit = 3000;

        public static ProjectContext Project { get; private set; }

        /// <summary>True once the game has quit (Application.Quit) and ended as Unity's player does; no frame runs any more.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Registers the scenes (Intro 0, Main Menu 1, Main 2, Free Run Horse Map 3, Free Park DLC 4) and creates the project context.</summary>
        public static void Start()
        {
            Prefabs.Register();
            DlcPrefabs.Register();
            KittenPuppyPrefabs.Register();
            PhotoPrefabs.Register();
            PhotographerPrefabs.Register();
            PlayerLoop.BeforeAwake = Prefabs.InjectPlainClone;
            SceneManager.RegisterScene("Intro", 0, IntroScene.Build);
            SceneManager.RegisterScene("Main Menu", 1, MainMenuScene.Build);
            SceneManager.RegisterScene("Main", 2, MainScene.Build);
            SceneManager.RegisterScene("Free Run Horse Map", 3, HorseMapScene.Build);
            SceneManager.RegisterScene("Free Park DLC", 4, ParkScene.Build);
            Project = ProjectSetup.Create();
        }

        /// <summary>Loads the main menu and runs frames until its MainMenuUI has started.</summary>
        public static MainMenuUI LoadMainMenu()
        {
            SceneManager.LoadScene("Main Menu");
            RunFrames(2);
            return Object.FindObjectOfType<MainMenuUI>();
        }

        /// <summary>Loads the intro, which moves on to the main menu by itself; runs frames until the menu is in and the intro gone.</summary>
        public static MainMenuUI LoadIntro()
        {
            SceneManager.LoadScene("Intro");
            RunUntil(() => Object.FindObjectOfType<MainMenuUI>() != null && !SceneManager.GetSceneByName("Intro").isLoaded, StepFrameLimit);
            return Object.FindObjectOfType<MainMenuUI>();
        }

        /// <summary>Starts a new game with a cat or a dog by the main menu's New Game button for it, and waits for the Main scene.</summary>
        public static bool NewGame(AnimalType animal)
        {
            MainMenuUI menu = Object.FindObjectOfType<MainMenuUI>() ?? LoadMainMenu();
            Click(menu.transform.Find(animal == AnimalType.Dog ? "New Game Dog Button" : "New Game Cat Button"));
            return WaitForScene("Main");
        }

        /// <summary>Loads a save by its name as the player does: the menu's Load Game button opens the load panel, then its file entry and its Load button.</summary>
        public static bool LoadGame(string save)
        {
            MainMenuUI menu = Object.FindObjectOfType<MainMenuUI>() ?? LoadMainMenu();
            Click(menu.transform.Find("Load Game Button"));
            RunFrames(1);
            SaveLoadGamePanel panel = Object.FindObjectOfType<SaveLoadGamePanel>();
            if (panel == null)
            {
                Debug.LogError("No load panel in the main menu");
                return false;
            }
            if (!MainMenuScene.SelectSave(panel, save))
            {
                Debug.LogError($"No save named '{save}'");
                return false;
            }
            MainMenuScene.ClickLoad(panel);
            string scene = SceneManager.GetActiveScene().name;
            return RunUntil(() => SceneManager.GetActiveScene().name != scene && SceneContextReady(), StepFrameLimit);
        }

        /// <summary>Resolves T from the active scene's container (which sees the project's bindings too).</summary>
        public static T Resolve<T>()
        {
            SceneContext context = Object.FindObjectOfType<SceneContext>();
            return (T)(context != null && context.HasRun ? context.Container : Project.Container).Resolve(typeof(T));
        }

        /// <summary>
        /// Leaves the shelter for the horse map or the park as the player does (Trips) and waits for it; where the game
        /// does not go, logs why and returns false.
        /// </summary>
        public static bool GoTo(SceneName scene)
        {
            string refused = scene == SceneName.HorseRiding ? Trips.RideToHorseMap()
                : scene == SceneName.Park ? Trips.WalkToPark()
                : "The game leaves the shelter only for the horse map and the park";
            if (refused != null)
            {
                Debug.LogError(refused);
                return false;
            }
            return WaitForScene(scene.GetSceneName());
        }

        /// <summary>
        /// Saves the game under a file name as the player does: the help popups showing are closed (the game does not
        /// pause under one), Escape opens the pause menu, Save As its save panel, the name is typed and Save clicked (a
        /// dialog it opens, to overwrite a file of that name or for a missing name, is answered OK), then Resume. The
        /// buttons are clicked as the pointer clicks them, so a locked Save As only tells why saving is locked. Returns
        /// what was saved, or null where nothing was.
        /// </summary>
        public static SaveData Save(string fileName)
        {
            SaveLoadGameManager saves = Resolve<SaveLoadGameManager>();
            SaveData before = saves.SaveData;
            ClosePopups();
            InputSystemDriver.Tap("<Keyboard>/escape");
            RunFrames(2);
            PauseMenu pause = Object.FindObjectOfType<PauseMenu>();
            Transform saveAs = pause != null ? pause.transform.Find("Buttons/Save As Button") : null;
            if (saveAs == null || !saveAs.gameObject.activeInHierarchy)
            {
                Debug.LogError("The pause menu did not open");
                return null;
            }
            PointerClick(saveAs);
            RunFrames(1);
            GameObject panel = pause.transform.Find("Save Game Panel").gameObject;
            if (panel.activeSelf)
            {
                panel.transform.Find("File Name").GetComponent<TMP_InputField>().text = fileName;
                PointerClick(panel.transform.Find("Save Button"));
                RunFrames(1);
                Notification dialog = Object.FindObjectOfType<Notification>();
                if (dialog != null)
                {
                    PointerClick(((GameObject)Prefabs.GetField(dialog, "_positiveButton")).transform);
                    RunFrames(1);
                }
                if (panel.activeSelf)
                {
                    InputSystemDriver.Tap("<Keyboard>/escape");
                }
                RunUntil(() => !panel.activeSelf, StepFrameLimit);
            }
            else
            {
                Debug.LogError($"Saving is locked ({Resolve<GameplaySettings>().BlockedSave.GetReason()}): the pause menu's Save As button is locked");
            }
            PointerClick(pause.transform.Find("Buttons/Resume Button"));
            RunUntil(() => !Resolve<GameTimeController>().PausedByThis(pause), StepFrameLimit);
            return saves.SaveData != before ? saves.SaveData : null;
        }

        /// <summary>Closes the help popups showing, one after the other, by a click on their Close (a final one stays open).</summary>
        private static void ClosePopups()
        {
            PopupSystem popups = Object.FindObjectOfType<PopupSystem>();
            while (popups != null && (bool)Prefabs.GetField(popups, "_showing"))
            {
                PopupCloser close = popups.GetComponentInChildren<PopupCloser>();
                if (close == null)
                {
                    return;
                }
                PointerClick(close.transform);
                if (!RunUntil(() => !(bool)Prefabs.GetField(popups, "_showing"), StepFrameLimit))
                {
                    return;
                }
                RunFrames(2);
            }
        }

        /// <summary>Clicks the Button (onClick, as the tests click).</summary>
        private static void Click(Transform button) => button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        /// <summary>A pointer click on a control, given to each of its click handlers as Unity's event system does (a locked Button ignores it).</summary>
        private static void PointerClick(Transform control)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (IPointerClickHandler handler in control.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(data);
            }
        }

        /// <summary>Runs frames until the named scene is active and its context initialized.</summary>
        public static bool WaitForScene(string scene)
        {
            return RunUntil(() => SceneManager.GetActiveScene().name == scene && SceneContextReady(), StepFrameLimit);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame), at most maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                if (HasQuit)
                {
                    return false;
                }
                RunFrame();
            }
            return condition();
        }

        /// <summary>
        /// Runs one frame. After the frame in which the game called Application.Quit the game ends as Unity's player
        /// does: the scene unloads (OnDisable, OnDestroy, the contexts' Dispose), then the project context.
        /// </summary>
        private static void RunFrame()
        {
            PlayerLoop.RunFrame();
            if (!Application.IsQuitting)
            {
                return;
            }
            HasQuit = true;
            DG.Tweening.DOTween.KillAll();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Object.DestroyImmediate(root);
            }
            ProjectContext.DestroyInstance();
            PlayerLoop.Reset();
        }

        /// <summary>Types a command into the developer console's input field and submits it; returns what the console printed.</summary>
        public static string Console(string command)
        {
            DebugManager debug = Object.FindObjectOfType<DebugManager>(true);
            if (debug == null)
            {
                return "The developer console is not in this scene.\n";
            }
            TMP_InputField input = (TMP_InputField)Prefabs.GetField(debug, "_consoleInput");
            TMP_Text log = (TMP_Text)Prefabs.GetField(debug, "_consoleLog");
            string before = log.text ?? "";
            input.text = "";
            input.ActivateInputField();
            foreach (char c in command)
            {
                input.Append(c);
            }
            try
            {
                input.OnSubmit(null);
            }
            catch (Exception e)
            {
                // Unity's event system logs an exception thrown by a UI handler and goes on.
                Debug.LogException(e);
            }
            RunFrame();
            string after = log.text ?? "";
            return after.StartsWith(before, StringComparison.Ordinal) ? after.Substring(before.Length) : after;
        }

        /// <summary>Destroys everything (project context, scenes, objects) and forgets a quit and what analytics recorded, so a test can boot again.</summary>
        public static void Shutdown()
        {
            DG.Tweening.DOTween.KillAll();
            ProjectContext.DestroyInstance();
            PlayerLoop.Reset();
            Placeholders.Reset();
            Application.ResetQuit();
            Unity.Services.Analytics.AnalyticsService.Reset();
            Project = null;
            HasQuit = false;
        }

        private static bool SceneContextReady()
        {
            SceneContext context = Object.FindObjectOfType<SceneContext>();
            return context != null && context.IsInitialized;
        }
    }
}
