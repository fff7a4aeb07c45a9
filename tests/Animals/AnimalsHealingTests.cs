using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using Xunit;

public class AnimalsHealingTests
{
    /// <summary>
    /// An animal falling sick (as a carrier's InitAnimal adds its disease) loses the disease's health at once and is
    /// sick; its health drains and does not regenerate; the wrong medicine costs health and cures nothing; the
    /// medicine the disease needs (a wound: the plaster) cures it, the cure is reported and health comes back.
    /// </summary>
    [Fact]
    public void AnimalsDiseaseDrainsHealthUntilItsMedicineCuresIt()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInternalState state = cat.InternalState;
        List<PassActionEvent> actions = game.Record<PassActionEvent>();

        cat.DiseasesController.AddDisease(Diseases.Wound, false);
        Assert.True(cat.DiseasesController.IsSick());
        Assert.Equal(80f, state.Health, 3);
        cat.DiseasesController.AddDisease(Diseases.Wound, false);
        Assert.Single(cat.DiseasesController.AnimalDiseases);
        Assert.Equal(80f, state.Health, 3);

        TestGame.RunSeconds(10f);
        Assert.InRange(state.Health, 74f, 76f);

        float health = state.Health;
        cat.DiseasesController.ApplyMedicine(Medicine.Pills);
        TestGame.RunSeconds(6f);
        Assert.True(cat.DiseasesController.IsSick());
        Assert.InRange(state.Health, health - 5f - 3.5f, health - 5f - 2.5f);

        cat.DiseasesController.ApplyMedicine(Medicine.Plaster);
        TestGame.RunSeconds(6f);
        Assert.False(cat.DiseasesController.IsSick());
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalCured);
        Assert.Equal(100f, state.Health, 3);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The console's heal_all cures every animal's every disease, and the shelter counts no sick animal.
    /// </summary>
    [Fact]
    public void AnimalsHealAllCuresEveryAnimal()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", needs: 90f);
        tom.DiseasesController.AddDisease(Diseases.Wound, false);
        tom.DiseasesController.AddDisease(Diseases.Tick, false);
        kit.DiseasesController.AddDisease(Diseases.Tick, false);
        Assert.Equal(2, Boot.Resolve<MyAnimalsDataBase>().GetSickAnimalsCount());

        Boot.Console("heal_all");
        TestGame.RunSeconds(1f);
        Assert.False(tom.DiseasesController.IsSick());
        Assert.False(kit.DiseasesController.IsSick());
        Assert.Equal(0, Boot.Resolve<MyAnimalsDataBase>().GetSickAnimalsCount());
        game.AssertNoExceptions();
    }
}
