using Player;
using UnityEngine;
using Xunit;

public class MenuStoreAndExitTests
{
    /// <summary>
    /// Job: the add-on store buttons and Exit in the menu. An add-on not owned keeps its store button; one owned (at a
    /// start where Steam says so) has it hidden. The menu plays its music (it turns itself off without a clip). Exit ends the game as Unity's player does:
    /// the frame ends, the scene goes and no frame runs any more.
    /// </summary>
    [Fact]
    public void MenuStoreButtonsFollowOwnershipAndExitEndsTheGame()
    {
        using (TestGame game = TestGame.Menu(null, DLCName.Horses))
        {
            Assert.Null(GameObject.Find("DLC Stores/Horses Store/Store Button"));
            MenuWorld.Click("DLC Stores/KittensAndPuppies Store/Store Button");
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu())
        {
            MenuWorld.Click("DLC Stores/Horses Store/Store Button");
            MainMenuMusicController music = TestGame.Find<MainMenuMusicController>();
            Assert.True(music.enabled);
            Assert.NotNull(music.GetComponent<AudioSource>().clip);

            MenuWorld.Click("Main Menu UI/Exit Button");
            Boot.RunFrames(1);
            Assert.True(Boot.HasQuit);
            Assert.Null(Object.FindObjectOfType<MainMenuUI>());
            int frame = Time.frameCount;
            Boot.RunFrames(5);
            Assert.Equal(frame, Time.frameCount);
            game.AssertNoExceptions();
        }
    }
}
