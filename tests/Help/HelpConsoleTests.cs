using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VisualDebug;
using Xunit;

public class HelpConsoleTests
{
    /// <summary>
    /// Job: the developer consoles. Typed, toggle_ui turns the UI's canvases off and on again; a mistyped command is
    /// answered as unknown and changes nothing. The visual console (opened as its key does in the editor) lists the
    /// shelter's remote functions, and its FreeMoney button adds the funds.
    /// </summary>
    [Fact]
    public void HelpConsoleCommandsActAndTheVisualConsoleListsItsFunctions()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        Canvas ui = GameObject.Find("UI").GetComponent<Canvas>();
        Assert.Equal("> toggle_ui\n", Boot.Console("toggle_ui"));
        Assert.False(ui.enabled);
        Boot.Console("toggle_ui");
        Assert.True(ui.enabled);
        Assert.Contains("Command not recognized.", Boot.Console("toggle_iu"));
        Assert.True(ui.enabled);

        VisualConsoleUI console = Boot.Resolve<VisualConsoleUI>();
        console.ToggleConsole(true);
        Button[] functions = console.GetComponentsInChildren<Button>();
        string[] paths = functions.Select(b => b.GetComponentInChildren<TMP_Text>().text).ToArray();
        Assert.Contains("Functions/SendEmail", paths);
        Assert.Contains("Functions/GenerateHorse", paths);
        int funds = Boot.Resolve<FundsManager>().AvailableFunds;
        functions[System.Array.IndexOf(paths, "Functions/FreeMoney")].onClick.Invoke();
        Assert.Equal(funds + 150000, Boot.Resolve<FundsManager>().AvailableFunds);
        game.AssertNoExceptions();
    }
}
