using Game.Databases.Upgrades;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The build menu's parts: the button to its buildings state, its categories (the main one holds a button for each
    /// of the others, which hold the buy buttons; each shows its content in its Show state), the back button, and the
    /// state toggles (furnished or unfurnished buildings, demolishing).
    /// </summary>
    public static class BuildMenuPrefabs
    {
        /// <summary>
        /// The main category (shown when the Buildings button sets that build mode state) and its two categories, the
        /// buildings (the cage enclosures, the washing and healing buildings, the kittens' and puppies' buildings and the
        /// stable furnished, with their shells as the unfurnished choice; the runs, the horse run too) and the furniture and
        /// modules the data lists.
        /// </summary>
        public static void Categories(BuildModeCategoryManager menu, RectTransform panel)
        {
            SetBuildModeState state = Prefabs.Child<SetBuildModeState>(panel.gameObject, "Buildings Mode Button");
            Prefabs.SetField(state, "_buildModeState", BuildModeState.Buildings);
            state.gameObject.AddComponent<Button>().onClick.AddListener(state.SetState);
            CategoryObject main = Category(panel, "Categories");
            CategoryObject buildings = Category(panel, "Buildings");
            CategoryObject furniture = Category(panel, "Furniture");
            foreach (CategoryObject category in new[] { buildings, furniture })
            {
                Button button = Prefabs.Child<Button>(main.Content.gameObject, category.name + " Button");
                button.gameObject.AddComponent<BuildModeCategoryButton>();
                Prefabs.SetField(button.GetComponent<BuildModeCategoryButton>(), "_category", category);
                Prefabs.SetField(category, "_button", button);
            }
            foreach (ItemID id in new[] { ItemID.Building_CatCagesLevel1, ItemID.Building_DogCagesLevel1, ItemID.Building_CatRunLevel1, ItemID.Building_DogRunLevel1,
                ItemID.Building_Stablelvl1, ItemID.Building_WashingLevel1, ItemID.Building_HealingLevel1, ItemID.Building_KittensBuildinglvl1,
                ItemID.Building_PuppyBuildinglvl1, ItemID.Building_HorseFreeRunlvl1 })
            {
                BuyButton(buildings, Prefabs.Building(id, null, true), Resources.Load<GameObject>("Prefabs/" + id).GetComponent<Placeable>());
            }
            foreach (ItemID id in new[] { ItemID.Furniture_CatCageLevel1, ItemID.Furniture_DogCageLevel1, ItemID.Other_DroneLandingPad,
                ItemID.Furniture_FeedTrough, ItemID.Furniture_WateringTrough, ItemID.Furniture_HorseBoxlvl1, ItemID.Furniture_WashingPadlingPool, ItemID.Sink,
                ItemID.Medical_SurgeryTable, ItemID.Furniture_PhotoStation, ItemID.Furniture_KittenPlaypenlvl1, ItemID.Furniture_PuppyPlaypenlvl1 })
            {
                Placeable item = Resources.Load<GameObject>("Prefabs/" + id).GetComponent<Placeable>();
                BuyButton(furniture, item, item);
            }
            Prefabs.SetField(menu, "_mainCategory", main);
            Prefabs.SetField(menu, "_mainCategories", new System.Collections.Generic.List<CategoryObject> { main });
            Prefabs.SetField(menu, "_mainContent", panel);
            Button back = Prefabs.Button(panel.gameObject, "Back Button", () => menu.SwitchTo());
            Prefabs.SetField(menu, "_backButton", back.gameObject.AddComponent<Animator>());
        }

        /// <summary>A category: its content (shown in the Show state, hidden in the Hide state) and its animator.</summary>
        private static CategoryObject Category(RectTransform panel, string name)
        {
            CategoryObject category = Prefabs.Child<CategoryObject>(panel.gameObject, name);
            category.Content = Prefabs.Child<Transform>(category.gameObject, "Content");
            category.Content.gameObject.SetActive(false);
            Prefabs.SetField(category, "_animator", category.gameObject.AddComponent<Animator>());
            category.gameObject.AddComponent<BuildMenuClips>().SetContent(category.Content.gameObject);
            category.gameObject.AddComponent<AnimatorClips>()
                .AddState("Show", (0f, nameof(BuildMenuClips.ShowMenu)))
                .AddState("Hide", (0f, nameof(BuildMenuClips.HideMenu)));
            return category;
        }

        /// <summary>A buy button: its Button (OnClick: Buy), the canvas group that enables it and its own add-on marks.</summary>
        public static BuildModeBuyButton BuyButton(CategoryObject category, Placeable item, Placeable notFurnished)
        {
            BuildModeBuyButton button = Prefabs.Child<BuildModeBuyButton>(category.Content.gameObject, "Buy " + item.name);
            Prefabs.SetField(button, "_itemToBuy", item);
            Prefabs.SetField(button, "_itemToBuyNotFurnished", notFurnished);
            Prefabs.SetField(button, "_group", button.gameObject.AddComponent<CanvasGroup>());
            Prefabs.SetField(button, "_showDLCObjects", Prefabs.Child<ShowDLCObjects>(button.gameObject, "DLC"));
            button.gameObject.AddComponent<Button>().onClick.AddListener(button.Buy);
            return button;
        }

        /// <summary>
        /// The state toggles: furnished buildings (on) and unfurnished ones in one group, so that either turns the other
        /// off; demolishing on its own; the animator that shows the demolishing state.
        /// </summary>
        public static ToggleBuildModeStateButtons StateButtons(BuildModeCategoryManager menu)
        {
            ToggleBuildModeStateButtons buttons = Prefabs.Child<ToggleBuildModeStateButtons>(menu.gameObject, "State Buttons");
            GameObject root = buttons.gameObject;
            Prefabs.SetField(buttons, "_animator", root.AddComponent<Animator>());
            ToggleGroup group = root.AddComponent<ToggleGroup>();
            Prefabs.SetField(buttons, "_toggleGroup", group);
            Toggle furnished = Prefabs.Child<Toggle>(root, "Furnished Toggle");
            furnished.SetIsOnWithoutNotify(true);
            furnished.group = group;
            Prefabs.SetField(buttons, "_furnishedBuildingsToggle", furnished);
            Prefabs.SetField(buttons, "_furnishedBuildingsLocalize", furnished.gameObject.AddComponent<Localize>());
            Prefabs.Child<Toggle>(root, "Unfurnished Toggle").group = group;
            Prefabs.SetField(buttons, "_demolishToggle", Prefabs.Child<Toggle>(root, "Demolish Toggle"));
            return buttons;
        }
    }
}
