using Player;
using UnityEngine.SceneManagement;
using Xunit;

public class HelpAchievementsTests
{
    private const string Window = "Settings/Content/Gameplay Customization/";

    /// <summary>
    /// Job: the achievement and stat lists of the Steam installer asset. A new game moves the games-started stat and
    /// finishing the tutorial (skipped from the console) unlocks its achievement; neither happens in a game started
    /// with the Easy preset of the gameplay customisation, which turns achievements off. The reputation watcher
    /// unlocks Reputation_Max at the top level (the console's make_me_famous2), not at the first (make_me_famous).
    /// </summary>
    [Fact]
    public void HelpActionsUnlockAchievementsAndMoveStatsUnlessTurnedOff()
    {
        using TestGame game = TestGame.Menu();
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        steam.ResetAllStats();
        MenuWorld.OpenSettings();
        MenuWorld.Click(Window + "Easy Button");
        MenuWorld.Click(Window + "Save Button");
        Assert.True(Boot.NewGame(AnimalType.Cat));
        TestGame.DismissPopups();
        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        Assert.Equal(0, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Assert.False(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));

        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        MenuWorld.OpenSettings();
        MenuWorld.Click(Window + "Default Button");
        MenuWorld.Click(Window + "Save Button");
        Assert.True(Boot.NewGame(AnimalType.Dog));
        TestGame.DismissPopups();
        Assert.Equal(1, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Boot.Console("skip_mission");
        Assert.True(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));
        Assert.False(steam.GetAchievement("ACH_PROLOGUE_FINISHED"));
        Boot.Console("make_me_famous");
        Assert.False(steam.GetAchievement("Reputation_Max"));
        Boot.Console("make_me_famous2");
        Assert.True(steam.GetAchievement("Reputation_Max"));
        game.AssertNoExceptions();
    }
}
