using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CareWashingTests
{
    /// <summary>
    /// A dirty dog (hygiene 60) carried to the paddling pool (of a washing building bought in build mode) and dropped onto it goes in, Dirty. The shampoo poured
    /// over it lathers it; the sponge scrubs the dirt off (Soaped), the pool's garden hose rinses it (WashedOff) and the
    /// dryer dries it: it ends Clean at hygiene 100. Another dog dropped onto the taken pool stays in the player's hands.
    /// </summary>
    [Fact]
    public void CareDirtyDogWashedInThePool()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", needs: 60f);
        AnimalInfo max = game.Spawn(AnimalType.Dog, "Max", new Vector3(-2f, 0f, 0f), needs: 40f);
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        WashingPlace place = CareWorld.Buy<WashingPlace>(ItemID.Building_WashingLevel1);
        player.transform.position = place.transform.position + new Vector3(0f, 0f, -1.5f);

        CareWorld.Take(rex.Interaction);
        CareWorld.ClickSecondary(place);
        TestGame.RunSeconds(1f);
        Assert.Same(rex, place.CurrAnimal);
        Assert.Null(player.HeldInteractable());
        Assert.Equal(WashState.Dirty, rex.WashAnimal.GetWashState());

        Use(game, ItemID.Medical_Shampoo, rex, () => rex.WashAnimal.Shampooned, 10f);
        Use(game, ItemID.Higiene_Sponge, rex, () => rex.WashAnimal.GetWashState() == WashState.Soaped, 25f);
        Use(place.transform.parent.GetComponentInChildren<GardenHose>(), rex, () => rex.WashAnimal.GetWashState() == WashState.WashedOff, 15f);
        Use(game, ItemID.Higiene_Dryer, rex, () => rex.WashAnimal.GetWashState() == WashState.Clean, 15f);
        Assert.Equal(100f, rex.InternalState.Hygiene, 0.5f);
        Assert.Contains(actions, a => a.Action == PlayerAction.EndWashingAnimal);

        CareWorld.Take(max.Interaction);
        CareWorld.ClickSecondary(place);
        TestGame.RunSeconds(1f);
        Assert.Same(rex, place.CurrAnimal);
        Assert.Same(max.Interaction, player.HeldInteractable());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Cats are not washed: a cat dropped onto the free pool stays in the player's hands. The brush is for them: held on
    /// Tom, then on Kit (usable mode), and moved to and fro with the mouse, it brushes each, its hygiene rising 10 a
    /// second; let go, it is put away. Held on a cat already clean (above 90) it brushes nothing.
    /// </summary>
    [Fact]
    public void CareCatsAreNotPutInThePoolButBrushed()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 40f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(-2f, 0f, 0f), needs: 60f);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        WashingPlace place = CareWorld.Buy<WashingPlace>(ItemID.Building_WashingLevel1);

        CareWorld.Take(tom.Interaction);
        CareWorld.ClickSecondary(place);
        TestGame.RunSeconds(1f);
        Assert.Null(place.CurrAnimal);
        Assert.Same(tom.Interaction, player.HeldInteractable());
        CareWorld.PutInto(tom.Interaction, CareWorld.Cages(ModuleFunctionType.CatCage)[0]);

        BrushingTool brush = game.Place<BrushingTool>(ItemID.Higiene_Brush, player.transform.position + Vector3.right);
        CareWorld.Take(brush);
        foreach (AnimalInfo cat in new[] { tom, kit })
        {
            float hygiene = cat.InternalState.Hygiene;
            Brush(cat);
            Assert.InRange(cat.InternalState.Hygiene, hygiene + 15f, hygiene + 21f);
            Assert.False(player.UsableMode);
            Assert.Same(brush, player.HeldInteractable());
        }
        kit.InternalState.SetState(95f, AnimalNeedType.Hygiene);
        Brush(kit);
        Assert.InRange(kit.InternalState.Hygiene, 94f, 95f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The player steps up to the cat (a tool's usable mode ends as they walk off, over 3 m), holds the button on it with
    /// the brush and strokes it for two seconds, the mouse moving 30 points to one side and back each third of a second.
    /// </summary>
    private static void Brush(AnimalInfo cat)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = cat.transform.position + Vector3.back;
        CareWorld.Aim(cat.Interaction);
        InputSystemDriver.Press(CareWorld.Interact);
        Assert.True(Boot.RunUntil(() => player.UsableMode, 60));
        for (int i = 0; i < 120; i++)
        {
            InputSystemDriver.Move("<Mouse>/delta", new Vector2(i % 20 < 10 ? 30f : -30f, 0f));
            Boot.RunFrames(1);
        }
        InputSystemDriver.Release(CareWorld.Interact);
        Boot.RunFrames(3);
    }

    /// <summary>Buys (places) the tool beside the player and uses it on the animal.</summary>
    private static void Use(TestGame game, ItemID tool, AnimalInfo animal, System.Func<bool> done, float seconds)
    {
        Use(game.Place<Interactable>(tool, Boot.Resolve<PlayerHandle>().transform.position + Vector3.right), animal, done, seconds);
    }

    /// <summary>The player takes the tool, holds the button on the animal until done, and sets the tool down.</summary>
    private static void Use(Interactable tool, AnimalInfo animal, System.Func<bool> done, float seconds)
    {
        CareWorld.Take(tool);
        Assert.True(CareWorld.Hold(animal.Interaction, done, seconds));
        Assert.False(Boot.Resolve<PlayerHandle>().UsableMode);
        CareWorld.Drop();
    }
}
