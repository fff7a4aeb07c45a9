using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class EconomyRankingTests
{
    /// <summary>
    /// The job: a shelter first in its league's ranking moves up a league at its next change of reputation (as an
    /// adoption's summary fires it), and the courier's drone brings the league's prize in a package: the local ranking's
    /// award, then the regional's. Each package opened (the interact click on it in the player's focus), the award's
    /// entry clicked puts the award into the player's hands. The last league won, its prize comes once: later changes of
    /// reputation do not bring it again.
    /// </summary>
    [Fact]
    public void EconomyMovingUpALeagueBringsItsPrize()
    {
        using TestGame game = ShelterWorld.NewGame();
        LeaderboardManager ranking = Boot.Resolve<LeaderboardManager>();
        ReputationManager reputation = Boot.Resolve<ReputationManager>();
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        foreach ((int first, ItemID award) in new[] { (1100, ItemID.Decorations_Award_WinLocalRanking), (5100, ItemID.Decorations_Award_WinRegionalRanking) })
        {
            int league = ranking.CurrentLeague(ShelterName.Main);
            float amount = reputation.Reputations.Find(r => r.ShelterName == ShelterName.Main).ReputationAmount;
            game.Signals.Fire(new ChangeReputationEvent { ReputationChange = (int)(first - amount), ShelterName = ShelterName.Main });
            Assert.Equal(league, ranking.CurrentLeague(ShelterName.Main));
            game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 100, ShelterName = ShelterName.Main });
            Assert.Equal(league + 1, ranking.CurrentLeague(ShelterName.Main));

            Assert.True(Boot.RunUntil(() => Object.FindObjectsOfType<Package>().Any(p => !p.Sending && p.GetBoughtItems().Any(i => i.Id == award)), Boot.StepFrameLimit));
            Package package = Object.FindObjectsOfType<Package>().Single(p => !p.Sending && p.GetBoughtItems().Count > 0);
            Assert.Equal(award, CareWorld.Unpack(package, award).GetItemID());
            Assert.Empty(package.GetBoughtItems());
            InputSystemDriver.Tap("<Keyboard>/5");
            Boot.RunFrames(2);
            Assert.Null(hand.HeldInteractable());
        }
        Assert.Contains(actions, a => a.Action == PlayerAction.FirstOnBronzeLeague);
        Assert.Contains(actions, a => a.Action == PlayerAction.FirstOnSilverLeague);

        float reached = reputation.Reputations.Find(r => r.ShelterName == ShelterName.Main).ReputationAmount;
        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = (int)(15100 - reached), ShelterName = ShelterName.Main });
        for (int i = 0; i < 3; i++)
        {
            game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 100, ShelterName = ShelterName.Main });
        }
        Assert.Single(actions, a => a.Action == PlayerAction.FirstOnGoldLeague);
        game.AssertNoExceptions();
        Assert.DoesNotContain(game.Errors, e => e.Contains("item database"));
    }
}
