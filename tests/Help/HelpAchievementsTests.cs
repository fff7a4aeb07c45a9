using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HelpAchievementsTests
{
    private const string Window = "Settings/Gameplay Customization/";

    /// <summary>
    /// Job: the achievement and stat lists of the Steam installer asset. A new game moves the games-started stat and
    /// finishing the tutorial (skipped from the console) unlocks its achievement; neither happens in a game started
    /// with the Easy preset of the gameplay customisation, which turns achievements off.
    /// </summary>
    [Fact]
    public void HelpActionsUnlockAchievementsAndMoveStatsUnlessTurnedOff()
    {
        using TestGame game = TestGame.Menu();
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        steam.ResetAllStats();
        Click(Window + "Easy Button");
        Click(Window + "Save Button");
        Assert.True(Boot.NewGame(AnimalType.Cat));
        TestGame.DismissPopups();
        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        Assert.Equal(0, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Assert.False(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));

        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        Click(Window + "Default Button");
        Click(Window + "Save Button");
        Assert.True(Boot.NewGame(AnimalType.Dog));
        TestGame.DismissPopups();
        Assert.Equal(1, steam.GetIntStat("ACH_STARTED_NEW_GAME"));
        Boot.Console("skip_mission");
        Assert.True(steam.GetAchievement("ACH_TUTORIAL_FINISHED"));
        Assert.False(steam.GetAchievement("ACH_PROLOGUE_FINISHED"));
        game.AssertNoExceptions();
    }

    private static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
}
