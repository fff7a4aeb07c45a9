using Game.Databases.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The main menu's panels: the menu's buttons (a new game with a cat or a dog, the settings, Exit, and the links),
    /// the shelter-name field, the first-launch notices (the warning and the analytics acceptance, each closed by its
    /// Hide clip), the add-on store buttons, and the language buttons with a label from the translation sheet the CSV
    /// LanguageManager reads.
    /// </summary>
    public static class MenuPanels
    {
        public static void Compose(Scenes.SceneKit scene, MainMenuUI menu, Settings settings)
        {
            ShelterName(scene);
            Warning(scene);
            AnalyticsAcceptance(scene);
            GameObject stores = new GameObject("DLC Stores");
            Store(stores, DLCName.KittensAndPuppies, menu.PuppiesAndKittensDLC);
            Store(stores, DLCName.Horses, menu.HorsesDLC);
            Prefabs.Button(menu.gameObject, "New Game Cat Button", menu.StartDemoWithCat);
            Prefabs.Button(menu.gameObject, "New Game Dog Button", menu.StartDemoWithDog);
            Prefabs.Button(menu.gameObject, "Settings Button", settings.Open);
            Prefabs.Button(menu.gameObject, "Exit Button", menu.Exit);
            GameObject links = Prefabs.Child<Transform>(menu.gameObject, "Links").gameObject;
            Prefabs.Button(links, "Whishlist Button", menu.Whishlist);
            Prefabs.Button(links, "Survey Button", menu.Survey);
            Prefabs.Button(links, "Discord Button", menu.Discord);
            Prefabs.Button(links, "Steam Button", menu.Steam);
            Prefabs.Button(links, "Twitter Button", menu.Twitter);
            Prefabs.Button(links, "Facebook Button", menu.Facebook);
            Prefabs.Button(links, "Mail Button", menu.Mail);
            Languages();
        }

        /// <summary>The name field of a new shelter: each change is stored for the game to take (an empty one falls back to the default name).</summary>
        private static AnimalShelterNameOnStartController ShelterName(Scenes.SceneKit scene)
        {
            AnimalShelterNameOnStartController name = scene.Add<AnimalShelterNameOnStartController>("Shelter Name");
            TMP_InputField field = Prefabs.Child<TMP_InputField>(name.gameObject, "Name Field");
            field.onValueChanged.AddListener(_ => name.ValueChanged());
            Prefabs.SetField(name, "_inputFiled", field);
            return name;
        }

        /// <summary>The warning shown on the first start: OK plays its Hide clip, which closes it.</summary>
        private static Warning Warning(Scenes.SceneKit scene)
        {
            Warning warning = scene.Add<Warning>("Warning");
            Prefabs.UnscaledAnimator(warning);
            warning.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(global::Warning.Close)));
            Prefabs.Button(warning.gameObject, "OK Button", warning.StartHide);
            return warning;
        }

        /// <summary>The analytics consent asked on the first start: Accept or Decline, then its Hide clip closes it.</summary>
        private static AnalyticsAcceptancePanel AnalyticsAcceptance(Scenes.SceneKit scene)
        {
            AnalyticsAcceptancePanel panel = scene.Add<AnalyticsAcceptancePanel>("Analytics Acceptance Panel");
            Prefabs.UnscaledAnimator(panel);
            panel.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(AnalyticsAcceptancePanel.Close)));
            Prefabs.Button(panel.gameObject, "Accept Button", panel.Accept);
            Prefabs.Button(panel.gameObject, "Decline Button", panel.Decline);
            return panel;
        }

        /// <summary>
        /// An add-on's store button, under a DLCBlockButton that hides it once the add-on is owned (no button on the
        /// block or its parent: one not owned stays as it is).
        /// </summary>
        private static DLCBlockButton Store(GameObject stores, DLCName dlc, UnityAction open)
        {
            DLCBlockButton block = Prefabs.Child<DLCBlockButton>(stores, dlc + " Store");
            Prefabs.SetField(block, "DLC", dlc);
            Prefabs.SetField(block, "_disableIfDLCPresent", true);
            Prefabs.Button(block.gameObject, "Store Button", open);
            return block;
        }

        /// <summary>One button for each language of the translation sheet, and a label showing its "KEY" row (the language's name).</summary>
        private static void Languages()
        {
            GameObject languages = new GameObject("Languages");
            foreach (Languages language in new[] { Game.Databases.Upgrades.Languages.ENGLISH, Game.Databases.Upgrades.Languages.POLISH, Game.Databases.Upgrades.Languages.RUS })
            {
                ChangeLanguageButton button = Prefabs.Child<ChangeLanguageButton>(languages, language + " Button");
                button.gameObject.AddComponent<Button>();
                Prefabs.SetField(button, "_language", language);
            }
            UIText label = Prefabs.Child<UIText>(languages, "Language Label");
            label.gameObject.AddComponent<Text>();
            Prefabs.SetField(label, "_textKey", "KEY");
        }
    }
}
