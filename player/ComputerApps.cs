using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The computer's screen (ComputerManager's _screen) and what it opens: a desktop with an icon for each app (the
    /// e-mails, the office's summary, the ranking, the shop, the take-in screen, the adoption app, the done actions, the
    /// build mode), each
    /// app a window (AppWindow) hidden
    /// until its icon shows it and taken away by its Hide clip or its close button, a home button that hides them all,
    /// the screen saver, and the canvas clicked to log out. The inbox's own buttons (its tabs, mark read, mark all
    /// read, answer, delete) and the office's pay button are wired to their handlers.
    /// </summary>
    public static class ComputerApps
    {
        public static void Add(ComputerManager computer)
        {
            GameObject root = computer.gameObject;
            Canvas screen = Prefabs.Child<Canvas>(root, "Screen");
            Prefabs.SetField(computer, "_screen", screen);
            Button exit = Prefabs.Button(root, "Exit On Click Canvas", computer.LogOut);
            exit.gameObject.SetActive(false);
            Prefabs.SetField(computer, "_exitOnClickCanvas", exit.gameObject);

            ComputerEmailsList inbox = root.GetComponentInChildren<ComputerEmailsList>(true);
            GameObject emailsApp = Prefabs.Child<Transform>(screen.gameObject, "Emails App").gameObject;
            Inbox(inbox, emailsApp);
            ComputerInfoAnimalShelter office = root.GetComponentInChildren<ComputerInfoAnimalShelter>(true);
            Prefabs.Button(office.gameObject, "Pay Off Debt Button", office.PayOffDebt);
            Leaderboard ranking = root.GetComponentInChildren<Leaderboard>(true);

            GameObject desktop = Prefabs.Child<Transform>(screen.gameObject, "Desktop").gameObject;
            GameObject shopApp = ComputerShop.Add(root, screen.gameObject);
            AppWindow[] apps = { App(emailsApp), App(office.gameObject), App(ranking.gameObject), App(shopApp),
                root.transform.Find("Take In Screen").GetComponent<AppWindow>(), root.transform.Find("Adoption").GetComponent<AppWindow>(),
                App(root.GetComponentInChildren<ComputerDoneActionsScreen>(true).gameObject) };
            Prefabs.Button(desktop, "Emails Icon", apps[0].Show, inbox.EnterEmails);
            Prefabs.Button(desktop, "Office Icon", apps[1].Show, computer.RefreshShelterCleanliness);
            Prefabs.Button(desktop, "Leaderboard Icon", apps[2].Show);
            Prefabs.Button(desktop, "Shop Icon", apps[3].Show, root.GetComponent<ComputerShopList>().GeneratePanelOnOpened);
            Prefabs.Button(desktop, "Take In Icon", apps[4].Show, computer.EnterTakePetsToTakeScreen);
            Prefabs.Button(desktop, "Adoption Icon", apps[5].Show);
            Prefabs.Button(desktop, "Done Actions Icon", apps[6].Show);
            Prefabs.Button(desktop, "Build Mode Icon", computer.EnterBuildMode);
            ComputerHideAllApps home = Prefabs.Child<ComputerHideAllApps>(desktop, "Home");
            Prefabs.SetField(home, "_apps", apps);
            Prefabs.Button(home.gameObject, "Home Button", home.HideAllApps);

            ScreenSaver(screen.gameObject, computer);
        }

        /// <summary>
        /// An app's window: hidden at start; its animator's Hide clip ends with DoneHide; a close button hides it (or
        /// calls the close given, which does).
        /// </summary>
        public static AppWindow App(GameObject window, UnityAction close = null)
        {
            AppWindow app = window.AddComponent<AppWindow>();
            Prefabs.SetField(app, "_animator", window.AddComponent<Animator>());
            window.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(AppWindow.DoneHide)));
            Prefabs.Button(window, "Close Button", close ?? app.Hide);
            window.SetActive(false);
            return app;
        }

        /// <summary>
        /// The inbox's window (the list itself stays on the computer and keeps up with the e-mails while it is shut):
        /// its tabs (new, read), mark all read (shown on the new tab), mark read, delete, the answer button and the
        /// answer screen (hidden until then) with the positive and negative answers and a back button.
        /// </summary>
        private static void Inbox(ComputerEmailsList inbox, GameObject app)
        {
            Prefabs.SetField(inbox, "_app", app);
            Prefabs.SetField(inbox, "_otherButton", Prefabs.Button(app, "New Tab", inbox.SwitchToNew));
            Prefabs.SetField(inbox, "_financesButton", Prefabs.Button(app, "Read Tab", inbox.SwitchToRead));
            Prefabs.SetField(inbox, "_markAllAsReadButtonObj", Prefabs.Button(app, "Mark All As Read Button", inbox.MarkAllAsRead).gameObject);
            Prefabs.Button(app, "Mark As Read Button", inbox.MarkAsRead);
            Prefabs.SetField(inbox, "_deleteButton", Prefabs.Button(app, "Delete Button", inbox.DeleteEmail));
            Prefabs.SetField(inbox, "_answerButton", Prefabs.Button(app, "Answer Button", inbox.ShowAnswerScreen));
            GameObject answers = Prefabs.Hidden(app, "Answer Screen");
            Prefabs.SetField(inbox, "_answerScreen", answers);
            Button positive = Prefabs.Button(answers, "Positive Answer Button", inbox.AnswerPositive);
            Prefabs.SetField(inbox, "_positiveAnswerButton", positive.gameObject);
            Prefabs.SetField(inbox, "_positiveAnswer", Prefabs.Child<TextMeshProUGUI>(positive.gameObject, "Label"));
            Button negative = Prefabs.Button(answers, "Negative Answer Button", inbox.AnswerNegative);
            Prefabs.SetField(inbox, "_negativeAnswerButton", negative.gameObject);
            Prefabs.SetField(inbox, "_negativeAnswer", Prefabs.Child<TextMeshProUGUI>(negative.gameObject, "Label"));
            Prefabs.Button(answers, "Back Button", inbox.HideAnswerScreen);
        }

        /// <summary>The screen saver: its picture (hidden until the computer has stood idle) with the logo moving on it.</summary>
        private static ScreenSaver ScreenSaver(GameObject screen, ComputerManager computer)
        {
            ScreenSaver saver = Prefabs.Child<ScreenSaver>(screen, "Screen Saver");
            GameObject picture = Prefabs.Hidden(saver.gameObject, "Picture");
            Prefabs.SetField(saver, "_screenSaver", picture);
            Prefabs.SetField(saver, "_movingPicture", Prefabs.Child<RectTransform>(picture, "Logo"));
            Prefabs.SetField(saver, "_computerManager", computer);
            return saver;
        }
    }
}
