using I2.Loc;
using Knife.HDRPOutline.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The scenes' managers that no installer binds but that run jobs from the signals they subscribe to: the mission
    /// chain (MissionController; StartCorrectMission starts it for a new game), the autosave, the pause menu with its
    /// save panel and help window, the confirmation dialogs (NotificationController) and the HUD's notification
    /// messages, the shelter's cleanliness inspections (DirtManager), the computer's notification screen and
    /// tutorial arrow, the achievement watchers, the player's save and load of its position, the prologue's
    /// take-in limit, and the game-over and animal-taken-away summaries. Buttons are wired to the handlers their inspector entries name.
    /// </summary>
    public static class SceneManagers
    {
        /// <summary>What the shelter (Main) holds besides the gameplay base (the tutorial missions run in a new game).</summary>
        public static void Shelter(Scenes.SceneKit scene)
        {
            MissionController missions = scene.Add<MissionController>("Mission Controller");
            missions.gameObject.AddComponent<AudioSource>();
            scene.Add<DirtManager>("Dirt Manager");
            GameObject computer = Object.FindObjectOfType<ComputerManager>().gameObject;
            TutorialArrow(computer);
            ComputerNotifications(computer);
            ComputerScreens.Add(computer);
            AchievementWatchers(scene);
            PlayerSaveLoad();
            scene.Add<AnimalsToTakeLimiter>("Animals To Take Limiter");
            GameOverSummary(scene);
            AnimalTakenAwaySummary(scene);
            SceneJobs.Shelter(scene);
        }

        /// <summary>
        /// The achievement watchers: each subscribes to the signals of its achievement or Steam stat (those with
        /// progress keep it in the save). QualityBuildingsAchievement's three names are set in the scene, which is not
        /// here: placeholder names keep the three achievements apart.
        /// </summary>
        public static void AchievementWatchers(Scenes.SceneKit scene)
        {
            GameObject root = new GameObject("Achievements");
            root.AddComponent<AdoptedAnimlasAchievement>();
            root.AddComponent<CleanlinessControllsAchievement>();
            root.AddComponent<DecorationAchievement>();
            root.AddComponent<DistanceTravelledAchievement>();
            root.AddComponent<EarningAchievement>();
            root.AddComponent<ExpandAchievement>();
            root.AddComponent<FullHouseAchievement>();
            root.AddComponent<FullHouseDLCAchievement>();
            root.AddComponent<OwnedPetsSimultanouslyAchievement>();
            root.AddComponent<PetAnimalsAchievement>();
            root.AddComponent<PhotoModelAchievement>();
            // Its three achievement names are scene data that is not here: placeholders named after their fields.
            QualityBuildingsAchievement quality = root.AddComponent<QualityBuildingsAchievement>();
            Prefabs.SetField(quality, "_threeBuildingsThirdLevelAchName", "Three Buildings Third Level");
            Prefabs.SetField(quality, "_developerAchName", "Developer");
            Prefabs.SetField(quality, "_stableMaxLevelBuildings", "Stable Max Level Buildings");
            root.AddComponent<QuickWashAchievement>();
            root.AddComponent<ReputationLevelAchievement>();
            root.AddComponent<ReputationMaxAchievement>();
            root.AddComponent<ShopaholicAchievement>();
            root.AddComponent<TakenInAnimalsAchievement>();
            root.AddComponent<TimeAchievements>();
            root.AddComponent<UsingLaserAchievement>();
            root.AddComponent<VetAchievement>();
        }

        /// <summary>
        /// On the player: saves its position, rotation, camera pitch and hold point, and restores them on a load
        /// (SecondLoadGameEvent). Its WrongPositionAntyBug (not on the start's player) is left to a placeholder.
        /// </summary>
        public static PlayerSaveLoad PlayerSaveLoad()
        {
            PlayerInfo player = Object.FindObjectOfType<PlayerInfo>();
            PlayerSaveLoad saveLoad = player.gameObject.AddComponent<PlayerSaveLoad>();
            Prefabs.SetField(saveLoad, "_fpsCamera", player.transform.Find("Player Camera"));
            Prefabs.SetField(saveLoad, "_mainCamera", GameObject.FindWithTag("MainCamera").transform);
            Prefabs.SetField(saveLoad, "_smoothHoldPoint", player.GetComponentInChildren<HoldPosition>(true).transform);
            return saveLoad;
        }

        /// <summary>The game-over screen (shown after ShelterShutDown): its animator, the menu button and the loading screen with its bar and text.</summary>
        public static GameOverSummary GameOverSummary(Scenes.SceneKit scene)
        {
            GameOverSummary summary = scene.Add<GameOverSummary>("Game Over Summary");
            GameObject root = summary.gameObject;
            Prefabs.UnscaledAnimator(summary);
            // Its content is shown by its Show clip.
            GameObject content = Prefabs.Hidden(root, "Content");
            root.AddComponent<AnimatorClips>().AddActive("Show", content, true);
            Prefabs.Button(content, "Main Menu Button", summary.GoToMainMenu);
            GameObject loading = Prefabs.Child<Transform>(root, "Loading Screen").gameObject;
            Prefabs.SetField(summary, "_sceneLoadingScreen", loading);
            Prefabs.SetField(summary, "_progressSlider", Prefabs.Child<Slider>(loading, "Progress"));
            Prefabs.SetField(summary, "_loadingText", Prefabs.Child<TextMeshProUGUI>(loading, "Loading Text"));
            loading.SetActive(false);
            return summary;
        }

        /// <summary>
        /// The summary of an animal taken away (AnimalTakenAwayEvent): its animator, the labels with their parameters,
        /// the pictures (blank sprites stand for the art), and a close button.
        /// </summary>
        public static AnimalTakenAwaySummary AnimalTakenAwaySummary(Scenes.SceneKit scene)
        {
            AnimalTakenAwaySummary summary = scene.Add<AnimalTakenAwaySummary>("Animal Taken Away Summary");
            Prefabs.UnscaledAnimator(summary);
            // Its content is shown by its Show clip and hidden by its Hide clip.
            GameObject root = Prefabs.Hidden(summary.gameObject, "Content");
            summary.gameObject.AddComponent<AnimatorClips>().AddActive("Show", root, true).AddActive("Hide", root, false);
            Localize animalLabel = Prefabs.Child<Localize>(root, "Animal Label");
            Prefabs.SetField(summary, "_animalLocalize", animalLabel);
            Prefabs.SetField(summary, "_animalParams", animalLabel.gameObject.AddComponent<LocalizationParamsManager>());
            Localize reputationLabel = Prefabs.Child<Localize>(root, "Reputation Label");
            Prefabs.SetField(summary, "_reputationLocalize", reputationLabel);
            Prefabs.SetField(summary, "_reputationParams", reputationLabel.gameObject.AddComponent<LocalizationParamsManager>());
            Prefabs.SetField(summary, "_background", Prefabs.Child<Image>(root, "Background"));
            Prefabs.SetField(summary, "_animalHead", Prefabs.Child<Image>(root, "Animal Head"));
            Prefabs.SetField(summary, "_animalBody", Prefabs.Child<Image>(root, "Animal Body"));
            foreach (string field in new[] { "_backgroundSprites", "_dogHeadSprites", "_dogBodySprites", "_catHeadSprites", "_catBodySprites" })
            {
                Prefabs.SetField(summary, field, new[] { Prefabs.BlankSprite(field.TrimStart('_')) });
            }
            Prefabs.Button(root, "Close Button", summary.Close);
            return summary;
        }

        /// <summary>What every gameplay scene (the shelter, the horse map, the park) holds.</summary>
        public static void Gameplay(Scenes.SceneKit scene)
        {
            scene.Add<AutoSave>("Auto Save");
            PauseMenu(scene);
            Notifications(scene);
            HudNotifications(scene);
        }

        /// <summary>What the main menu holds (its load panel asks before deleting a save).</summary>
        public static void Menu(Scenes.SceneKit scene)
        {
            Notifications(scene);
            SceneJobs.Menu(scene);
        }

        /// <summary>
        /// The pause menu: Exit opens it ("Pause", whose clip shows its buttons), its Resume clip hides them and unpauses
        /// at its end (the animation runs on unscaled time, as the game is paused); its buttons (resume, save to the
        /// loaded file, save as, settings, help, exit; a click on a save button tells why saving is locked), the save
        /// panel (a SaveLoadGamePanel for saving: file name field, Save and Delete buttons) and the help window.
        /// </summary>
        public static PauseMenu PauseMenu(Scenes.SceneKit scene)
        {
            PauseMenu pause = scene.Add<PauseMenu>("Pause Menu");
            GameObject root = pause.gameObject;
            Prefabs.UnscaledAnimator(pause);
            GameObject buttons = Prefabs.Hidden(root, "Buttons");
            root.AddComponent<AnimatorClips>().AddActive("Pause", buttons, true)
                .AddActive("Resume", buttons, false, (0.5f, nameof(global::PauseMenu.UnpauseGame)));
            Prefabs.SetField(pause, "_locParamManager", root.AddComponent<LocalizationParamsManager>());

            SaveLoadGamePanel save = SavePanel(root);
            Prefabs.SetField(pause, "_saveGameToFilePanel", save.gameObject);

            HelpWindowUI help = Prefabs.Child<HelpWindowUI>(root, "Help Window");
            help.gameObject.SetActive(false);
            Prefabs.UnscaledAnimator(help);
            help.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(HelpWindowUI.Close)));
            Prefabs.SetField(help, "_rootPauseObj", root.transform);
            HelpPopups.HelpWindowButtons(help);

            Prefabs.Button(buttons, "Resume Button", pause.Resume);
            Button saveToFile = Prefabs.Button(buttons, "Save To File Button", pause.SaveToLastLoadedFile);
            Button saveAs = Prefabs.Button(buttons, "Save As Button", () => save.gameObject.SetActive(true));
            Prefabs.Button(buttons, "Settings Button", Object.FindObjectOfType<Settings>().Open);
            Prefabs.Button(buttons, "Help Button", () => help.gameObject.SetActive(true));
            Prefabs.Button(buttons, "Exit To Menu Button", pause.ExitToMainMenu);
            Prefabs.Button(buttons, "Exit Game Button", pause.ExitGame);
            SaveButtonLocker locker = buttons.AddComponent<SaveButtonLocker>();
            Prefabs.SetField(locker, "_buttonSaveAs", LockedButton(saveAs));
            Prefabs.SetField(locker, "_buttonSaveToFile", LockedButton(saveToFile));
            Prefabs.SetField(locker, "_pauseMenu", pause);
            // Each save button's EventTrigger: a click, even on the locked button, tells why saving is locked.
            foreach (Button locked in new[] { saveAs, saveToFile })
            {
                EventTrigger.Entry click = new EventTrigger.Entry();
                click.callback.AddListener(_ => locker.NotificationWhyBlocked());
                locked.gameObject.AddComponent<EventTrigger>().triggers.Add(click);
            }
            return pause;
        }

        /// <summary>The pause menu's save panel (inactive until Save As or a save to a missing file opens it).</summary>
        private static SaveLoadGamePanel SavePanel(GameObject pauseMenu)
        {
            SaveLoadGamePanel save = Prefabs.Child<SaveLoadGamePanel>(pauseMenu, "Save Game Panel");
            save.gameObject.SetActive(false);
            Prefabs.UnscaledAnimator(save, null);
            save.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(SaveLoadGamePanel.Close)));
            Prefabs.SetField(save, "_loadPanel", false);
            Prefabs.SetField(save, "_filePanelPrefab", Prefabs.SaveFilePanel());
            Prefabs.SetField(save, "_filesParent", Prefabs.Child<ToggleGroup>(save.gameObject, "Files"));
            Prefabs.SetField(save, "_inputFileName", Prefabs.Child<TMP_InputField>(save.gameObject, "File Name"));
            Button saveButton = Prefabs.Button(save.gameObject, "Save Button", save.SaveGameButton);
            Button deleteButton = Prefabs.Button(save.gameObject, "Delete Button", save.DeleteButton);
            Prefabs.SetField(save, "_deleteButton", deleteButton);
            return save;
        }


        private static SaveButtonLocker.SaveButton LockedButton(Button button)
        {
            return new SaveButtonLocker.SaveButton
            {
                Button = button,
                Localize = button.gameObject.AddComponent<Localize>(),
                Image = button.gameObject.GetComponent<Image>() ?? button.gameObject.AddComponent<Image>()
            };
        }

        /// <summary>The confirmation dialogs CreateNotificationEvent asks for, instantiated under it from the dialog prefab.</summary>
        public static NotificationController Notifications(Scenes.SceneKit scene)
        {
            NotificationController notifications = scene.Add<NotificationController>("Notifications");
            Prefabs.SetField(notifications, "_notificationPrefab", NotificationDialog());
            return notifications;
        }

        /// <summary>The dialog prefab: title, text, and the positive and negative buttons (with their labels) it answers by.</summary>
        public static GameObject NotificationDialog()
        {
            Notification dialog = Prefabs.New<Notification>("Notification");
            GameObject root = dialog.gameObject;
            Prefabs.SetField(dialog, "_title", Prefabs.Child<TextMeshProUGUI>(root, "Title"));
            Prefabs.SetField(dialog, "_notificationText", Prefabs.Child<TextMeshProUGUI>(root, "Text"));
            Button positive = Prefabs.Button(root, "Positive Button");
            Prefabs.SetField(dialog, "_positiveButton", positive.gameObject);
            Prefabs.SetField(dialog, "_positiveTextButton", Prefabs.Child<TextMeshProUGUI>(positive.gameObject, "Label"));
            Button negative = Prefabs.Button(root, "Negative Button");
            Prefabs.SetField(dialog, "_negativeButton", negative.gameObject);
            Prefabs.SetField(dialog, "_negativeTextButton", Prefabs.Child<TextMeshProUGUI>(negative.gameObject, "Label"));
            PersistentListener.Add(positive, dialog, nameof(Notification.PositiveAnswer));
            PersistentListener.Add(negative, dialog, nameof(Notification.NegativeAnswer));
            Placeholders.FillHierarchy(root);
            return root;
        }

        /// <summary>The HUD's notification messages: the message prefab, the runtime and more-info lists, the clear-all button.</summary>
        public static HUDNotifications HudNotifications(Scenes.SceneKit scene)
        {
            HUDNotifications hud = scene.Add<HUDNotifications>("HUD Notifications");
            GameObject root = hud.gameObject;
            Prefabs.SetField(hud, "_audioSource", root.AddComponent<AudioSource>());
            NotificationPanel message = Prefabs.New<NotificationPanel>("Notification Message");
            Prefabs.SetField(message, "_text", Prefabs.Child<TextMeshProUGUI>(message.gameObject, "Text"));
            Prefabs.SetField(message, "_exitButton", Prefabs.Button(message.gameObject, "Exit Button"));
            Prefabs.SetField(message, "_xButton", Prefabs.Button(message.gameObject, "X Button"));
            Prefabs.SetField(message, "_bg", message.gameObject.AddComponent<Image>());
            Placeholders.FillHierarchy(message.gameObject);
            Prefabs.SetField(hud, "_notificationMessage", message.gameObject);
            Prefabs.SetField(hud, "_runtimeNotificationsParent", Prefabs.Child<Transform>(root, "Runtime Notifications"));
            Prefabs.SetField(hud, "_moreInfoNotificationsParent", Prefabs.Child<Transform>(root, "More Info Notifications"));
            ClearAllNotificationsButton clear = Prefabs.Button(root, "Clear All Button").gameObject.AddComponent<ClearAllNotificationsButton>();
            clear.gameObject.AddComponent<Image>();
            clear.gameObject.AddComponent<ChangeCursorOnOver>();
            clear.GetComponent<Button>().onClick.AddListener(hud.ClearAllNotifications);
            Prefabs.SetField(hud, "_clearAllButton", clear);
            return hud;
        }

        /// <summary>
        /// The computer screen's notification strip: each notification shows for its clip, whose end event frees it
        /// for the next one.
        /// </summary>
        public static ComputerNotificationsReceiver ComputerNotifications(GameObject computer)
        {
            ComputerNotificationsReceiver receiver = Prefabs.Child<ComputerNotificationsReceiver>(computer, "Notifications Receiver");
            Text text = Prefabs.Child<Text>(receiver.gameObject, "Notification Panel");
            Animator animator = text.gameObject.AddComponent<Animator>();
            text.gameObject.AddComponent<ComputerNotificationEndAnimationEvent>();
            text.gameObject.AddComponent<AnimatorClips>().Add("ShowNotification", (3f, nameof(ComputerNotificationEndAnimationEvent.InvokeEndAnimation)));
            Prefabs.SetField(receiver, "_notificationPanelText", text);
            Prefabs.SetField(receiver, "_notificationPanelAnimator", animator);
            return receiver;
        }

        /// <summary>The tutorial arrow over an item (its parent's ItemInfo gives the item id the missions name): hidden content, model, outline.</summary>
        public static TutorialArrow TutorialArrow(GameObject item)
        {
            TutorialArrow arrow = Prefabs.Child<TutorialArrow>(item, "Tutorial Arrow");
            arrow.transform.localPosition = new Vector3(0f, 2.5f, 0f);
            GameObject content = Prefabs.Child<Transform>(arrow.gameObject, "Content").gameObject;
            GameObject model = Prefabs.Child<Transform>(content, "Arrow Model").gameObject;
            Prefabs.SetField(arrow, "_content", content);
            Prefabs.SetField(arrow, "_arrowModel", model);
            Prefabs.SetField(arrow, "_animator", content.AddComponent<Animator>());
            Prefabs.SetField(arrow, "_outline", model.AddComponent<OutlineObject>());
            content.SetActive(false);
            return arrow;
        }
    }
}
