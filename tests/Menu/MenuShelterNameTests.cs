using Player;
using TMPro;
using Xunit;

public class MenuShelterNameTests
{
    /// <summary>
    /// Job: naming the shelter in the menu before a new game. The last name typed is the new shelter's; an emptied
    /// field falls back to the default name; the name is saved with the game and comes back with it at the next start
    /// (whose menu field starts from the default again).
    /// </summary>
    [Fact]
    public void MenuShelterNameTypedBeforeANewGameNamesTheShelter()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            TMP_InputField field = MenuWorld.Get<TMP_InputField>("Shelter Name/Name Field");
            string defaultName = field.text;
            Assert.NotEmpty(defaultName);
            field.text = "Whisker Haven";
            field.text = "";
            Assert.Equal(defaultName, field.text);
            field.text = "Paws Place";

            Assert.True(Boot.NewGame(AnimalType.Dog));
            TestGame.DismissPopups();
            Assert.Equal("Paws Place", TestGame.Find<ShelterNameController>().AnimalShelterName);
            Assert.NotNull(Boot.Save("named"));
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.NotEqual("Paws Place", MenuWorld.Get<TMP_InputField>("Shelter Name/Name Field").text);
            Assert.True(Boot.LoadGame("named"));
            Boot.RunFrames(2);
            Assert.Equal("Paws Place", TestGame.Find<ShelterNameController>().AnimalShelterName);
            game.AssertNoExceptions();
        }
    }
}
