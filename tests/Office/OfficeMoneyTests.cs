using System.Collections.Generic;
using System.Linq;
using Player;
using TMPro;
using UnityEngine.InputSystem;
using Xunit;

public class OfficeMoneyTests
{
    /// <summary>
    /// The job: grants and bills follow the reputation level (FundsSetting's rows): at level 0 a grant of 500 to 999
    /// and a bill of 100 to 199, which the office screen shows and its pay button pays (with nothing owed it only brings
    /// the bank's no-bills e-mail); at level 3 a grant of 750 to 1499 plus 3 × 500 and a bill of 400 to 799, both
    /// scaled by the console's difficulty (grants twofold, bills a hundredfold). That debt, larger than the funds, is
    /// refused at the office screen with the bank's e-mail, and again by answering it.
    /// </summary>
    [Fact]
    public void OfficeGrantsAndBillsFollowTheReputationLevel()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        int Grant() => int.Parse(emails.First(e => e.Topic.EndsWith("fundation")).ContentParameters[0].Value);
        string ToPay() => ((TextMeshProUGUI)Prefabs.GetField(TestGame.Find<ComputerInfoAnimalShelter>(), "_toPay")).text;
        int bonus = Boot.Resolve<MyAnimalsDataBase>().GetAnimalsCount() * Boot.Resolve<FundsSetting>().BonusPerAnimal;
        Assert.True(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0));
        Assert.InRange(Grant(), 500 + bonus, 999 + bonus);
        int bill = funds.Remittance;
        Assert.InRange(bill, 100, 199);
        int available = funds.AvailableFunds;

        OfficeWorld.LogIn();
        OfficeWorld.Click("Office Icon");
        Boot.RunFrames(1);
        Assert.Equal(bill.ToString(), ToPay());
        OfficeWorld.Click("Pay Off Debt Button");
        Assert.Equal((available - bill, 0), (funds.AvailableFunds, funds.Remittance));
        Assert.Equal("0", ToPay());
        OfficeWorld.Click("Pay Off Debt Button");
        Assert.EndsWith("No bills", emails.Last().Topic);
        Assert.Equal(available - bill, funds.AvailableFunds);
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);

        for (int i = 0; i < 7; i++)
        {
            Boot.Console("make_me_famous_main");
        }
        Assert.Equal(3, Boot.Resolve<ReputationManager>().GetReputationLevel(ShelterName.Main));
        Boot.Console("difficulty BillAmount 100");
        Boot.Console("difficulty BaseGrants 2");
        TestGame.DismissPopups();
        OfficeWorld.Stir();
        emails.Clear();
        Assert.True(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0));
        Assert.InRange(Grant(), (2250 + bonus) * 2, (2999 + bonus) * 2);
        int debt = funds.Remittance;
        Assert.InRange(debt, 40000, 79900);
        available = funds.AvailableFunds;
        Assert.True(debt > available);

        OfficeWorld.LogIn();
        OfficeWorld.Click("Office Icon");
        OfficeWorld.Click("Pay Off Debt Button");
        Assert.Equal((available, debt), (funds.AvailableFunds, funds.Remittance));
        Email bank = OfficeWorld.Email("Money status");
        OfficeWorld.Click("Emails Icon");
        OfficeWorld.Open(bank);
        OfficeWorld.Click("Answer Button");
        OfficeWorld.Click("Positive Answer Button");
        Assert.Equal((available, debt), (funds.AvailableFunds, funds.Remittance));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// While the introduction missions run, the funds process is locked: game time brings no grant and no bill. Once
    /// they are skipped (the console's skip_mission) the bills come.
    /// </summary>
    [Fact]
    public void OfficeNoGrantsOrBillsDuringTheTutorial()
    {
        using TestGame game = TestGame.New(closePopups: true);
        FundsManager funds = Boot.Resolve<FundsManager>();
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        int available = funds.AvailableFunds;
        Assert.False(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0 || funds.AvailableFunds != available));
        Assert.DoesNotContain(emails, e => e.Type == EmailType.Finances);

        Boot.Console("skip_mission");
        TestGame.DismissPopups();
        Assert.True(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: the shelter is ranked among its league's rivals (LeaderboardBase's data). Passing rivals (the console's
    /// make_me_famous_main) sends the new-place e-mail and moves it up the board on the computer's ranking app; a gain
    /// made while first promotes it to the next league, whose rivals the board then shows.
    /// </summary>
    [Fact]
    public void OfficeTheLeaderboardRanksTheShelterAmongItsRivals()
    {
        using TestGame game = ShelterWorld.NewGame();
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        OfficeWorld.LogIn();
        OfficeWorld.Click("Leaderboard Icon");
        Boot.RunFrames(1);
        string Board()
        {
            Boot.RunFrames(1);
            List<LeaderboardPanel> panels = (List<LeaderboardPanel>)Prefabs.GetField(TestGame.Find<Leaderboard>(), "_spawnedPanels");
            return string.Join(", ", panels.Select(p => ((TextMeshProUGUI)Prefabs.GetField(p, "_name")).text + " " + ((TextMeshProUGUI)Prefabs.GetField(p, "_points")).text));
        }
        string mine = Boot.Resolve<ShelterNameController>().AnimalShelterName;
        Assert.Equal($"Rival 1 1 000, Rival 2 500, Rival 3 100, {mine} 12", Board());

        Boot.Console("make_me_famous_main");
        Assert.EndsWith("New place in ranking", emails.Single().Topic);
        Assert.Equal($"Rival 1 1 000, {mine} 512, Rival 2 500, Rival 3 100", Board());
        Boot.Console("make_me_famous_main");
        Assert.Equal(2, emails.Count(e => e.Topic.EndsWith("New place in ranking")));
        Assert.StartsWith(mine, Board());

        Boot.Console("make_me_famous_main");
        Assert.Equal(1, Boot.Resolve<LeaderboardManager>().CurrentLeague(ShelterName.Main));
        Assert.Contains(emails, e => e.Topic.EndsWith("Present"));
        Assert.Equal($"Rival 1 5 000, Rival 2 3 000, Rival 3 2 000, {mine} 1 512", Board());
        Assert.Contains(emails.Select(e => e.Topic), t => t.EndsWith("Present"));
        game.AssertNoExceptions();
    }
}
