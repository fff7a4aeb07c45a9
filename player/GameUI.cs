using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VisualDebug;

namespace Player
{
    /// <summary>
    /// The gameplay scenes' UI root: a screen canvas the size of the screen, which the developer console's toggle_ui
    /// turns on and off (DebugManager._ui), holding the sound indicators (SoundIndicatorsController: the indicator prefab with its
    /// marker and icon, a blank sprite for each importance and animal) and the animals' mouth-sound clip that shows
    /// them. And the visual console's window prefab.
    /// </summary>
    public static class GameUI
    {
        public static void Build(Scenes.SceneKit scene)
        {
            RectTransform rect = scene.Add<RectTransform>("UI");
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            Canvas canvas = rect.gameObject.AddComponent<Canvas>();
            SoundIndicators(canvas);
            Prefabs.SetField(Object.FindObjectOfType<DebugManager>(), "_ui", canvas.gameObject);
        }

        private static SoundIndicatorsController SoundIndicators(Canvas canvas)
        {
            SoundIndicatorsController indicators = Object.FindObjectOfType<SoundIndicatorsController>();
            indicators.transform.SetParent(canvas.transform, false);
            Prefabs.SetField(indicators, "_uiCanvas", canvas);

            SoundIndicator indicator = Prefabs.New<SoundIndicator>("Sound Indicator");
            GameObject images = Prefabs.Child<Transform>(indicator.gameObject, "Images").gameObject;
            Prefabs.SetField(indicator, "_imagesParent", images);
            Prefabs.SetField(indicator, "_indicatorImage", Prefabs.Child<Image>(images, "Marker"));
            Prefabs.SetField(indicator, "_iconImage", Prefabs.Child<Image>(images, "Icon"));
            Prefabs.SetField(indicators, "_soundIndicatorPrefab", indicator);

            SoundIndicatorImagesDatabase markers = ScriptableObject.CreateInstance<SoundIndicatorImagesDatabase>();
            foreach (IndicatorImportance importance in System.Enum.GetValues(typeof(IndicatorImportance)))
            {
                markers.SoundIndicatorImages.Add(new SoundIndicatorImage { Importance = importance, Image = Prefabs.BlankSprite(importance + " Marker") });
            }
            Prefabs.SetField(indicators, "_soundIndicatorImagesDatabase", markers);
            SoundIndicatorIconsDatabase icons = ScriptableObject.CreateInstance<SoundIndicatorIconsDatabase>();
            foreach (IndicatorType type in System.Enum.GetValues(typeof(IndicatorType)))
            {
                icons.SoundIndicatorIcons.Add(new SoundIndicatorIcon { Type = type, Icon = Prefabs.BlankSprite(type + " Icon") });
            }
            Prefabs.SetField(indicators, "_soundIndicatorIconsDatabase", icons);
            return indicators;
        }

        /// <summary>
        /// An animal's mouth-sound clip (its AI sets the MouthSound trigger now and then): its event makes the animal's
        /// sound (AnimalSound, beside the Animator), which shows its sound indicator.
        /// </summary>
        public static void MouthSoundClip(GameObject animal)
        {
            animal.AddComponent<AnimatorClips>().Add("MouthSound", (0.2f, nameof(AnimalSound.RandomMouthSound)));
        }

        /// <summary>The visual console's window (shown while open): the list of function buttons, the button prefab with its label, the monitor text.</summary>
        public static VisualConsoleUI VisualConsole()
        {
            VisualConsoleUI console = Prefabs.New<VisualConsoleUI>("Visual Console");
            GameObject root = Prefabs.Child<Transform>(console.gameObject, "Window").gameObject;
            Prefabs.SetField(console, "_root", root);
            Prefabs.SetField(console, "_functionsParent", Prefabs.Child<Transform>(root, "Functions"));
            Button button = Prefabs.New<Button>("Function Button");
            Prefabs.Child<TextMeshProUGUI>(button.gameObject, "Label");
            Prefabs.SetField(console, "_functionButtonPrefab", button);
            Prefabs.SetField(console, "_monitorText", Prefabs.Child<TextMeshProUGUI>(root, "Monitor"));
            return console;
        }
    }
}
