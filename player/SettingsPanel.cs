using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// More of the settings panel (menu and pause menu): its sliders with the ranges their settings take, its Apply,
    /// Cancel and Default buttons, the gameplay customisation window with its Easy and Hard presets, and the
    /// analytics opt-out with its are-you-sure panel.
    /// </summary>
    public static class SettingsPanel
    {
        /// <summary>
        /// Each slider and its range: volumes 0..1 (shown as percent), the field of view in degrees, the shadow distance
        /// as HDRP takes it (0.1..55, 0.1 while shadows are off), contrast and saturation as HDRP's colour adjustments
        /// (-100..100), the cursor size from 1 (hidden) up, the sensitivities around their default of 1.
        /// </summary>
        private static readonly (string field, float min, float max)[] Sliders =
        {
            ("_effectVolumeSlider", 0f, 1f), ("_musicVolumeSlider", 0f, 1f), ("_fieldOfView", 40f, 100f),
            ("_mouseSensivitySlider", 0.1f, 2f), ("_gamepadMouseSensivitySlider", 0.1f, 2f), ("_gamepadLookSensivitySlider", 0.1f, 2f),
            ("_shadowDistance", 0.1f, 55f), ("_contrast", -100f, 100f), ("_saturation", -100f, 100f), ("_postExposure", -2f, 2f),
            ("_centerCursorSize", 1f, 3f), ("_sensivityDuringInteractionMultiplier", 0.1f, 2f),
            ("_cameraSpeedDuringInteractionMutiplier", 0.1f, 2f), ("_gamepadInteractionSensivity", 0.1f, 2f)
        };

        public static void Compose(Settings settings)
        {
            GameObject root = (GameObject)Prefabs.GetField(settings, "_content");
            foreach ((string field, float min, float max) in Sliders)
            {
                Slider slider = Prefabs.Child<Slider>(root, field.TrimStart('_'));
                slider.minValue = min;
                slider.maxValue = max;
                Prefabs.SetField(settings, field, slider);
            }
            Prefabs.Button(root, "Apply Button", settings.ApplyChanges);
            Prefabs.Button(root, "Cancel Button", settings.Cancel);
            Prefabs.Button(root, "Default Button", settings.SetDefaultSettings);
            Prefabs.SetField(settings, "_customizationWindow", CustomizationWindow(root));
            AnalyticsOptOut(root);
        }

        /// <summary>
        /// The gameplay customisation window: the cheat toggles, the preset buttons, Save and Cancel, and the advanced
        /// panel with the four multiplier sliders (steps 1..40 stand for 0.1..4) and their labels, which the Advanced
        /// button shows (the window shows that button in the full edition's main menu only). Easy halves the needs'
        /// decay and the prices and gives half as much again in grants; Hard doubles the decay, halves the grants and
        /// raises the prices by half; both keep the missions and popups on.
        /// </summary>
        private static GameplayCustomizationWindow CustomizationWindow(GameObject settings)
        {
            GameplayCustomizationWindow window = Prefabs.Child<GameplayCustomizationWindow>(settings, "Gameplay Customization");
            GameObject root = window.gameObject;
            GameObject advanced = Prefabs.Hidden(root, "Advanced");
            Button advancedButton = Prefabs.Button(root, "Advanced Button", () => advanced.SetActive(true));
            advancedButton.gameObject.SetActive(false);
            Prefabs.SetField(window, "_advancedButton", advancedButton);
            Prefabs.SetField(window, "_achievementIcon", Prefabs.Child<Transform>(root, "Achievements Off Icon").gameObject);
            foreach (string field in new[] { "_infiniteMoney", "_maxReputation", "_showMissions", "_popups" })
            {
                Prefabs.SetField(window, field, Prefabs.Child<Toggle>(root, field.TrimStart('_')));
            }
            foreach (string field in new[] { "_needChange", "_baseGrants", "_bonusGrants", "_price" })
            {
                Slider slider = Prefabs.Child<Slider>(advanced, field.TrimStart('_'));
                slider.minValue = 1f;
                slider.maxValue = 40f;
                Prefabs.SetField(window, field, slider);
                Prefabs.SetField(window, field + "Value", Prefabs.Child<TextMeshProUGUI>(slider.gameObject, "Value"));
            }
            Preset(window, "_easy", 0.5f, 1.5f, 1.5f, 0.5f);
            Preset(window, "_hard", 2f, 0.5f, 0.5f, 1.5f);
            Prefabs.Button(root, "Easy Button", window.SetEasyDifficulty);
            Prefabs.Button(root, "Default Button", window.SetDefaultDifficulty);
            Prefabs.Button(root, "Hard Button", window.SetHardDifficulty);
            Prefabs.Button(root, "Save Button", window.Save);
            Prefabs.Button(root, "Cancel Button", window.CancelChanges);
            return window;
        }

        private static void Preset(GameplayCustomizationWindow window, string field, float needChange, float baseGrants, float bonusGrants, float price)
        {
            object preset = Prefabs.GetField(window, field);
            Prefabs.SetField(preset, "NeedChangeMultiplier", needChange);
            Prefabs.SetField(preset, "BaseGrantsMultiplier", baseGrants);
            Prefabs.SetField(preset, "BonusGrantsMultiplier", bonusGrants);
            Prefabs.SetField(preset, "PriceMultiplier", price);
        }

        /// <summary>The analytics opt-out: its button opens the are-you-sure panel, whose Yes opts out and No closes it.</summary>
        private static AnalyticsOptOutPanel AnalyticsOptOut(GameObject settings)
        {
            AnalyticsOptOutPanel panel = Prefabs.Child<AnalyticsOptOutPanel>(settings, "Analytics Opt Out");
            Prefabs.SetField(panel, "_optOutButton", Prefabs.Button(panel.gameObject, "Opt Out Button", panel.OpenAreYouSurePanel));
            GameObject sure = Prefabs.Hidden(panel.gameObject, "Are You Sure Panel");
            Prefabs.SetField(panel, "_areYouSurePanel", sure);
            Prefabs.Button(sure, "Yes Button", panel.OptOut, () => sure.SetActive(false));
            Prefabs.Button(sure, "No Button", () => sure.SetActive(false));
            return panel;
        }
    }
}
