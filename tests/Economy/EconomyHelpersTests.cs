using System.Collections.Generic;
using System.Linq;
using Player;
using Xunit;

public class EconomyHelpersTests
{
    /// <summary>
    /// The job: hiring a helper from the pool for the main shelter charges the wage and slows the main shelter's
    /// need decline (not the horses'); firing restores it. How many may be hired follows the reputation level.
    /// </summary>
    [Fact]
    public void EconomyHiringAHelperChargesTheWageAndSlowsNeedDecline()
    {
        using TestGame game = TestGame.New();
        EconomyWorld.SetRivals(100000, 50000, 20000);
        HelpersManager helpers = Boot.Resolve<HelpersManager>();
        HelperBonusesManager bonuses = Boot.Resolve<HelperBonusesManager>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        Assert.Equal(10, helpers.HelpersToHire.Count);
        Assert.False(helpers.CanHireAnotherHelper(ShelterName.Main));

        game.Signals.Fire(new ChangeReputationEvent { ReputationChange = 1500, ShelterName = ShelterName.Main });
        Assert.True(helpers.CanHireAnotherHelper(ShelterName.Main));
        Assert.False(helpers.CanHireAnotherHelper(ShelterName.Horses));
        HelperInfo helper = helpers.HelpersToHire[0];
        Assert.True(helpers.CanPayForHelper(helper));
        int before = funds.AvailableFunds;

        helpers.HireHelper(helper, ShelterName.Main);

        Assert.Equal(before - helper.Wage, funds.AvailableFunds);
        Assert.DoesNotContain(helper, helpers.HelpersToHire);
        Assert.Equal(new[] { helper }, helpers.HiredHelpersDogsCats);
        Assert.Equal(1f - helper.Skills.AnimalNeedsSlowdown, bonuses.SlowerAnimalNeedDecilneDogsCats, 4);
        Assert.Equal(1f, bonuses.SlowerAnimalNeedDecilneHorses);
        Assert.False(helpers.CanHireAnotherHelper(ShelterName.Main));

        helpers.FireHelper(helper, ShelterName.Main);
        Assert.Empty(helpers.HiredHelpersDogsCats);
        Assert.Equal(1f, bonuses.SlowerAnimalNeedDecilneDogsCats);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>The slowdown of many helpers stops at the bonus floor; a helper is unaffordable once the funds are below the wage.</summary>
    [Fact]
    public void EconomyHelperBonusIsCappedAndWageMustBeAffordable()
    {
        using TestGame game = TestGame.New();
        HelpersManager helpers = Boot.Resolve<HelpersManager>();
        HelperBonusesManager bonuses = Boot.Resolve<HelperBonusesManager>();
        foreach (HelperInfo helper in helpers.HelpersToHire.Take(6).ToList())
        {
            helpers.HireHelper(helper, ShelterName.Horses);
        }
        Assert.Equal(bonuses.MaxSlowerNeedDeclineBonus, bonuses.SlowerAnimalNeedDecilneHorses);
        Assert.Equal(1f, bonuses.SlowerAnimalNeedDecilneDogsCats);

        FundsManager funds = Boot.Resolve<FundsManager>();
        HelperInfo next = helpers.HelpersToHire[0];
        funds.Buy(funds.AvailableFunds - next.Wage + 1);
        Assert.False(helpers.CanPayForHelper(next));
        Assert.Empty(game.Exceptions);
    }
}
