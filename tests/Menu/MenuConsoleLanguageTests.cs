using I2.Loc;
using Player;
using Xunit;

public class MenuConsoleLanguageTests
{
    /// <summary>
    /// Job: the developer console's change_language, by name or by code; an unknown language is refused, and so is
    /// a bare change_language, and the console goes on. The console stores nothing: the next start is in the settings'
    /// language.
    /// </summary>
    [Fact]
    public void MenuConsoleChangesTheLanguageAndGoesOnAfterAnError()
    {
        string dataPath;
        using (TestGame game = TestGame.New(AnimalType.Cat, closePopups: true))
        {
            dataPath = game.DataPath;
            Assert.Equal("English (EN)", LocalizationManager.CurrentLanguage);
            Assert.Contains("Changed to language: Polish", Boot.Console("change_language Polish"));
            Assert.Contains("is no supported", Boot.Console("change_language Klingon"));
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            Assert.Contains("Changed to language: Russian (RU)", Boot.Console("change_language ru"));

            Assert.Equal("> change_language\nWrong parameter\n", Boot.Console("change_language"));
            Assert.Contains("Changed to language: Polish", Boot.Console("change_language Polish"));
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.Equal("English (EN)", LocalizationManager.CurrentLanguage);
            game.AssertNoExceptions();
        }
    }
}
