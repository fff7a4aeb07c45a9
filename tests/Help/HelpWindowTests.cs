using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class HelpWindowTests
{
    /// <summary>
    /// Job: the pause menu (Escape opens it, pausing the game, the input on the UI map) and its help window. Logs opens
    /// the game's data folder, Discord and Email their links (the stand-in only records them); Reset Position puts the
    /// player back at the shelter's start; Bug Report hides the pause menu while it asks for the report window
    /// (OpenBugReportEvent), then shows it again.
    /// </summary>
    [Fact]
    public void HelpWindowButtonsOpenLinksResetThePlayerAndAskForABugReport()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        List<OpenBugReportEvent> reports = game.Record<OpenBugReportEvent>();
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Transform pause = TestGame.Find<PauseMenu>().transform;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Boot.Resolve<GameTimeController>().PausedByThis(pause.GetComponent<PauseMenu>()));
        Assert.Equal(ActionMap.UI, Boot.Resolve<InputData>().ActionMap);
        MenuWorld.Click("Pause Menu/Buttons/Help Button");
        Boot.RunFrames(1);
        Transform help = pause.Find("Help Window");
        Assert.True(help.gameObject.activeInHierarchy);

        int opened = Application.OpenedUrls.Count;
        foreach (string button in new[] { "Logs Button", "Discord Button", "Email Button" })
        {
            MenuWorld.Click("Pause Menu/Help Window/" + button);
        }
        Assert.Equal("file://" + game.DataPath, Application.OpenedUrls[opened]);
        Assert.StartsWith("https://discord", Application.OpenedUrls[opened + 1]);
        Assert.StartsWith("mailto:", Application.OpenedUrls[opened + 2]);

        Transform player = TestGame.Find<PlayerInfo>().transform;
        player.position = Vector3.zero;
        MenuWorld.Click("Pause Menu/Help Window/Reset Position Button");
        Assert.Equal(new Vector3(45.5f, 0.828f, -16.5f), player.position);

        MenuWorld.Click("Pause Menu/Help Window/Bug Report Button");
        Assert.Equal(Vector3.zero, pause.localScale);
        Boot.RunFrames(2);
        Assert.Single(reports);
        Boot.RunFrames(12);
        Assert.Equal(Vector3.one, pause.localScale);
        game.AssertNoExceptions();
    }
}
