using I2.Loc;
using Knife.HDRPOutline.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The scenes' managers that no installer binds but that run jobs from the signals they subscribe to: the mission
    /// chain (MissionController; StartCorrectMission starts it for a new game), the autosave, the pause menu with its
    /// save panel and help window, the confirmation dialogs (NotificationController) and the HUD's notification
    /// messages, the shelter's cleanliness inspections (DirtManager), and the computer's notification screen and
    /// tutorial arrow. Buttons are wired to the handlers their inspector entries name.
    /// </summary>
    public static class SceneManagers
    {
        /// <summary>What the shelter (Main) holds besides the gameplay base (the tutorial missions run in a new game).</summary>
        public static void Main(Scenes.SceneKit scene)
        {
            MissionController missions = scene.Add<MissionController>("Mission Controller");
            missions.gameObject.AddComponent<AudioSource>();
            scene.Add<DirtManager>("Dirt Manager");
            GameObject computer = Object.FindObjectOfType<ComputerManager>().gameObject;
            TutorialArrow(computer);
            ComputerNotifications(computer);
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
        }

        /// <summary>
        /// The pause menu: Exit opens it ("Pause"), its Resume clip unpauses at its end (the animation runs on unscaled
        /// time, as the game is paused); its buttons (resume, save to the loaded file, save as, help, exit), the
        /// save panel (a SaveLoadGamePanel for saving: file name field, Save and Delete buttons) and the help window.
        /// </summary>
        public static PauseMenu PauseMenu(Scenes.SceneKit scene)
        {
            PauseMenu pause = scene.Add<PauseMenu>("Pause Menu");
            GameObject root = pause.gameObject;
            Animator animator = root.AddComponent<Animator>();
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            root.AddComponent<AnimatorClips>().Add("Resume", (0.5f, nameof(global::PauseMenu.UnpauseGame)));
            Prefabs.SetField(pause, "_animator", animator);
            Prefabs.SetField(pause, "_locParamManager", root.AddComponent<LocalizationParamsManager>());

            SaveLoadGamePanel save = SavePanel(root);
            Prefabs.SetField(pause, "_saveGameToFilePanel", save.gameObject);

            HelpWindowUI help = Prefabs.Child<HelpWindowUI>(root, "Help Window");
            help.gameObject.SetActive(false);
            Animator helpAnimator = help.gameObject.AddComponent<Animator>();
            helpAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            help.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(HelpWindowUI.Close)));
            Prefabs.SetField(help, "_animator", helpAnimator);
            Prefabs.SetField(help, "_rootPauseObj", root.transform);

            GameObject buttons = Prefabs.Child<Transform>(root, "Buttons").gameObject;
            Button(buttons, "Resume Button").onClick.AddListener(pause.Resume);
            Button saveToFile = Button(buttons, "Save To File Button");
            saveToFile.onClick.AddListener(pause.SaveToLastLoadedFile);
            Button saveAs = Button(buttons, "Save As Button");
            saveAs.onClick.AddListener(() => save.gameObject.SetActive(true));
            Button(buttons, "Help Button").onClick.AddListener(() => help.gameObject.SetActive(true));
            Button(buttons, "Exit To Menu Button").onClick.AddListener(pause.ExitToMainMenu);
            Button(buttons, "Exit Game Button").onClick.AddListener(pause.ExitGame);
            SaveButtonLocker locker = buttons.AddComponent<SaveButtonLocker>();
            Prefabs.SetField(locker, "_buttonSaveAs", LockedButton(saveAs));
            Prefabs.SetField(locker, "_buttonSaveToFile", LockedButton(saveToFile));
            Prefabs.SetField(locker, "_pauseMenu", pause);
            return pause;
        }

        /// <summary>The pause menu's save panel (inactive until Save As or a save to a missing file opens it).</summary>
        private static SaveLoadGamePanel SavePanel(GameObject pauseMenu)
        {
            SaveLoadGamePanel save = Prefabs.Child<SaveLoadGamePanel>(pauseMenu, "Save Game Panel");
            save.gameObject.SetActive(false);
            Animator animator = save.gameObject.AddComponent<Animator>();
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            save.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(SaveLoadGamePanel.Close)));
            Prefabs.SetField(save, "_loadPanel", false);
            Prefabs.SetField(save, "_filePanelPrefab", Prefabs.SaveFilePanel());
            Prefabs.SetField(save, "_filesParent", Prefabs.Child<ToggleGroup>(save.gameObject, "Files"));
            Prefabs.SetField(save, "_inputFileName", Prefabs.Child<TMP_InputField>(save.gameObject, "File Name"));
            Button saveButton = Button(save.gameObject, "Save Button");
            saveButton.onClick.AddListener(save.SaveGameButton);
            Button deleteButton = Button(save.gameObject, "Delete Button");
            deleteButton.onClick.AddListener(save.DeleteButton);
            Prefabs.SetField(save, "_deleteButton", deleteButton);
            return save;
        }

        /// <summary>Types a file name into the pause menu's save panel and clicks its Save button, as the player does.</summary>
        public static void SaveAs(PauseMenu pause, string fileName)
        {
            SaveLoadGamePanel save = (SaveLoadGamePanel)((GameObject)Prefabs.GetField(pause, "_saveGameToFilePanel")).GetComponent<SaveLoadGamePanel>();
            save.gameObject.SetActive(true);
            ((TMP_InputField)Prefabs.GetField(save, "_inputFileName")).text = fileName;
            save.transform.Find("Save Button").GetComponent<Button>().onClick.Invoke();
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
            Button positive = Button(root, "Positive Button");
            Prefabs.SetField(dialog, "_positiveButton", positive.gameObject);
            Prefabs.SetField(dialog, "_positiveTextButton", Prefabs.Child<TextMeshProUGUI>(positive.gameObject, "Label"));
            Button negative = Button(root, "Negative Button");
            Prefabs.SetField(dialog, "_negativeButton", negative.gameObject);
            Prefabs.SetField(dialog, "_negativeTextButton", Prefabs.Child<TextMeshProUGUI>(negative.gameObject, "Label"));
            root.AddComponent<DialogButtons>();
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
            Prefabs.SetField(message, "_exitButton", Button(message.gameObject, "Exit Button"));
            Prefabs.SetField(message, "_xButton", Button(message.gameObject, "X Button"));
            Prefabs.SetField(message, "_bg", message.gameObject.AddComponent<Image>());
            Placeholders.FillHierarchy(message.gameObject);
            Prefabs.SetField(hud, "_notificationMessage", message.gameObject);
            Prefabs.SetField(hud, "_runtimeNotificationsParent", Prefabs.Child<Transform>(root, "Runtime Notifications"));
            Prefabs.SetField(hud, "_moreInfoNotificationsParent", Prefabs.Child<Transform>(root, "More Info Notifications"));
            ClearAllNotificationsButton clear = Button(root, "Clear All Button").gameObject.AddComponent<ClearAllNotificationsButton>();
            clear.gameObject.AddComponent<Image>();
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

        private static Button Button(GameObject parent, string name)
        {
            Button button = Prefabs.Child<Button>(parent, name);
            return button;
        }

        /// <summary>
        /// The dialog buttons' OnClick entries (PositiveAnswer, NegativeAnswer): run-time listeners are not cloned with
        /// the prefab, so each dialog wires its own when it wakes.
        /// </summary>
        public sealed class DialogButtons : MonoBehaviour
        {
            private void Awake()
            {
                Notification dialog = GetComponent<Notification>();
                ((GameObject)Prefabs.GetField(dialog, "_positiveButton")).GetComponent<Button>().onClick.AddListener(dialog.PositiveAnswer);
                ((GameObject)Prefabs.GetField(dialog, "_negativeButton")).GetComponent<Button>().onClick.AddListener(dialog.NegativeAnswer);
            }
        }
    }
}
