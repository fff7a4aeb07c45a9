using Player;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameFromTheMenuReachesMainAndTheConsoleAnswers()
    {
        using TestGame game = TestGame.Started();
        Assert.NotNull(Boot.LoadMainMenu());
        Assert.True(Boot.NewGame(AnimalType.Cat));
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.NotNull(Boot.Resolve<FundsManager>());

        Assert.Contains("CleaningTools_Broom", Boot.Console("show_items_id"));
        Assert.NotEqual("", Boot.Console("difficulty").Trim());
        Assert.Empty(game.Exceptions);
    }
}
