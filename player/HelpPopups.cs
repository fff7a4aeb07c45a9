using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The help the game gives: the popups PopupSystem queues on the actions the game passes (each unlocks its
    /// encyclopedia article), the welcome popup's pages (PopupMultipageController), the computer's encyclopedia with
    /// its articles, pages and category buttons, and the pause menu's help window buttons. Texts are translation keys.
    /// </summary>
    public static class HelpPopups
    {
        /// <summary>The encyclopedia's articles: the add-on each belongs to and how many pages it has.</summary>
        private static readonly (EncyclopediaArticleType Article, DLCName Dlc, int Pages)[] Articles =
        {
            (EncyclopediaArticleType.Shelter, DLCName.Basic, 2),
            (EncyclopediaArticleType.Computer, DLCName.Basic, 2),
            (EncyclopediaArticleType.BuildMode, DLCName.Basic, 2),
            (EncyclopediaArticleType.TakingIn, DLCName.Basic, 2),
            (EncyclopediaArticleType.Washing, DLCName.Basic, 2),
            (EncyclopediaArticleType.Healing, DLCName.Basic, 2),
            (EncyclopediaArticleType.Horses, DLCName.Horses, 2)
        };

        /// <summary>
        /// The popups after the two welcome ones: the article each tells of and the actions that queue it (the new game,
        /// the computer and its screens). An article no popup tells of (washing, healing) can be read from the start.
        /// </summary>
        private static readonly (EncyclopediaArticleType Article, PlayerAction[] Triggers)[] ActionPopups =
        {
            (EncyclopediaArticleType.Shelter, new[] { PlayerAction.StartedNewGame }),
            (EncyclopediaArticleType.Horses, new[] { PlayerAction.StartedNewGameWithHorses, PlayerAction.TravelledToHorseShelter }),
            (EncyclopediaArticleType.Computer, new[] { PlayerAction.EnterComputer }),
            (EncyclopediaArticleType.BuildMode, new[] { PlayerAction.EnterBuildMode, PlayerAction.ShowInfoAboutBuildMode }),
            (EncyclopediaArticleType.TakingIn, new[] { PlayerAction.EnterPetsToTakeIn })
        };

        /// <summary>How many pages the welcome popup shows.</summary>
        private const int WelcomePages = 3;

        /// <summary>
        /// The popups (panels under the system, hidden until shown, each closed by a click on its Close): the welcome
        /// popup (id 0, with its pages), the prologue's welcome (id 1), then one for each article, queued by its actions.
        /// </summary>
        public static void Popups(PopupSystem popups)
        {
            Type popupType = typeof(PopupSystem).GetNestedType("Popup", System.Reflection.BindingFlags.NonPublic);
            Type triggerType = typeof(PopupSystem).GetNestedType("Trigger", System.Reflection.BindingFlags.NonPublic);
            Array entries = Array.CreateInstance(popupType, 2 + ActionPopups.Length);
            GameObject welcome = Panel(popups, "Welcome");
            WelcomePagesOf(welcome);
            entries.SetValue(Popup(popupType, welcome, Array.CreateInstance(triggerType, 0), EncyclopediaArticleType.None, DLCName.Basic), 0);
            entries.SetValue(Popup(popupType, Panel(popups, "Prologue Welcome"), Array.CreateInstance(triggerType, 0), EncyclopediaArticleType.None, DLCName.Basic), 1);
            for (int i = 0; i < ActionPopups.Length; i++)
            {
                (EncyclopediaArticleType article, PlayerAction[] actions) = ActionPopups[i];
                DLCName dlc = Array.Find(Articles, a => a.Article == article).Dlc;
                entries.SetValue(Popup(popupType, Panel(popups, article.ToString()), Triggers(triggerType, actions), article, dlc), 2 + i);
            }
            Prefabs.SetField(popups, "_popups", entries);
        }

        /// <summary>A final popup (the exit key does not close it, and it never counts as waiting) added last, queued by the action.</summary>
        public static void Final(PopupSystem popups, GameObject panel, PlayerAction action)
        {
            Array entries = (Array)Prefabs.GetField(popups, "_popups");
            Type popupType = entries.GetType().GetElementType();
            Array all = Array.CreateInstance(popupType, entries.Length + 1);
            entries.CopyTo(all, 0);
            object popup = Popup(popupType, panel, Triggers(typeof(PopupSystem).GetNestedType("Trigger", System.Reflection.BindingFlags.NonPublic), action),
                EncyclopediaArticleType.None, DLCName.Basic);
            Prefabs.SetField(popup, "IsFinal", true);
            all.SetValue(popup, entries.Length);
            Prefabs.SetField(popups, "_popups", all);
        }

        private static Array Triggers(Type triggerType, params PlayerAction[] actions)
        {
            Array triggers = Array.CreateInstance(triggerType, actions.Length);
            for (int t = 0; t < actions.Length; t++)
            {
                object trigger = Activator.CreateInstance(triggerType, true);
                Prefabs.SetField(trigger, "Action", actions[t]);
                triggers.SetValue(trigger, t);
            }
            return triggers;
        }

        private static object Popup(Type popupType, GameObject panel, Array triggers, EncyclopediaArticleType article, DLCName dlc)
        {
            object popup = Activator.CreateInstance(popupType, true);
            Prefabs.SetField(popup, "Panel", panel);
            Prefabs.SetField(popup, "Triggers", triggers);
            Prefabs.SetField(popup, "RelatedEncyclopediaArticle", article);
            Prefabs.SetField(popup, "DLC", dlc);
            return popup;
        }

        /// <summary>A popup's panel: its title and text, and the Close that a click closes it by.</summary>
        private static GameObject Panel(PopupSystem popups, string name)
        {
            GameObject panel = Prefabs.Child<Transform>(popups.gameObject, name + " Popup").gameObject;
            Text(panel, "Title", "Popups/" + name + "/Title");
            Text(panel, "Text", "Popups/" + name + "/Text");
            Prefabs.Child<PopupCloser>(panel, "Close");
            return panel;
        }

        /// <summary>
        /// The welcome popup's pages: a big page (shown or hidden by its clips, faded through its canvas group) with a
        /// thumbnail that opens it and a grey cover over the current one; the back and forward buttons.
        /// </summary>
        private static PopupMultipageController WelcomePagesOf(GameObject panel)
        {
            PopupMultipageController pages = panel.AddComponent<PopupMultipageController>();
            Type pageType = typeof(PopupMultipageController).GetNestedType("PopupPages", System.Reflection.BindingFlags.NonPublic);
            Array entries = Array.CreateInstance(pageType, WelcomePages);
            GameObject thumbnails = Prefabs.Child<Transform>(panel, "Thumbnails").gameObject;
            for (int i = 0; i < WelcomePages; i++)
            {
                GameObject big = Text(panel, "Page " + (i + 1), "Popups/Welcome/Page " + (i + 1)).gameObject;
                big.AddComponent<Animator>();
                big.AddComponent<CanvasGroup>();
                big.SetActive(i == 0);
                Button thumbnail = Prefabs.Child<Button>(thumbnails, "Thumbnail " + (i + 1));
                thumbnail.gameObject.AddComponent<CanvasGroup>();
                thumbnail.transform.localPosition = new Vector3(-300f + 300f * i, -200f, 0f);
                int page = i;
                thumbnail.onClick.AddListener(() => pages.SetPage(page));
                GameObject gray = Prefabs.Hidden(thumbnail.gameObject, "Gray");
                object entry = Activator.CreateInstance(pageType, true);
                Prefabs.SetField(entry, "BigPage", big);
                Prefabs.SetField(entry, "Thumbnal", thumbnail.gameObject);
                Prefabs.SetField(entry, "ThumbnalGray", gray);
                entries.SetValue(entry, i);
            }
            Prefabs.SetField(pages, "_pages", entries);
            Prefabs.SetField(pages, "_endPosition", Prefabs.Child<Transform>(panel, "Page Position"));
            foreach ((string field, string name, Action click) in new (string, string, Action)[] { ("_backButton", "Back Button", pages.PreviousPage), ("_forwardButton", "Forward Button", pages.NextPage) })
            {
                Button button = Prefabs.Child<Button>(panel, name);
                button.gameObject.AddComponent<Animator>();
                button.onClick.AddListener(() => click());
                Prefabs.SetField(pages, field, button);
            }
            return pages;
        }

        /// <summary>
        /// The computer's encyclopedia: each article an object whose first child is its title and the rest its pages,
        /// hidden until opened; a category button for each (unlocked and locked colours, cursor change; hidden until the
        /// encyclopedia starts, so an unlock before then only marks the article); the page
        /// counter with the next and previous page buttons; the computer's Encyclopedia button, which brings the
        /// category buttons up to date as the screen is shown.
        /// </summary>
        public static ComputerEncycopedia Encyclopedia(GameObject computer)
        {
            ComputerEncycopedia encyclopedia = Prefabs.Child<ComputerEncycopedia>(computer, "Encyclopedia");
            GameObject root = encyclopedia.gameObject;
            GameObject articles = Prefabs.Child<Transform>(root, "Articles").gameObject;
            GameObject categories = Prefabs.Child<Transform>(root, "Categories").gameObject;
            Type articleType = typeof(ComputerEncycopedia).Assembly.GetType("EncyclopediaArticle");
            Array entries = Array.CreateInstance(articleType, Articles.Length);
            EncyclopediaCategoryButton[] buttons = new EncyclopediaCategoryButton[Articles.Length];
            for (int i = 0; i < Articles.Length; i++)
            {
                (EncyclopediaArticleType type, DLCName dlc, int pages) = Articles[i];
                string key = "Encyclopedia/" + type;
                GameObject article = Prefabs.Child<Transform>(articles, type.ToString()).gameObject;
                Text(article, "Title", key + "/Title");
                for (int page = 1; page <= pages; page++)
                {
                    Text(article, "Page " + page, key + "/Page " + page);
                }
                article.SetActive(false);
                object entry = Activator.CreateInstance(articleType, true);
                Prefabs.SetField(entry, "ArticleObject", article);
                Prefabs.SetField(entry, "ArticleType", type);
                Prefabs.SetField(entry, "DLC", dlc);
                entries.SetValue(entry, i);

                EncyclopediaCategoryButton button = Prefabs.Child<EncyclopediaCategoryButton>(categories, type.ToString());
                Prefabs.SetField(button, "_articleType", type);
                Prefabs.SetField(button, "_buttonImage", button.gameObject.AddComponent<Image>());
                Prefabs.SetField(button, "_unlockedColor", Color.white);
                Prefabs.SetField(button, "_lockedColor", Color.gray);
                Prefabs.SetField(button, "_cursorChange", button.gameObject.AddComponent<ChangeCursorOnOver>());
                Text(button.gameObject, "Label", key + "/Title");
                // Hidden until the encyclopedia's Start shows those of the add-ons owned.
                button.gameObject.SetActive(false);
                buttons[i] = button;
            }
            Prefabs.SetField(encyclopedia, "_tutorials", entries);
            Prefabs.SetField(encyclopedia, "_buttons", buttons);
            Prefabs.SetField(encyclopedia, "_pages", Prefabs.Child<TextMeshProUGUI>(root, "Pages"));
            Prefabs.Button(root, "Next Page Button", encyclopedia.NextPage);
            Prefabs.Button(root, "Previous Page Button", encyclopedia.PrevPage);
            Prefabs.Button(computer, "Encyclopedia Button", encyclopedia.InitEncyclopediaButtons);
            return encyclopedia;
        }

        /// <summary>The pause menu's help window buttons: the logs folder, the bug report, the player's position reset, Discord, e-mail.</summary>
        public static void HelpWindowButtons(HelpWindowUI help)
        {
            foreach ((string name, Action click) in new (string, Action)[]
            {
                ("Logs Button", help.Logs), ("Bug Report Button", help.BugReport), ("Reset Position Button", help.ResetPosition),
                ("Discord Button", help.Discord), ("Email Button", help.Email)
            })
            {
                Prefabs.Button(help.gameObject, name, () => click());
            }
        }

        /// <summary>A text showing a translation key (its Localize writes the translation over it, where there is one).</summary>
        private static TextMeshProUGUI Text(GameObject parent, string name, string key)
        {
            TextMeshProUGUI text = Prefabs.Child<TextMeshProUGUI>(parent, name);
            text.text = key;
            Prefabs.SetField(text.gameObject.AddComponent<Localize>(), "mTerm", key);
            return text;
        }
    }
}
