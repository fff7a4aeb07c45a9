using Player;
using UnityEngine.SceneManagement;
using Xunit;

public class HelpAchievementsTests
{
    /// <summary>
    /// Job: the achievement and stat lists of the Steam installer asset. A new game moves the games-started stat and
    /// finishing the tutorial (skipped from the console) unlocks its achievement; neither happens while the gameplay
    /// settings disallow achievements (as a cheat chosen in the new game's settings does).
    /// </summary>
    [Fact]
    public void HelpActionsUnlockAchievementsAndMoveStatsUnlessDisallowed()
    {
        using TestGame game = TestGame.Menu();
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        steam.ResetAllStats();
        settings.AchievementsAllowed = false;
        Assert.True(Boot.NewGame(AnimalType.Cat));
        TestGame.DismissPopups();
        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        Assert.Equal(0, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Assert.False(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));

        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        settings.AchievementsAllowed = true;
        Assert.True(Boot.NewGame(AnimalType.Dog));
        TestGame.DismissPopups();
        Assert.Equal(1, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Boot.Console("skip_mission");
        Assert.True(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));
        Assert.False(steam.GetAchievement("ACH_PROLOGUE_FINISHED"));
        game.AssertNoExceptions();
    }
}
