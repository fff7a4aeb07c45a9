using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class MenuPrologueTests
{
    /// <summary>
    /// Job: the prologue and the thank-you popup. The data's edition is the full game, where the Prologue turns itself
    /// off and the last mission's PrologueFinishedEvent locks nothing; in the prologue edition it locks everything but
    /// its listed items. Shown, the thank-you popup pauses the game; Play Again As Dog starts a new game with a dog.
    /// </summary>
    [Fact]
    public void MenuPrologueRunsOnlyInItsEditionAndThePopupPlaysAgain()
    {
        using (TestGame game = TestGame.New(AnimalType.Cat, closePopups: true))
        {
            Assert.True(Boot.Resolve<GameplaySettings>().IsFull);
            Assert.False(TestGame.Find<Prologue>().enabled);
            List<ShowHideItemsByIDInShopEvent> shown = game.Record<ShowHideItemsByIDInShopEvent>();
            game.Signals.Fire(new PrologueFinishedEvent());
            Assert.Empty(shown);

            ThankYouPopup popup = TestGame.Find<ThankYouPopup>();
            popup.gameObject.SetActive(true);
            Boot.RunFrames(1);
            Assert.Equal(0f, Time.timeScale);
            MenuWorld.Click("Thank You Popup/Play Again As Dog Button");
            Assert.True(Boot.RunUntil(() => TestGame.Find<ThankYouPopup>() != popup && TestGame.Find<OnStartGame>() != null, Boot.StepFrameLimit));
            TestGame.DismissPopups();
            Assert.Equal(AnimalType.Dog, Boot.Resolve<GameplaySettings>().AnimalOnStart);
            Assert.Equal(1f, Time.timeScale);
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu())
        {
            // What the prologue edition's data holds.
            Prefabs.SetField(Boot.Resolve<GameplaySettings>(), "_gameType", GameType.Prologue);
            Assert.True(Boot.NewGame(AnimalType.Cat));
            TestGame.DismissPopups();
            Assert.True(TestGame.Find<Prologue>().enabled);
            List<ShowHideItemsByIDInShopEvent> shown = game.Record<ShowHideItemsByIDInShopEvent>();
            game.Signals.Fire(new PrologueFinishedEvent());
            Assert.Equal(new[] { ItemID.LOCK_EVERYTHING, ItemID.Food_Cat_Food_lvl1, ItemID.Food_Dog_Food_lvl1, ItemID.Building_CatCagesLevel1, ItemID.Building_DogCagesLevel1 },
                shown.Select(e => e.ID).ToArray());
            game.AssertNoExceptions();
        }
    }
}
