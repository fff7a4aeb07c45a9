using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneNameTests
{
    [Fact]
    public void SceneNamesMatchTheActiveScene()
    {
        using TestGame clean = TestGame.Clean();
        SceneManager.RegisterScene("Main Menu", 1, () => { });
        SceneManager.RegisterScene("Free Run Horse Map", 3, () => { });

        SceneManager.LoadScene(SceneName.MainMenu.GetSceneName());
        Assert.True(SceneName.MainMenu.CompareToCurrentScene());
        Assert.False(SceneName.Main.CompareToCurrentScene());

        SceneManager.LoadScene(SceneName.HorseRiding.GetSceneName());
        Assert.True(SceneName.HorseRiding.CompareToCurrentScene());
    }
}
