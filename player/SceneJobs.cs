using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// More of the scenes' objects that run jobs: the settings' key rebinding (KeybindingsSystem with a rebind button
    /// for each action a player can rebind here), the music player (music, short jingles, ambience), the HUD's pieces,
    /// the clouds, the shadow quality, the scene loader's screens, the buildings' interiors, the monitor wall and the
    /// shelter's sign. What is art or scene data gets placeholders.
    /// </summary>
    public static class SceneJobs
    {
        /// <summary>What the shelter holds besides SceneManagers.Shelter.</summary>
        public static void Shelter(Scenes.SceneKit scene)
        {
            Keybindings();
            MusicPlayer(scene);
            Hud(scene);
            Clouds(scene);
            scene.Add(typeof(ShadowManager), typeof(SceneLoader));
            InteriorDisablers();
            MonitorWall monitor = scene.Add<MonitorWall>("Monitor Wall");
            monitor.Pickable = false;
            monitor.Clickable = true;
            ShelterSign(scene);
        }

        /// <summary>The shelter's sign board: its text shows the shelter's name (SignController).</summary>
        public static SignController ShelterSign(Scenes.SceneKit scene)
        {
            SignController sign = scene.Add<SignController>("Shelter Sign");
            Prefabs.SetField(sign, "text", Prefabs.Child<TextMeshProUGUI>(sign.gameObject, "Text"));
            return sign;
        }

        /// <summary>
        /// The interiors of the scene's buildings (the starting enclosures): each location hides its props and light
        /// while the camera is outside, its doors are shut and the build mode is off (blank props and light).
        /// </summary>
        public static void InteriorDisablers()
        {
            foreach (Building building in Object.FindObjectsOfType<Building>(true))
            {
                foreach (Location location in building.Locations)
                {
                    if (location.GetComponent<InteriorDisabler>() == null)
                    {
                        InteriorDisabler interior = location.gameObject.AddComponent<InteriorDisabler>();
                        Prefabs.SetField(interior, "_light", Prefabs.Child<Light>(location.gameObject, "Light").gameObject);
                        Prefabs.SetField(interior, "_props", Prefabs.Child<Transform>(location.gameObject, "Props").gameObject);
                    }
                }
            }
        }

        /// <summary>The clouds around the camera (ToggleCloudsEvent turns their parts on and off): one blank part.</summary>
        public static Clouds Clouds(Scenes.SceneKit scene)
        {
            Clouds clouds = scene.Add<Clouds>("Clouds");
            Prefabs.SetField(clouds, "_objects", new List<GameObject> { Prefabs.Child<Transform>(clouds.gameObject, "Cloud Layer").gameObject });
            return clouds;
        }

        /// <summary>The HUD's pieces that follow the game's signals (animal warnings, e-mails, missions, tooltips, the build mode's).</summary>
        public static void Hud(Scenes.SceneKit scene)
        {
            scene.Add(typeof(HUDAnimalWarnings), typeof(HUDEmails), typeof(HUDMissions), typeof(ProgressBar),
                typeof(TooltipsController), typeof(BuildModeTooltips), typeof(ExpandSystemUI), typeof(BuildGrid));
        }

        /// <summary>What the main menu holds besides SceneManagers.Menu.</summary>
        public static void Menu(Scenes.SceneKit scene)
        {
            Keybindings();
        }

        /// <summary>
        /// The settings panel's key rebinding: a KeybindingsSystem with one rebind button (its label a child) for each
        /// action listed, on their action references.
        /// </summary>
        public static KeybindingsSystem Keybindings()
        {
            Settings settings = Object.FindObjectOfType<Settings>();
            PlayerInput input = Object.FindObjectOfType<PlayerInput>();
            KeybindingsSystem keys = Prefabs.Child<KeybindingsSystem>((GameObject)Prefabs.GetField(settings, "_content"), "Keybindings");
            foreach (string action in new[] { "Player/Interact", "Player/Interact Secondary", "Player/Run", "Player/Crouch" })
            {
                InputAction found = input.actions.FindAction(action, false);
                if (found == null)
                {
                    continue;
                }
                RebindButton button = Prefabs.Child<RebindButton>(keys.gameObject, "Rebind " + action);
                button.gameObject.AddComponent<Button>();
                Prefabs.Child<TextMeshProUGUI>(button.gameObject, "Label");
                Prefabs.SetField(button, "_actions", new List<InputActionReference> { InputActionReference.Create(found) });
                Prefabs.SetField(button, "_allowTheSameBinding", new List<InputActionReference>());
            }
            return keys;
        }

        /// <summary>The music player: its three audio sources (music, short, ambience).</summary>
        public static MusicPlayer MusicPlayer(Scenes.SceneKit scene)
        {
            MusicPlayer music = scene.Add<MusicPlayer>("Music Player");
            Prefabs.SetField(music, "_music", Prefabs.Child<AudioSource>(music.gameObject, "Music"));
            Prefabs.SetField(music, "_short", Prefabs.Child<AudioSource>(music.gameObject, "Short"));
            Prefabs.SetField(music, "_ambience", Prefabs.Child<AudioSource>(music.gameObject, "Ambience"));
            return music;
        }
    }
}
