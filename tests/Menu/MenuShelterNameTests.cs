using Player;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuShelterNameTests
{
    /// <summary>
    /// Job: naming the shelter in the menu before a new game. The last name typed is the new shelter's, and its sign
    /// shows it; an emptied field falls back to the default name; the name is saved with the game and comes back with
    /// it at the next start (whose menu field starts from the default again).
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

            // A free game (no tutorial, which locks saving), as TestGame.New starts one.
            MenuWorld.TurnMissionsOff();
            Assert.True(Boot.NewGame(AnimalType.Dog));
            TestGame.DismissPopups();
            Assert.Equal("Paws Place", TestGame.Find<ShelterNameController>().AnimalShelterName);
            Assert.Equal("Paws Place", Sign());
            Assert.NotNull(Boot.Save("named"));
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.NotEqual("Paws Place", MenuWorld.Get<TMP_InputField>("Shelter Name/Name Field").text);
            Assert.True(Boot.LoadGame("named"));
            Boot.RunFrames(2);
            Assert.Equal("Paws Place", TestGame.Find<ShelterNameController>().AnimalShelterName);
            Assert.Equal("Paws Place", Sign());
            game.AssertNoExceptions();
        }
    }

    /// <summary>
    /// Job: renaming the shelter on the computer's name screen as the player does (sat at the computer, whose screen
    /// takes clicks only then; Change Name opens the panel with the current name, Apply sends the typed one): the
    /// screen, the shelter and its sign take the new name, and an empty name is ignored (the panel closes anyway).
    /// </summary>
    [Fact]
    public void MenuRenamingTheShelterOnTheComputer()
    {
        using TestGame game = ShelterWorld.NewGame();
        OfficeWorld.LogIn();
        ComputerChangeShelterNameController screen = TestGame.Find<ComputerChangeShelterNameController>();
        Assert.Equal(TestGame.Find<ShelterNameController>().AnimalShelterName, Label(screen).text);

        Rename(screen, "Whisker Haven");
        Boot.RunFrames(1);
        Assert.False(((GameObject)Prefabs.GetField(screen, "_changeNamePanel")).activeSelf);
        Assert.Equal("Whisker Haven", Label(screen).text);
        Assert.Equal("Whisker Haven", TestGame.Find<ShelterNameController>().AnimalShelterName);
        Assert.Equal("Whisker Haven", Sign());

        Rename(screen, "");
        Boot.RunFrames(1);
        Assert.False(((GameObject)Prefabs.GetField(screen, "_changeNamePanel")).activeSelf);
        Assert.Equal("Whisker Haven", Label(screen).text);
        Assert.Equal("Whisker Haven", TestGame.Find<ShelterNameController>().AnimalShelterName);
        Assert.Equal("Whisker Haven", Sign());
        game.AssertNoExceptions();
    }

    /// <summary>Clicks Change Name, checks the field holds the current name, types the new one and clicks Apply.</summary>
    private static void Rename(ComputerChangeShelterNameController screen, string name)
    {
        OfficeWorld.Click("Change Name Button", screen);
        GameObject panel = (GameObject)Prefabs.GetField(screen, "_changeNamePanel");
        Assert.True(panel.activeSelf);
        TMP_InputField field = (TMP_InputField)Prefabs.GetField(screen, "_shelterNameInput");
        Assert.Equal(Label(screen).text, field.text);
        field.text = name;
        OfficeWorld.Click("Apply Button", panel.transform);
    }

    /// <summary>The name the shelter's sign shows.</summary>
    private static string Sign() => MenuWorld.Get<TextMeshProUGUI>("Shelter Sign/Text").text;

    private static TextMeshProUGUI Label(ComputerChangeShelterNameController screen) => (TextMeshProUGUI)Prefabs.GetField(screen, "_shelterName");
}
