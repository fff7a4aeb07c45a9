using Game.Databases.Upgrades;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

public class EconomyAchievementTests
{
    /// <summary>An entry of the Steam installer asset's achievement list.</summary>
    private static AchievmentAction Entry(string name, PlayerAction action, ItemType requiredType = ItemType.None)
    {
        AchievmentAction entry = new AchievmentAction();
        Prefabs.SetField(entry, "_achievmentName", name);
        Prefabs.SetField(entry, "_playerAction", action);
        Prefabs.SetField(entry, "_requiresItem", requiredType != ItemType.None);
        Prefabs.SetField(entry, "_requiredType", requiredType);
        Prefabs.SetField(entry, "_requieredItem", ItemID.UNASSIGNED);
        return entry;
    }

    /// <summary>
    /// The job: make_me_famous2 (5 000 000 reputation) reaches the top level and unlocks Reputation_Max through
    /// Steam; make_me_famous alone (level 1) does not. Spending every last coin unlocks BANKRUPT.
    /// </summary>
    [Fact]
    public void EconomyReputationAndFundsThresholdsUnlockSteamAchievements()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(100000000, 50000000, 20000000);
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        steam.ResetAllStats();

        Boot.Console("make_me_famous");
        Assert.False(steam.GetAchievement("Reputation_Max"));
        Boot.Console("make_me_famous2");
        Assert.True(steam.GetAchievement("Reputation_Max"));

        FundsManager funds = Boot.Resolve<FundsManager>();
        funds.Buy(funds.AvailableFunds - 1);
        Assert.False(steam.GetAchievement("BANKRUPT"));
        Assert.Equal(1, steam.GetIntStat("EARNED"));
        funds.Buy(1);
        Assert.True(steam.GetAchievement("BANKRUPT"));
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// The achievement list unlocks an entry on its action (winning the bronze league here), filters by item type
    /// when the entry asks for one, and unlocks nothing while the gameplay settings disallow achievements.
    /// </summary>
    [Fact]
    public void EconomyActionAchievementsFollowActionTypeAndSettings()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(300);
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        steam.ResetAllStats();
        AchievmentManager achievements = Boot.Resolve<AchievmentManager>();
        achievements.Achievments.Add(Entry("ACH_BRONZE", PlayerAction.FirstOnBronzeLeague));
        achievements.Achievments.Add(Entry("ACH_FOOD", PlayerAction.Buy, ItemType.Food));

        game.Signals.Fire(new PassActionEvent { Action = PlayerAction.Buy, ItemType = ItemType.Toy });
        Assert.False(steam.GetAchievement("ACH_FOOD"));
        Boot.Resolve<GameplaySettings>().AchievementsAllowed = false;
        game.Signals.Fire(new PassActionEvent { Action = PlayerAction.Buy, ItemType = ItemType.Food });
        Assert.False(steam.GetAchievement("ACH_FOOD"));
        Boot.Resolve<GameplaySettings>().AchievementsAllowed = true;
        game.Signals.Fire(new PassActionEvent { Action = PlayerAction.Buy, ItemType = ItemType.Food });
        Assert.True(steam.GetAchievement("ACH_FOOD"));

        // Past the only rival, then one more change while first: the bronze league is won.
        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 400, ShelterName = ShelterName.Main, AutoNotification = false });
        Assert.False(steam.GetAchievement("ACH_BRONZE"));
        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 1, ShelterName = ShelterName.Main, AutoNotification = false });
        Assert.True(steam.GetAchievement("ACH_BRONZE"));
        Assert.Empty(game.Exceptions);
    }
}
