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
    /// reached exactly at its threshold and lost below it. A neglected cat whose general status runs out is taken away:
    /// the main shelter loses 10 reputation and the taken-away summary comes up, its Close hidden before and after (once
    /// clicked). Reputation falling to zero shuts the shelter down: the game-over summary's Main Menu button, hidden
    /// until then, comes up and takes the player to the main menu.
    /// </summary>
    [Fact]
    public void EconomyReputationChangesPerShelterLevelsAndShutDown()
    {
        using TestGame game = ShelterWorld.NewGame();
        ReputationManager reputation = Boot.Resolve<ReputationManager>();
        List<ShelterShutDown> shutDowns = game.Record<ShelterShutDown>();
        List<RefreshShelterReputationEvent> refreshed = game.Record<RefreshShelterReputationEvent>();
        UnityEngine.UI.Button mainMenu = OfficeWorld.Button("Main Menu Button", TestGame.Find<GameOverSummary>());
        UnityEngine.UI.Button close = OfficeWorld.Button("Close Button", TestGame.Find<AnimalTakenAwaySummary>());
        Assert.False(mainMenu.IsActive() || close.IsActive());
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

        // A tick of the general status with every need empty takes the last point.
        game.Spawn(AnimalType.Cat, "Tom", needs: 0f).InternalState.SetState(1f, AnimalNeedType.GeneralStatus);
        Assert.True(TestGame.RunSecondsUntil(close.IsActive, 20f));
        Assert.Equal(1489f, Amount(ShelterName.Main));
        OfficeWorld.Click(close);
        TestGame.RunSeconds(1f);
        Assert.False(close.IsActive());

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = -1489, ShelterName = ShelterName.Main });
        Assert.Equal(0f, Amount(ShelterName.Main));
        Assert.Single(shutDowns);
        Assert.True(TestGame.RunSecondsUntil(mainMenu.IsActive, 2f));
        OfficeWorld.Click(mainMenu);
        Assert.True(Boot.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu", 200));
        game.AssertNoExceptions();
    }
}
