using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareCleaningTests
{
    /// <summary>
    /// Cleaning up after two cats, each item placed as the game spawns one. With no litter box, cats that need to go
    /// leave their poop on the floor: the shelter's dirt. A poop bag aimed at each takes it in (the dirt is gone); full
    /// with two, it can't take a third, and it is thrown into the bin. A litter box filled with grit from the grit bag
    /// (held over it) is used by the next cat that needs to go, and a fresh poop bag scoops its dropping.
    /// </summary>
    [Fact]
    public void CarePoopBagAndLitterBoxCleanUpAfterTwoCats()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        DirtManager dirt = Object.FindObjectOfType<DirtManager>();
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(-2f, 0f, 4f), needs: 90f));
        AnimalInfo kit = TestGame.Draws(game.Spawn(AnimalType.Cat, "Kit", new Vector3(2f, 0f, 4f), needs: 90f));
        tom.InternalState.SetState(5f, AnimalNeedType.Bladder);
        kit.InternalState.SetState(5f, AnimalNeedType.Bladder);
        Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectsOfType<Poop>().Length == 2, 90f));
        TestGame.RunSeconds(3f);
        Assert.Equal(2, dirt.GetPoopsCount());

        PoopBag bag = game.Place<PoopBag>(ItemID.Other_PoopBag, player.transform.position + Vector3.right);
        CareWorld.Take(bag);
        foreach (Poop poop in Object.FindObjectsOfType<Poop>())
        {
            Scoop(poop);
        }
        Assert.Empty(Object.FindObjectsOfType<Poop>());
        Assert.Equal(0, dirt.GetPoopsCount());
        Assert.True(bag.IsFull());
        Poop third = game.Place<Poop>(ItemID.Other_Poop, new Vector3(0f, 0f, -2f));
        Scoop(third);
        Assert.NotNull(third);
        Assert.Equal(1, dirt.GetPoopsCount());
        CareWorld.Click(TestGame.Find<Bin>());
        TestGame.RunSeconds(1f);
        Assert.True(bag == null);
        Assert.Null(player.HeldInteractable());

        LitterBox box = game.Place<LitterBox>(ItemID.Accessories_LitterBox, new Vector3(0f, 0f, 6f));
        GritBag grit = game.Place<GritBag>(ItemID.Other_GritBag, player.transform.position + Vector3.right);
        Assert.True(box.UnableToUse);
        CareWorld.Take(grit);
        CareWorld.Hold(box, () => false, 10f);
        Assert.InRange(box.GetGritPercent(), 0.15f, 0.2f);
        CareWorld.Drop();
        TestGame.RunSeconds(5f);
        kit.InternalState.SetState(5f, AnimalNeedType.Bladder);
        Assert.True(TestGame.RunSecondsUntil(() => box.Dirtiness() > 0f, 30f));
        Assert.Equal(1, dirt.GetPoopsCount());

        PoopBag second = game.Place<PoopBag>(ItemID.Other_PoopBag, player.transform.position + Vector3.right);
        CareWorld.Take(second);
        CareWorld.Click(box);
        Assert.True(TestGame.RunSecondsUntil(() => box.IsClean() && player.HeldInteractable() == second, 10f));
        Assert.False(second.IsFull());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: the bin leaves a full trash bag after ten throw-ins, which goes only into the shelter's trash container:
    /// aimed at the bin, the bag shows the warning to use the container and a click leaves it in hand; aimed at the
    /// container, a click throws it out.
    /// </summary>
    [Fact]
    public void CareTheBinsFullBagGoesIntoTheTrashContainer()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Bin bin = Object.FindObjectsOfType<Bin>().Single(b => b.InteractableType == InteractableTypes.Bin);
        Bin container = Object.FindObjectsOfType<Bin>().Single(b => b.InteractableType == InteractableTypes.TrashContainer);
        for (int i = 0; i < 10; i++)
        {
            CareWorld.Take(game.Place<Interactable>(ItemID.SmallTrash, player.transform.position + Vector3.right));
            CareWorld.Click(bin);
            TestGame.RunSeconds(1f);
        }
        TrashBag bag = Assert.Single(Object.FindObjectsOfType<TrashBag>());

        CareWorld.Take(bag);
        List<SetTooltipEvent> tooltips = game.Record<SetTooltipEvent>();
        CareWorld.Click(bin);
        TestGame.RunSeconds(1f);
        Assert.Contains(tooltips, t => t.Text == TestGame.TranslationKey<string>("UseContainer"));
        Assert.Equal(bag, player.HeldInteractable());
        CareWorld.Click(container);
        TestGame.RunSeconds(1f);
        Assert.True(bag == null);
        Assert.Null(player.HeldInteractable());
        Assert.Empty(Object.FindObjectsOfType<TrashBag>());
        game.AssertNoExceptions();
    }

    /// <summary>The player, beside a poop, aims the held poop bag at it and clicks.</summary>
    private static void Scoop(Poop poop)
    {
        Boot.Resolve<PlayerHandle>().transform.position = poop.transform.position + new Vector3(0f, 0f, -1.5f);
        CareWorld.Click(poop);
        TestGame.RunSeconds(3f);
    }
}
