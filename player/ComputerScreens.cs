using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The computer's screens that run jobs from its buttons and the signals they subscribe to: the shelter's name
    /// (shown, and changed through its panel), the computer's error and info messages, the list of the player's done
    /// actions (its text). Children of the computer, so
    /// its context injects them; what is art gets placeholders.
    /// </summary>
    public static class ComputerScreens
    {
        public static void Add(GameObject computer)
        {
            ChangeShelterName(computer);
            ErrorMessage(computer);
            ShelterInfo(computer);
            ComputerDoneActionsScreen doneActions = Prefabs.Child<ComputerDoneActionsScreen>(computer, "Done Actions Screen");
            Prefabs.SetField(doneActions, "_text", Prefabs.Child<Text>(doneActions.gameObject, "Text"));
            PhotosList(computer);
            Prefabs.Child<ComputerOfferForAdoptionScreen>(computer, "Offer For Adoption Screen");
            HelpPopups.Encyclopedia(computer);
            Leaderboard(computer);
            Prefabs.Child<LeaderboardLeaguesDisplay>(computer, "Leagues");
        }

        /// <summary>The shelters' ranking: the entry prefab (points, name, place, icon, highlight) and the layout it fills.</summary>
        public static Leaderboard Leaderboard(GameObject computer)
        {
            Leaderboard board = Prefabs.Child<Leaderboard>(computer, "Leaderboard");
            LeaderboardPanel panel = Prefabs.New<LeaderboardPanel>("Leaderboard Panel");
            Placeholders.FillHierarchy(panel.gameObject);
            Prefabs.SetField(board, "_panelPref", panel);
            Prefabs.SetField(board, "_layout", Prefabs.Child<Transform>(board.gameObject, "Layout"));
            return board;
        }

        /// <summary>
        /// The shelter's summary screen (funds, cleanliness, reputation stars, the buildings available): its computer,
        /// five stars, an icon (a blank texture for the art) for each module function and the icon prefab.
        /// </summary>
        public static ComputerInfoAnimalShelter ShelterInfo(GameObject computer)
        {
            ComputerInfoAnimalShelter info = Prefabs.Child<ComputerInfoAnimalShelter>(computer, "Shelter Info Screen");
            GameObject root = info.gameObject;
            Prefabs.SetField(info, "_computer", computer.GetComponent<ComputerManager>());
            Transform stars = Prefabs.Child<Transform>(root, "Stars");
            for (int i = 0; i < 5; i++)
            {
                Prefabs.Child<ReputationStar>(stars.gameObject, "Star " + (i + 1));
            }
            Prefabs.SetField(info, "_starsParent", stars);
            Slider experience = Prefabs.Child<Slider>(Prefabs.Child<Transform>(root, "Reputation").gameObject, "Experience");
            Prefabs.SetField(info, "_experienceSlider", experience);
            Prefabs.SetField(info, "_reputationText", Prefabs.Child<TextMeshProUGUI>(experience.gameObject, "Reputation Text"));
            System.Collections.Generic.List<BuildingIconInfo> icons = new System.Collections.Generic.List<BuildingIconInfo>();
            foreach (Game.Databases.Upgrades.ModuleFunctionType function in System.Enum.GetValues(typeof(Game.Databases.Upgrades.ModuleFunctionType)))
            {
                icons.Add(new BuildingIconInfo { Function = function, Icon = new Texture2D(1, 1) });
            }
            Prefabs.SetField(info, "buildingIconInfo", icons);
            BuildingAvailableIcon icon = Prefabs.New<BuildingAvailableIcon>("Building Available Icon");
            Placeholders.FillHierarchy(icon.gameObject);
            Prefabs.SetField(info, "_buildingIconPrefab", icon);
            Prefabs.SetField(info, "_availableBuildingsLayout", Prefabs.Child<Transform>(root, "Available Buildings"));
            return info;
        }

        /// <summary>The photo gallery: the photo entry prefab (its picture and button) and the list it fills.</summary>
        public static ComputerPhotosList PhotosList(GameObject computer)
        {
            ComputerPhotosList photos = Prefabs.Child<ComputerPhotosList>(computer, "Photos Screen");
            ImagePanel panel = Prefabs.Panel<ImagePanel>("Image Panel");
            Prefabs.SetField(panel, "_image", panel.gameObject.AddComponent<Image>());
            Placeholders.FillHierarchy(panel.gameObject);
            Prefabs.SetField(photos, "_panel", panel.gameObject);
            Prefabs.SetField(photos, "_panelParent", Prefabs.Child<Transform>(photos.gameObject, "Photos"));
            return photos;
        }

        /// <summary>
        /// The shelter-name screen: the name label, the Change Name button that opens the panel (hidden until then)
        /// with the name field and its Apply button.
        /// </summary>
        public static ComputerChangeShelterNameController ChangeShelterName(GameObject computer)
        {
            ComputerChangeShelterNameController screen = Prefabs.Child<ComputerChangeShelterNameController>(computer, "Shelter Name Screen");
            GameObject root = screen.gameObject;
            Prefabs.SetField(screen, "_shelterName", Prefabs.Child<TextMeshProUGUI>(root, "Shelter Name"));
            Prefabs.Button(root, "Change Name Button", screen.ChangeNameButton);
            GameObject panel = Prefabs.Child<Transform>(root, "Change Name Panel").gameObject;
            Prefabs.SetField(screen, "_changeNamePanel", panel);
            Prefabs.SetField(screen, "_shelterNameInput", Prefabs.Child<TMP_InputField>(panel, "Name Field"));
            Prefabs.Button(panel, "Apply Button", screen.ApplyNameButton);
            panel.SetActive(false);
            return screen;
        }

        /// <summary>The computer's message windows (SendComputerMessageEvent): the window prefab (text, background) and their parent.</summary>
        public static ComputerErrorMessage ErrorMessage(GameObject computer)
        {
            ComputerErrorMessage messages = Prefabs.Child<ComputerErrorMessage>(computer, "Error Messages");
            ComputerErrorNotificationScreen window = Prefabs.New<ComputerErrorNotificationScreen>("Notification Window");
            window.Text = Prefabs.Child<TextMeshProUGUI>(window.gameObject, "Text");
            window.BackgroundImage = window.gameObject.AddComponent<Image>();
            Prefabs.SetField(messages, "_notificationWindows", window.gameObject);
            Prefabs.SetField(messages, "_errorParent", Prefabs.Child<Transform>(messages.gameObject, "Windows"));
            Prefabs.SetField(messages, "_errorColor", Color.red);
            Prefabs.SetField(messages, "_normalColor", Color.white);
            return messages;
        }
    }
}
