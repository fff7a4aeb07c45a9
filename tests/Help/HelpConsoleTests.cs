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
    /// Job: the developer consoles. Typed, toggle_ui turns the UI's canvases off and on again; `difficulty` overrides
    /// one multiplier and refuses a wrong setting, value or a missing argument; send_email delivers one e-mail; a
    /// mistyped command, or one built but not registered (free_money), is answered as unknown and changes nothing, and
    /// spawn_item refuses an unknown item. The visual console (opened as its key does in the editor) lists the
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

        GameDifficulty difficulty = Boot.Resolve<GameDifficulty>();
        Assert.Equal("> difficulty Price 2.5\n", Boot.Console("difficulty Price 2.5"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);
        Assert.Contains("Wrong difficulty parameter: Foo", Boot.Console("difficulty Foo 2"));
        Assert.Contains("Wrong value parameter: much", Boot.Console("difficulty Price much"));
        Assert.Contains("Wrong parameter", Boot.Console("difficulty"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);

        EmailsDatabase emails = Boot.Resolve<EmailsDatabase>();
        int count = emails.GetEmailsList().Count;
        Boot.Console("send_email");
        Assert.Equal(count + 1, emails.GetEmailsList().Count);
        Assert.Contains(emails.GetEmailsList()[0].TopicParameters, p => p.Value == "Azor");

        int funds = Boot.Resolve<FundsManager>().AvailableFunds;
        Assert.Contains("Command not recognized.", Boot.Console("free_money"));
        Assert.Equal(funds, Boot.Resolve<FundsManager>().AvailableFunds);
        Assert.Contains("Wrong parameter", Boot.Console("spawn_item NoSuchItem"));

        VisualConsoleUI console = Boot.Resolve<VisualConsoleUI>();
        console.ToggleConsole(true);
        Button[] functions = console.GetComponentsInChildren<Button>();
        string[] paths = functions.Select(b => b.GetComponentInChildren<TMP_Text>().text).ToArray();
        Assert.Contains("Functions/SendEmail", paths);
        Assert.Contains("Functions/GenerateHorse", paths);
        funds = Boot.Resolve<FundsManager>().AvailableFunds;
        OfficeWorld.Click(functions[System.Array.IndexOf(paths, "Functions/FreeMoney")]);
        Assert.Equal(funds + 150000, Boot.Resolve<FundsManager>().AvailableFunds);
        game.AssertNoExceptions();
    }
}
