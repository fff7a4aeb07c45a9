using System.Collections.Generic;
using Game.Databases.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the shelter (Main) holds for the edition and the session: the analytics listeners (each sends its events
    /// to the AnalyticsManager; the session totals when the game ends), the Prologue (it turns itself off outside the
    /// prologue edition) and the thank-you popup, the popup system's final popup, shown when the prologue ends.
    /// </summary>
    public static class PrologueAndAnalytics
    {
        public static void Compose(Scenes.SceneKit scene)
        {
            GameObject analytics = new GameObject("Analytics");
            analytics.AddComponent<AnalyticsAdoption>();
            analytics.AddComponent<AnalyticsBuildMode>();
            analytics.AddComponent<AnalyticsCareerLvUps>();
            analytics.AddComponent<AnalyticsLanguages>();
            analytics.AddComponent<AnalyticsPlayWithPets>();
            analytics.AddComponent<AnalyticsSessionTime>();
            analytics.AddComponent<AnalyticsTestVersionStart>();
            analytics.AddComponent<AnalyticsWashingStation>();

            // At the prologue's end everything is locked but the starting food and the cat and dog cages.
            Prologue prologue = scene.Add<Prologue>("Prologue");
            Prefabs.SetField(prologue, "_itemsToShowInShop", new List<ItemID> { ItemID.Food_Cat_Food_lvl1, ItemID.Food_Dog_Food_lvl1 });
            Prefabs.SetField(prologue, "_modulesToShowInBuildMode", new List<ItemID> { ItemID.Building_CatCagesLevel1, ItemID.Building_DogCagesLevel1 });

            ThankYouPopup(scene);
        }

        /// <summary>
        /// The thank-you popup (shown, it pauses the game): what it shows when playing as a dog or a cat, its play-again
        /// and menu buttons, its wishlist, Discord and survey links, the loading screen with its bar and text. It is the
        /// popup system's last popup, a final one (the exit key does not close it), queued by the prologue's end
        /// (PlayerAction.PrologueFinished).
        /// </summary>
        private static ThankYouPopup ThankYouPopup(Scenes.SceneKit scene)
        {
            ThankYouPopup popup = scene.Add<ThankYouPopup>("Thank You Popup");
            GameObject root = popup.gameObject;
            Prefabs.SetField(popup, "_currentlyPlayingAsDog", new[] { Prefabs.Child<Transform>(root, "Playing As Dog").gameObject });
            Prefabs.SetField(popup, "_currentlyPlayingAsCat", new[] { Prefabs.Child<Transform>(root, "Playing As Cat").gameObject });
            Prefabs.Button(root, "Play Again As Cat Button", popup.PlayAgainAsCat);
            Prefabs.Button(root, "Play Again As Dog Button", popup.PlayAgainAsDog);
            Prefabs.Button(root, "Main Menu Button", popup.GoToMainMenu);
            Prefabs.Button(root, "Wishlist Button", popup.Whishlist);
            Prefabs.Button(root, "Discord Button", popup.Discord);
            Prefabs.Button(root, "Survey Button", popup.Survey);
            GameObject loading = Prefabs.Child<Transform>(root, "Loading Screen").gameObject;
            Prefabs.SetField(popup, "_sceneLoadingScreen", loading);
            Prefabs.SetField(popup, "_progressSlider", Prefabs.Child<Slider>(loading, "Progress"));
            Prefabs.SetField(popup, "_loadingText", Prefabs.Child<TextMeshProUGUI>(loading, "Loading Text"));
            loading.SetActive(false);
            root.SetActive(false);

            HelpPopups.Final(Object.FindObjectOfType<PopupSystem>(), root, PlayerAction.PrologueFinished);
            return popup;
        }
    }
}
