using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class MenuNewGameTests
{
    /// <summary>
    /// Job: a new game from the main menu's buttons. New Game Cat starts the shelter with the cat enclosure and the cat
    /// tutorial; the pause menu's Exit To Menu, answered OK, goes back to the menu, whose New Game Dog starts it with the
    /// dog's. The menu's links open their pages (the stand-in records them).
    /// </summary>
    [Fact]
    public void MenuNewGameButtonsStartACatOrADogGameAndTheLinksOpen()
    {
        using TestGame game = TestGame.Menu();
        int opened = Application.OpenedUrls.Count;
        MenuWorld.Click("Main Menu UI/Links/Whishlist Button");
        MenuWorld.Click("Main Menu UI/Links/Discord Button");
        Assert.Equal(new[] { "https://store.example/app/main-game/", "https://chat.example/invite" }, Application.OpenedUrls.Skip(opened));

        MenuWorld.Click("Main Menu UI/New Game Cat Button");
        Assert.True(Boot.WaitForScene("Main"));
        TestGame.DismissPopups();
        Assert.Equal(new[] { ItemID.Building_CatCagesLevel1 }, Object.FindObjectsOfType<Building>().Select(b => b.GetComponent<ItemInfo>().ID));
        Assert.IsType<TutorialMissionCat>(Prefabs.GetField(TestGame.Find<MissionController>(), "_mission"));
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        MenuWorld.Click("Pause Menu/Buttons/Exit To Menu Button");
        TestGame.Answer(true);
        Assert.True(Boot.WaitForScene("Main Menu"));

        MenuWorld.Click("Main Menu UI/New Game Dog Button");
        Assert.True(Boot.WaitForScene("Main"));
        TestGame.DismissPopups();
        Assert.Equal(new[] { ItemID.Building_DogCagesLevel1 }, Object.FindObjectsOfType<Building>().Select(b => b.GetComponent<ItemInfo>().ID));
        Assert.IsType<TutorialMissionDog>(Prefabs.GetField(TestGame.Find<MissionController>(), "_mission"));
        game.AssertNoExceptions();
    }
}
