/*
 * Builds the "Main Menu" scene and gives helpers that drive its load panel. Build creates a
 * SceneKit with the menu's installers, then adds the basics, input, fade, the menu UI with its
 * panels and managers, the music, and a load panel that starts hidden. It ends with Run once every
 * object exists. SelectSave and ClickLoad act on that panel after it is open and its entries are
 * listed: first a save is chosen, then Load is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// "Main Menu" (build index 1): MainMenuInstaller with the installers whose signals the menu fires (input,
    /// fade, gameplay events, notifications), and the menu's own objects.
    /// </summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            SceneKit scene = new SceneKit();
            scene.Install<MainMenuInstaller>()
                .Install<InputInstaller>()
                .Install<FadeOutInstaller>()
                .Install<GameplayEventsInstaller>()
                .Install<ToolTipsInstaller>();
            // Adds the EventSystem, the tagged main camera and the post-process volume with its
            // HDRP overrides.
            scene.AddBasics();

            Prefabs.InputController(scene);
            scene.Add<SceneFade>("Fade");

            MainMenuUI menu = scene.Add<MainMenuUI>("Main Menu UI");
            Prefabs.SetField(menu, "_mainSceneName", SceneName.Main);
            MenuPanels.Compose(scene, menu, Prefabs.Settings(scene));
            SceneManagers.Menu(scene);

            MainMenuMusicController music = scene.Add<MainMenuMusicController>("Music");
            music.gameObject.AddComponent<AudioSource>();
            // A single music entry for the Basic edition, playing the Resources clip
            // "Audio/Blank".
            Prefabs.SetField(music, "_musics", new List<MainMenuMusicController.Music> { new MainMenuMusicController.Music { AudioClips = new[] { Resources.Load<AudioClip>("Audio/Blank") }, Dlc = DLCName.Basic } });

            SaveLoadGamePanel load = scene.Add<SaveLoadGamePanel>("Load Game Panel");
            // Starts inactive; the Load Game Button's handler below activates it.
            load.gameObject.SetActive(false);
            load.gameObject.AddComponent<Animator>();
            // The Hide clip fires Close 0.3 s in.
            load.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(SaveLoadGamePanel.Close)));
            Prefabs.Button(menu.gameObject, "Load Game Button", () => load.gameObject.SetActive(true));
            Prefabs.SetField(load, "_loadPanel", true);
            Prefabs.SetField(load, "_filePanelPrefab", Prefabs.SaveFilePanel());
            Prefabs.SetField(load, "_filesParent", Prefabs.Child<ToggleGroup>(load.gameObject, "Files"));
            Button loadButton = Prefabs.Button(load.gameObject, "Load Button", load.LoadGameButton);
            Prefabs.SetField(load, "_loadButton", loadButton);
            Button deleteButton = Prefabs.Button(load.gameObject, "Delete Button", load.DeleteButton);
            Prefabs.SetField(load, "_deleteButton", deleteButton);

            // Called last, so the placeholder fill reaches every root added above.
            scene.Run();
        }

        /// <summary>Selects the listed save of that name in the (open) load panel, as clicking its entry would.</summary>
        public static bool SelectSave(SaveLoadGamePanel panel, string save)
        {
            // GetComponentsInChildren without includeInactive skips entries under inactive
            // objects, so the panel must be open.
            foreach (SaveFilePanel file in panel.GetComponentsInChildren<SaveFilePanel>())
            {
                if (file.SaveFileName == save)
                {
                    // Setting isOn raises the toggle's onValueChanged just as a click would; the
                    // first matching entry wins and any duplicates after it are ignored.
                    file.GetComponent<Toggle>().isOn = true;
                    return true;
                }
            }
            // Returns false when no listed entry has that name, including when the panel lists
            // none.
            return false;
        }

        /// <summary>Clicks the panel's Load button.</summary>
        public static void ClickLoad(SaveLoadGamePanel panel)
        {
            ((Button)Prefabs.GetField(panel, "_loadButton")).onClick.Invoke();
        }
    }
}
