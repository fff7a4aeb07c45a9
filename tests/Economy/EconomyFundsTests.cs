using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class EconomyFundsTests
{
    /// <summary>The job: a new shelter starts with its start funds; AddFundsEvent (missions, cleaning bonus) adds to them and tells the account.</summary>
    [Fact]
    public void EconomyNewGameStartsWithStartFundsAndAddFundsEventAddsToThem()
    {
        using TestGame game = TestGame.New();
        FundsManager funds = Boot.Resolve<FundsManager>();
        Assert.Equal(Boot.Resolve<FundsSetting>().StartFunds, funds.AvailableFunds);
        List<UpdateAccountStateEvent> account = game.Record<UpdateAccountStateEvent>();

        game.Signals.Fire(new AddFundsEvent { Value = 2500 });

        Assert.Equal(Boot.Resolve<FundsSetting>().StartFunds + 2500, funds.AvailableFunds);
        Assert.Equal(2500, funds.ReceivedFunds);
        Assert.Equal(funds.AvailableFunds, account.Last().AvailableFunds);
        Assert.Equal(2500, account.Last().Donations);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// Spending lowers the funds without counting as received; a negative price is refused; infinite money
    /// (a gameplay setting) never moves the balance.
    /// </summary>
    [Fact]
    public void EconomyBuyRefundAndInfiniteMoneyRules()
    {
        using TestGame game = TestGame.New();
        FundsManager funds = Boot.Resolve<FundsManager>();
        int start = funds.AvailableFunds;

        funds.Buy(700);
        Assert.Equal(start - 700, funds.AvailableFunds);
        Assert.Equal(0, funds.ReceivedFunds);
        Assert.Equal(-700, funds.Paid);
        Assert.True(funds.AbleToPay(start - 700));
        Assert.False(funds.AbleToPay(start - 699));

        funds.Refund(200);
        Assert.Equal(start - 500, funds.AvailableFunds);
        Assert.Equal(0, funds.ReceivedFunds);

        funds.Buy(-50);
        Assert.Equal(start - 500, funds.AvailableFunds);
        Assert.Single(game.Exceptions);
        game.Exceptions.Clear();

        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        settings.InfinityMoney = true;
        game.Signals.Fire(new RefreshSettingsEvent());
        Assert.Equal(9999999, funds.AvailableFunds);
        funds.Buy(1000);
        game.Signals.Fire(new AddFundsEvent { Value = 10 });
        Assert.Equal(9999999, funds.AvailableFunds);
        Assert.True(funds.AbleToPay(int.MaxValue));
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// A grant (forced as ForceToPassGrantsEvent does) pays the table's amount for the reputation level plus the
    /// per-animal bonus, times the difficulty's grant multiplier set through the console's "difficulty" command;
    /// no grant comes while the funds process is locked (the tutorial locks it) and it comes once unlocked.
    /// </summary>
    [Fact]
    public void EconomyGrantScalesWithDifficultyAndWaitsWhileLocked()
    {
        using TestGame game = TestGame.New();
        FundsManager funds = Boot.Resolve<FundsManager>();
        FundsSetting setting = Boot.Resolve<FundsSetting>();
        // Levels 0..2 read the table at index 1: a fixed 300 there makes the grant exact.
        setting.GrantsPerReputation[1] = new Vector2Int(300, 301);
        setting.BonusForWashingModule = 0;
        setting.BonusForVet = 0;
        Boot.Console("difficulty BaseGrants 2");
        Assert.Equal(2f, Boot.Resolve<GameDifficulty>().BaseGrantsMultiplier);
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();

        game.Signals.Fire(new ToggleLockFundsProcessEvent { Lock = true });
        int before = funds.AvailableFunds;
        game.Signals.Fire(new ForceToPassGrantsEvent());
        Boot.RunFrames(3);
        Assert.Equal(before, funds.AvailableFunds);

        game.Signals.Fire(new ToggleLockFundsProcessEvent { Lock = false });
        Boot.RunFrames(1);
        int animals = Boot.Resolve<MyAnimalsDataBase>().GetAnimalsCount();
        int expected = (300 + animals * setting.BonusPerAnimal) * 2;
        Assert.Equal(before + expected, funds.AvailableFunds);
        Assert.Equal(expected, funds.ReceivedFunds);
        SendEmailEvent grantEmail = Assert.Single(emails, e => e.Type == EmailType.Finances);
        Assert.Equal(expected.ToString(), grantEmail.ContentParameters[0].Value.ToString());

        // The next grant waits for the new interval.
        Boot.RunFrames(5);
        Assert.Equal(before + expected, funds.AvailableFunds);
        Assert.Empty(game.Exceptions);
    }
}

public class EconomyBillsTests
{
    /// <summary>
    /// When the bill timer runs out (30 to 40 game minutes) a bill is added to what is owed and its email is sent.
    /// </summary>
    [Fact]
    public void EconomyBillArrivesWhenItsTimerRunsOut()
    {
        using TestGame game = TestGame.New();
        FundsManager funds = Boot.Resolve<FundsManager>();
        FundsSetting setting = Boot.Resolve<FundsSetting>();
        for (int level = 0; level < setting.BillsPerReputation.Length; level++)
        {
            setting.BillsPerReputation[level] = new Vector2Int(100, 101);
        }
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        game.Signals.Fire(new ToggleLockFundsProcessEvent { Lock = false });

        TestGame.DismissPopups();
        // 41 game minutes: frames of a third of a second (the longest deltaTime) at a hundredfold time scale.
        PlayerLoop.FrameDelta = 1f / 3f;
        Time.timeScale = 100f;
        try
        {
            Boot.RunFrames(80);
        }
        finally
        {
            PlayerLoop.FrameDelta = 1f / 60f;
            Time.timeScale = 1f;
        }
        Assert.True(funds.Remittance >= 100);
        Assert.Contains(emails, e => e.Topic.EndsWith("Energy bill"));
    }

    /// <summary>
    /// A bill owed in a save comes back on load; paying it (the computer's pay button fires PayRemittanceEvent) is
    /// refused while the funds are short (a bank email instead), answering the bill email pays it once affordable,
    /// and with nothing owed the bank only says there are no bills.
    /// </summary>
    [Fact]
    public void EconomyOwedBillIsPaidOnlyWhenAffordable()
    {
        string dataPath;
        using (TestGame first = TestGame.New())
        {
            dataPath = first.DataPath;
            SaveLoadGameManager saves = Boot.Resolve<SaveLoadGameManager>();
            // A bill of 12000 owed at save time (FundsManager writes its block first, on the same SaveGameEvent).
            first.Signals.Subscribe<SaveGameEvent>(() => saves.SaveData.FundsSave.Remittance = 12000);
            Assert.NotNull(Boot.Save("bills"));
        }

        using TestGame game = TestGame.Load(dataPath, "bills");
        FundsManager funds = Boot.Resolve<FundsManager>();
        int start = Boot.Resolve<FundsSetting>().StartFunds;
        Assert.Equal(start, funds.AvailableFunds);
        Assert.Equal(12000, funds.Remittance);
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();

        game.Signals.Fire(new PayRemittanceEvent());
        Assert.Equal(start, funds.AvailableFunds);
        Assert.Equal(12000, funds.Remittance);
        Assert.Contains("Money status", Assert.Single(emails).Topic);

        game.Signals.Fire(new AddFundsEvent { Value = 5000 });
        game.Signals.Fire(new AnswerEmailEvent { AnswerTo = EmailAnswerTo.Finances });
        Assert.Equal(start + 5000 - 12000, funds.AvailableFunds);
        Assert.Equal(0, funds.Remittance);

        game.Signals.Fire(new PayRemittanceEvent());
        Assert.Equal(start + 5000 - 12000, funds.AvailableFunds);
        Assert.Contains("No bills", emails.Last().Topic);
        Assert.Equal(2, emails.Count);
        Assert.Empty(game.Exceptions);
    }
}
