using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DlcIntroTests
{
    /// <summary>
    /// The intro loads the main menu behind itself but holds it back while its logo shows; once the animation
    /// reports it is done, the menu comes in, the intro hides and unloads itself, and the menu starts a game.
    /// </summary>
    [Fact]
    public void DlcIntroMovesOnToTheMainMenu()
    {
        using TestGame game = TestGame.Started();
        SceneManager.LoadScene("Intro");
        Boot.RunFrames(60);
        Assert.Null(Object.FindObjectOfType<MainMenuUI>());
        Assert.NotNull(Object.FindObjectOfType<Intro>());

        Assert.True(Boot.RunUntil(() => Object.FindObjectOfType<MainMenuUI>() != null && !SceneManager.GetSceneByName("Intro").isLoaded, Boot.StepFrameLimit));
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.Null(Object.FindObjectOfType<Intro>(true));
        Assert.True(Boot.NewGame(AnimalType.Dog));
        Assert.Empty(game.Exceptions);
    }
}
