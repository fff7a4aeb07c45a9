using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class OfficeComputerTests
{
    private static bool Shown(string app) => TestGame.Find<ComputerManager>().GetComponentsInChildren<AppWindow>(true).Single(w => w.name == app).gameObject.activeSelf;

    /// <summary>
    /// The job: left alone, the computer shows its screen saver, which goes as the player sits down. The desktop's
    /// icons open the apps (each closes with its hide clip; the home button hides them all); Escape logs out. The build
    /// mode icon leaves for build mode, Escape comes back from it (to the computer, not further); Escape a moment later
    /// logs out.
    /// </summary>
    [Fact]
    public void OfficeTheComputersDesktopOpensItsApps()
    {
        using TestGame game = ShelterWorld.NewGame();
        ComputerManager computer = TestGame.Find<ComputerManager>();
        GameObject saver = computer.GetComponentInChildren<ScreenSaver>().transform.GetChild(0).gameObject;
        TestGame.RunSeconds(19f);
        Assert.False(saver.activeSelf);
        TestGame.RunSeconds(2f);
        Assert.True(saver.activeSelf);

        OfficeWorld.LogIn();
        Assert.True(computer.Using);
        Assert.False(saver.activeSelf);
        OfficeWorld.Click("Emails Icon");
        OfficeWorld.Click("Office Icon");
        OfficeWorld.Click("Leaderboard Icon");
        Boot.RunFrames(1);
        Assert.True(Shown("Emails App") && Shown("Shelter Info Screen") && Shown("Leaderboard"));
        OfficeWorld.Click("Close Button", TestGame.Find<Leaderboard>());
        TestGame.RunSeconds(0.5f);
        Assert.False(Shown("Leaderboard"));
        Assert.True(Shown("Emails App"));
        OfficeWorld.Click("Home Button");
        TestGame.RunSeconds(0.5f);
        Assert.False(Shown("Emails App") || Shown("Shelter Info Screen"));

        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        Assert.False(computer.Using);
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);

        OfficeWorld.LogIn();
        OfficeWorld.Click("Build Mode Icon");
        TestGame.DismissPopups();
        Assert.True(Boot.Resolve<BuildMode>().BuildModeEnabled);
        Assert.False(computer.Using);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        Assert.False(Boot.Resolve<BuildMode>().BuildModeEnabled);
        Assert.True(computer.Using);
        TestGame.RunSeconds(1f);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        Assert.False(computer.Using);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Job: the done-actions app, hidden until its desktop icon shows it, lists each action the player has done with its
    /// count, and counts on while it shows: entering the computer once, then again.
    /// </summary>
    [Fact]
    public void OfficeTheDoneActionsAppListsThePlayersActions()
    {
        using TestGame game = ShelterWorld.NewGame();
        UnityEngine.UI.Text list = TestGame.Find<ComputerDoneActionsScreen>().GetComponentInChildren<UnityEngine.UI.Text>(true);
        Assert.False(Shown("Done Actions Screen"));
        OfficeWorld.LogIn();
        OfficeWorld.Click("Done Actions Icon");
        Assert.True(Shown("Done Actions Screen"));
        Assert.Contains("EnterComputer:        1\n", list.text);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        OfficeWorld.LogIn();
        Assert.Contains("EnterComputer:        2\n", list.text);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: the inbox's own buttons. A bill's e-mail, opened from the list, has an answer: paying it pays the bill.
    /// Opening another e-mail (a grant's: nothing to answer) marks the one left as read; mark as read closes it, its answer
    /// buttons hidden. The read tab lists the read ones; an e-mail opened there is deleted.
    /// </summary>
    [Fact]
    public void OfficeTheInboxOpensMarksAnswersAndDeletesEmails()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        EmailsDatabase inbox = Boot.Resolve<EmailsDatabase>();
        List<AnswerEmailEvent> answers = game.Record<AnswerEmailEvent>();
        Assert.True(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0));
        Email bill = OfficeWorld.Email("Energy bill");
        Email grant = OfficeWorld.Email("Animal shelter fundation");
        int owed = funds.Remittance;
        int available = funds.AvailableFunds;

        OfficeWorld.LogIn();
        OfficeWorld.Click("Emails Icon");
        OfficeWorld.Open(bill);
        Assert.True(OfficeWorld.Button("Answer Button").gameObject.activeSelf);
        OfficeWorld.Click("Answer Button");
        OfficeWorld.Click("Positive Answer Button");
        Assert.Equal(EmailAnswerTo.Finances, answers.Single().AnswerTo);
        Assert.Equal(available - owed, funds.AvailableFunds);
        Assert.Equal(0, funds.Remittance);

        OfficeWorld.Open(grant);
        Assert.True(bill.Read);
        Assert.False(OfficeWorld.Button("Answer Button").gameObject.activeSelf);
        OfficeWorld.Click("Mark As Read Button");
        Assert.True(grant.Read);
        Assert.False(OfficeWorld.Button("Positive Answer Button").IsActive());

        OfficeWorld.Click("Read Tab");
        OfficeWorld.Open(grant);
        OfficeWorld.Click("Delete Button");
        Assert.DoesNotContain(grant, inbox.GetEmailsList());
        Assert.Contains(bill, inbox.GetEmailsList());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: a tablet bought in the shop arrives in a package; taken out, it unlocks the tablet view: H now opens the
    /// HUD's more-info mode as the tablet (the game running), its button turns back to the classic view (paused) and H
    /// leaves. A second tablet is refunded.
    /// </summary>
    [Fact]
    public void OfficeABoughtTabletUnlocksTheTabletView()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        HUDController hud = TestGame.Find<HUDController>();
        int start = funds.AvailableFunds;
        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(((GameObject)Prefabs.GetField(hud, "_toggleTabletViewButton")).activeSelf);
        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);

        Package package = OfficeWorld.Buy(game, ItemID.Other_Tablet);
        Assert.Equal(start - 500, funds.AvailableFunds);
        // The interact click on the package in the player's focus opens it; its window lists the tablet.
        CareWorld.Unpack(package, ItemID.Other_Tablet);
        Assert.True(Boot.Resolve<ShelterDatabase>().TabletAvailable);
        TestGame.Answer(true);

        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        GameObject toggle = (GameObject)Prefabs.GetField(hud, "_toggleTabletViewButton");
        Assert.True(toggle.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        OfficeWorld.Click(toggle.GetComponent<UnityEngine.UI.Button>());
        Assert.Equal(0f, Time.timeScale);
        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        Assert.Equal(1f, Time.timeScale);

        Boot.Console("spawn_item Other_Tablet");
        Boot.RunFrames(1);
        Assert.Equal(start, funds.AvailableFunds);
        TestGame.Answer(true);
        game.AssertNoExceptions();
    }
}
