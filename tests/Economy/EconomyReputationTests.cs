using System.Collections.Generic;
using System.Linq;
using Player;
using Xunit;

public class EconomyReputationTests
{
    private static float Amount(ShelterName shelter) =>
        Boot.Resolve<ReputationManager>().Reputations.Find(r => r.ShelterName == shelter).ReputationAmount;

    /// <summary>
    /// The console's make_me_famous gives both shelters 500 reputation, which lifts them to level 1. A change of
    /// reputation (ChangeReputationEvent, as an adoption's summary fires it) changes only the named shelter; a level is
    /// reached exactly at its threshold and lost below it; reputation falling to zero shuts the shelter down.
    /// </summary>
    [Fact]
    public void EconomyReputationChangesPerShelterLevelsAndShutDown()
    {
        using TestGame game = ShelterWorld.NewGame();
        ReputationManager reputation = Boot.Resolve<ReputationManager>();
        List<ShelterShutDown> shutDowns = game.Record<ShelterShutDown>();
        List<RefreshShelterReputationEvent> refreshed = game.Record<RefreshShelterReputationEvent>();
        Assert.Equal(0, reputation.GetReputationLevel(ShelterName.Main));

        Assert.Contains("You got 500 reputation.", Boot.Console("make_me_famous"));
        Assert.Equal((512f, 512f), (Amount(ShelterName.Main), Amount(ShelterName.Horses)));
        Assert.Equal((1, 1), (reputation.GetReputationLevel(ShelterName.Main), reputation.GetReputationLevel(ShelterName.Horses)));
        RefreshShelterReputationEvent main = refreshed.Last(r => r.ShelterName == ShelterName.Main);
        Assert.Equal((1, 300f, 1500f, 512f), (main.Level, main.Min, main.Max, main.Value));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 988, ShelterName = ShelterName.Main });
        Assert.Equal(1500f, Amount(ShelterName.Main));
        Assert.Equal(512f, Amount(ShelterName.Horses));
        Assert.Equal(2, reputation.GetReputationLevel(ShelterName.Main));
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Horses));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = -1, ShelterName = ShelterName.Main });
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Main));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 15000 - 512, ShelterName = ShelterName.Horses });
        Assert.Equal(5, reputation.GetReputationLevel(ShelterName.Horses));
        Assert.Equal(1, reputation.GetReputationLevel(ShelterName.Main));
        Assert.Empty(shutDowns);

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = -1499, ShelterName = ShelterName.Main });
        Assert.Equal(0f, Amount(ShelterName.Main));
        Assert.Single(shutDowns);
        game.AssertNoExceptions();
    }
}
