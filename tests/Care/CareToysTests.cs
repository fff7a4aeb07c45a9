using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareToysTests
{
    /// <summary>
    /// Two bored cats, each in its cage, and two spring mice placed outside the cages, out of the cats' reach: neither
    /// plays. Each mouse carried into a cat's cage and set down, the cat goes to it and plays, its fun rising while it
    /// does, and the mouse can't be picked up meanwhile.
    /// </summary>
    [Fact]
    public void CareCatsPlayWithTheSpringMiceInTheirCages()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo[] cats = { game.Spawn(AnimalType.Cat, "Tom", new Vector3(-2f, 0f, 4f), needs: 90f), game.Spawn(AnimalType.Cat, "Kit", new Vector3(2f, 0f, 4f), needs: 90f) };
        CatSpringToy[] mice = new CatSpringToy[2];
        for (int i = 0; i < 2; i++)
        {
            CareWorld.Take(cats[i].Interaction);
            CareWorld.PutIntoCage(cats[i], cages[i]);
            cats[i].InternalState.SetState(30f, AnimalNeedType.Fun);
            mice[i] = game.Place<CatSpringToy>(ItemID.Toys_Cat_SpringMouse, cages[i].transform.position + new Vector3(0f, 0f, -5f));
        }
        TestGame.RunSeconds(10f);
        Assert.All(cats, cat => Assert.Null(cat.AnimalAI.CurrentAction));

        for (int i = 0; i < 2; i++)
        {
            CareWorld.Take(mice[i]);
            CareWorld.CarryInto(mice[i], cages[i].GetComponent<Location>());
            CareWorld.Drop();
        }
        // Each walks up to its mouse, faces it and plays (the action's third step).
        Assert.True(TestGame.RunSecondsUntil(() => cats[0].AnimalAI.CurrentAction == (IUsableByAnimal)mice[0] && cats[0].AnimalAI.ActionIndex == 2
            && cats[1].AnimalAI.CurrentAction == (IUsableByAnimal)mice[1] && cats[1].AnimalAI.ActionIndex == 2, 15f));
        float[] fun = { cats[0].InternalState.Fun, cats[1].InternalState.Fun };
        TestGame.RunSeconds(10f);
        Assert.InRange(cats[0].InternalState.Fun - fun[0], 3f, 6f);
        Assert.InRange(cats[1].InternalState.Fun - fun[1], 3f, 6f);
        CareWorld.ClickSecondary(mice[0]);
        TestGame.RunSeconds(1f);
        Assert.Null(player.HeldInteractable());
        game.AssertNoExceptions();
    }
}
