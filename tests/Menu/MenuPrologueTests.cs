using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class MenuPrologueTests
{
    private const string Window = "Settings/Content/Gameplay Customization/";

    /// <summary>
    /// Job: the prologue and the thank-you popup. The data's edition is the full game, where the Prologue turns itself
    /// off: the end of the prologue's last mission locks nothing and shows no popup. In the prologue edition (whose
    /// gameplay customisation shows no Advanced button, and whose Hard preset keeps the default difficulty) it locks
    /// everything but its listed items, and the thank-you popup, the popup system's final one, shows: it pauses the game
    /// and the exit key leaves it open; its links open their pages; Play Again As Dog starts a new game with a dog,
    /// whose prologue ends the same way, and Main Menu goes back to the menu.
    /// </summary>
    [Fact]
    public void MenuPrologueEndsInItsEditionWithTheThankYouPopup()
    {
        using (TestGame game = TestGame.New(AnimalType.Cat, closePopups: true))
        {
            Assert.True(Boot.Resolve<GameplaySettings>().IsFull);
            Assert.False(TestGame.Find<Prologue>().enabled);
            List<ShowHideItemsByIDInShopEvent> shown = game.Record<ShowHideItemsByIDInShopEvent>();
            EndLastPrologueMission<Mission7Cat>();
            TestGame.RunSeconds(1f);
            Assert.DoesNotContain(shown, e => e.ID == ItemID.LOCK_EVERYTHING);
            Assert.False(TestGame.Find<ThankYouPopup>().gameObject.activeSelf);
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu())
        {
            // What the prologue edition's data holds.
            Prefabs.SetField(Boot.Resolve<GameplaySettings>(), "_gameType", GameType.Prologue);
            MenuWorld.OpenSettings();
            Assert.Null(GameObject.Find(Window + "Advanced Button"));
            MenuWorld.Click(Window + "Hard Button");
            MenuWorld.Click(Window + "Save Button");
            Assert.Equal(1f, Boot.Resolve<GameDifficulty>().PriceMultiplier);
            MenuWorld.CloseSettings();
            Assert.True(Boot.NewGame(AnimalType.Cat));
            TestGame.DismissPopups();
            Assert.True(TestGame.Find<Prologue>().enabled);
            List<ShowHideItemsByIDInShopEvent> shown = game.Record<ShowHideItemsByIDInShopEvent>();
            List<ToggleModulesEvent> modules = game.Record<ToggleModulesEvent>();
            EndLastPrologueMission<Mission7Cat>();
            Assert.Equal(new[] { ItemID.LOCK_EVERYTHING, ItemID.Food_Cat_Food_lvl1, ItemID.Food_Dog_Food_lvl1 },
                shown.Select(e => e.ID).SkipWhile(id => id == ItemID.UNLOCK_EVERYTHING).ToArray());
            Assert.Equal(new[] { ItemID.Building_CatCagesLevel1, ItemID.Building_DogCagesLevel1 },
                modules.SkipWhile(e => e.ID != ItemID.LOCK_EVERYTHING).Where(e => !e.Lock).Select(e => e.ID).Take(2));

            ThankYouPopup popup = TestGame.Find<ThankYouPopup>();
            Assert.True(Boot.RunUntil(() => popup.gameObject.activeSelf, 60));
            Boot.RunFrames(1);
            Assert.Equal(0f, Time.timeScale);
            InputSystemDriver.Tap("<Keyboard>/escape");
            Boot.RunFrames(30);
            Assert.True(popup.gameObject.activeSelf);
            int opened = Application.OpenedUrls.Count;
            MenuWorld.Click("Thank You Popup/Wishlist Button");
            MenuWorld.Click("Thank You Popup/Discord Button");
            MenuWorld.Click("Thank You Popup/Survey Button");
            Assert.Equal(new[] { "https://store.example/app/wishlist", "https://chat.example/invite", "https://survey.example/form" },
                Application.OpenedUrls.Skip(opened));
            MenuWorld.Click("Thank You Popup/Play Again As Dog Button");
            Assert.True(Boot.RunUntil(() => TestGame.Find<ThankYouPopup>() != popup && TestGame.Find<OnStartGame>() != null, Boot.StepFrameLimit));
            TestGame.DismissPopups();
            Assert.Equal(AnimalType.Dog, Boot.Resolve<GameplaySettings>().AnimalOnStart);
            Assert.Equal(1f, Time.timeScale);

            // The dog's prologue ends the same way; the popup's Main Menu goes back to the menu.
            EndLastPrologueMission<Mission7Dog>();
            Assert.True(Boot.RunUntil(() => GameObject.Find("Thank You Popup") != null, 60));
            MenuWorld.Click("Thank You Popup/Main Menu Button");
            Assert.True(Boot.RunUntil(() => Object.FindObjectOfType<MainMenuUI>() != null, Boot.StepFrameLimit));
            game.AssertNoExceptions();
        }
    }

    /// <summary>
    /// The tutorial's missions skipped from the developer console (each once it has started, the popups they bring
    /// closed) up to the prologue's last (Mission7Cat or Mission7Dog), which is skipped too: its end is the prologue's.
    /// </summary>
    private static void EndLastPrologueMission<TLast>()
    {
        MissionController missions = TestGame.Find<MissionController>();
        for (int i = 0; i < 5; i++)
        {
            Assert.True(TestGame.RunSecondsUntil(() => Prefabs.GetField(missions, "_mission") != null, 10f));
            Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
            TestGame.DismissPopups();
        }
        Assert.True(TestGame.RunSecondsUntil(() => Prefabs.GetField(missions, "_mission") != null, 10f));
        Assert.IsType<TLast>(Prefabs.GetField(missions, "_mission"));
        Boot.Console("skip_mission");
    }
}
