using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowShelterNameTests
{
    /// <summary>
    /// Job: renaming the shelter on the computer's name screen as the player does (Change Name opens the panel with
    /// the current name, Apply sends the typed one): the screen and the shelter take the new name, an empty name is
    /// ignored (the panel closes anyway), and the name comes back on the screen after a save and a load.
    /// </summary>
    [Fact]
    public void FlowRenamingTheShelterOnTheComputerIsShownAndSurvivesSaveAndLoad()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        Boot.RunFrames(3);
        ComputerChangeShelterNameController screen = TestGame.Find<ComputerChangeShelterNameController>();
        Assert.Equal(TestGame.Find<ShelterNameController>().AnimalShelterName, Label(screen).text);

        Rename(screen, "Whisker Haven");
        Boot.RunFrames(1);
        Assert.False(((GameObject)Prefabs.GetField(screen, "_changeNamePanel")).activeSelf);
        Assert.Equal("Whisker Haven", Label(screen).text);
        Assert.Equal("Whisker Haven", TestGame.Find<ShelterNameController>().AnimalShelterName);

        Rename(screen, "");
        Boot.RunFrames(1);
        Assert.False(((GameObject)Prefabs.GetField(screen, "_changeNamePanel")).activeSelf);
        Assert.Equal("Whisker Haven", Label(screen).text);

        Assert.NotNull(Boot.Save("named"));
        TestGame.ReloadFromMenu("named");
        Assert.Equal("Whisker Haven", Label(TestGame.Find<ComputerChangeShelterNameController>()).text);
        game.AssertNoExceptions();
    }

    /// <summary>Clicks Change Name, checks the field holds the current name, types the new one and clicks Apply.</summary>
    private static void Rename(ComputerChangeShelterNameController screen, string name)
    {
        screen.transform.Find("Change Name Button").GetComponent<Button>().onClick.Invoke();
        GameObject panel = (GameObject)Prefabs.GetField(screen, "_changeNamePanel");
        Assert.True(panel.activeSelf);
        TMP_InputField field = (TMP_InputField)Prefabs.GetField(screen, "_shelterNameInput");
        Assert.Equal(Label(screen).text, field.text);
        field.text = name;
        panel.transform.Find("Apply Button").GetComponent<Button>().onClick.Invoke();
    }

    private static TextMeshProUGUI Label(ComputerChangeShelterNameController screen) => (TextMeshProUGUI)Prefabs.GetField(screen, "_shelterName");
}
