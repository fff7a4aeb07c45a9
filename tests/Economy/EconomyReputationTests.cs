using System.Collections.Generic;
using System.Linq;
using Player;
using Xunit;

public class EconomyReputationTests
{
    private static float Amount(ShelterName shelter) =>
        Boot.Resolve<ReputationManager>().Reputations.Find(r => r.ShelterName == shelter).ReputationAmount;

    /// <summary>The job: the console's make_me_famous gives both shelters 500 reputation, which lifts them to level 1.</summary>
    [Fact]
    public void EconomyMakeMeFamousRaisesBothSheltersToTheNextLevel()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(100000, 50000, 20000);
        ReputationManager reputation = Boot.Resolve<ReputationManager>();
        Assert.Equal(0, reputation.GetReputationLevel(ShelterName.Main));
        List<RefreshShelterReputationEvent> refreshed = game.Record<RefreshShelterReputationEvent>();
        List<ReputationLevelUpEvent> levelUps = game.Record<ReputationLevelUpEvent>();

        Assert.Contains("You got 500 reputation.", Boot.Console("make_me_famous"));

        Assert.Equal(512f, Amount(ShelterName.Main));
        Assert.Equal(512f, Amount(ShelterName.Horses));
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Main));
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Horses));
        RefreshShelterReputationEvent main = refreshed.Last(r => r.ShelterName == ShelterName.Main);
        Assert.Equal((1, 300f, 1500f, 512f), (main.Level, main.Min, main.Max, main.Value));
        Assert.Equal(0, levelUps.First().Level);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// ChangeReputationEvent changes only the named shelter; a level is reached exactly at its threshold and lost
    /// below it; reputation falling to zero shuts the shelter down.
    /// </summary>
    [Fact]
    public void EconomyReputationChangesPerShelterLevelsAndShutDown()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(100000, 50000, 20000);
        ReputationManager reputation = Boot.Resolve<ReputationManager>();
        List<ShelterShutDown> shutDowns = game.Record<ShelterShutDown>();

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 1488, ShelterName = ShelterName.Main });
        Assert.Equal(1500f, Amount(ShelterName.Main));
        Assert.Equal(12f, Amount(ShelterName.Horses));
        Assert.Equal(2, reputation.GetReputationLevel(ShelterName.Main));
        Assert.Equal(0, reputation.GetReputationLevel(ShelterName.Horses));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = -1, ShelterName = ShelterName.Main });
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Main));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 15000 - 12, ShelterName = ShelterName.Horses });
        Assert.Equal(5, reputation.GetReputationLevel(ShelterName.Horses));
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Main));
        Assert.Empty(shutDowns);

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = -1499, ShelterName = ShelterName.Main });
        Assert.Equal(0f, Amount(ShelterName.Main));
        Assert.Single(shutDowns);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// The leaderboard ranks the shelter among its league's rivals: rising past a rival sends the new-place email,
    /// falling behind one the drop email, and a change made while already above every rival promotes the shelter
    /// to the next league (with its award action).
    /// </summary>
    [Fact]
    public void EconomyLeaderboardRanksAndPromotesToTheNextLeague()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(2000, 1000, 400);
        LeaderboardManager leaderboard = Boot.Resolve<LeaderboardManager>();
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        List<RefreshLeaderBoardEvent> boards = game.Record<RefreshLeaderBoardEvent>();
        List<RefreshLeagueEvent> leagues = game.Record<RefreshLeagueEvent>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        void Change(int change) => game.Signals.Fire(new ChangeReputationEvent { ReputationChange = change, ShelterName = ShelterName.Main, AutoNotification = false });

        Change(500);
        Assert.Equal("New place in ranking", emails.Last().Topic.Split('/').Last());
        List<LeaderboardShelterInfo> board = boards.Last().Infos;
        Assert.Equal(new[] { 2000, 1000, 512, 400 }, board.Select(s => s.Points));
        Assert.True(board[2].MyShelter);
        Assert.Equal(2, leaderboard.CurrentPlaceIndex(512, ShelterName.Main));

        Change(-100);
        Assert.Single(emails);
        Change(-400);
        Assert.Equal("Drop in ranking", emails.Last().Topic.Split('/').Last());

        Change(2500);
        Assert.Equal(0, leaderboard.CurrentLeague(ShelterName.Main));
        Assert.Empty(leagues);
        Change(1);
        Assert.Equal(1, leaderboard.CurrentLeague(ShelterName.Main));
        Assert.Equal(1, Assert.Single(leagues).League);
        Assert.Contains(actions, a => a.Action == PlayerAction.FirstOnBronzeLeague);
        Assert.Equal(0, leaderboard.CurrentLeague(ShelterName.Horses));
        Assert.Empty(game.Exceptions);
    }
}
