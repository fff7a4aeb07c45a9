using System.Linq;
using Player;
using Unity.Services.Analytics;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuNoticesTests
{
    /// <summary>Job: the warning of the first start. OK hides it (its Hide clip closes it); the next start does not show it.</summary>
    [Fact]
    public void MenuWarningShowsOnceAndOkClosesIt()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            MenuWorld.Click("Warning/OK Button");
            Assert.True(TestGame.Find<Warning>().gameObject.activeSelf);
            Boot.RunFrames(30);
            Assert.False(TestGame.Find<Warning>().gameObject.activeSelf);
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.False(TestGame.Find<Warning>().gameObject.activeSelf);
            game.AssertNoExceptions();
        }
    }

    /// <summary>
    /// Job: analytics consent. Declined on a first start, the service is opted out. Accepted on another, the panel
    /// closes, the shelter's listeners send their events and, as the game exits, the session's; the next start asks
    /// no more and its settings can opt out (Are you sure? Yes), which the start after that remembers.
    /// </summary>
    [Fact]
    public void MenuAnalyticsConsentIsAskedOnceAndCanBeWithdrawn()
    {
        using (TestGame game = TestGame.Menu())
        {
            MenuWorld.Click("Analytics Acceptance Panel/Decline Button");
            Boot.RunFrames(30);
            Assert.False(TestGame.Find<AnalyticsAcceptancePanel>().gameObject.activeSelf);
            Assert.True(Service.OptedOut);
            game.AssertNoExceptions();
        }

        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            MenuWorld.Click("Analytics Acceptance Panel/Accept Button");
            Boot.RunFrames(30);
            Assert.False(TestGame.Find<AnalyticsAcceptancePanel>().gameObject.activeSelf);

            Assert.True(Boot.NewGame(AnimalType.Cat));
            TestGame.DismissPopups();
            InputSystemDriver.Tap("<Keyboard>/escape");
            Boot.RunFrames(2);
            MenuWorld.Click("Pause Menu/Buttons/Exit Game Button");
            TestGame.Answer(true);
            Assert.True(Boot.HasQuit);
            string[] sent = Service.Events.Select(e => e.Name).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "languageInGame", "languageSystem", "petsAdoptedSession", "petsTakenInSession", "putPetInWashingStationSession",
                "sessionTime", "testEvent", "testGameStart" }, sent);
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.False(TestGame.Find<AnalyticsAcceptancePanel>().gameObject.activeSelf);
            MenuWorld.OpenSettings();
            Button optOut = MenuWorld.Get<Button>("Settings/Content/Analytics Opt Out/Opt Out Button");
            Assert.True(optOut.interactable);
            MenuWorld.Click("Settings/Content/Analytics Opt Out/Opt Out Button");
            MenuWorld.Click("Settings/Content/Analytics Opt Out/Are You Sure Panel/Yes Button");
            Assert.False(optOut.interactable);
            Assert.True(Service.OptedOut);
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            MenuWorld.OpenSettings();
            Assert.False(MenuWorld.Get<Button>("Settings/Content/Analytics Opt Out/Opt Out Button").interactable);
            game.AssertNoExceptions();
        }
    }

    private static LocalAnalyticsService Service => (LocalAnalyticsService)AnalyticsService.Instance;
}
