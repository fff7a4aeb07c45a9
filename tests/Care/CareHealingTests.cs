using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CareHealingTests
{
    /// <summary>
    /// A cat with a tick is put on the surgery table. Pills given to it (the wrong medicine for a tick) cost it 5
    /// health and cure nothing. With the tweezers aimed at the tick and the mouse dragged, the tick comes out: the cat
    /// is cured, and its health comes back.
    /// </summary>
    [Fact]
    public void CareTickPulledOutOnTheSurgeryTableAfterTheWrongPills()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 90f, tick: true);
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        SurgeryTable table = game.Place<Furniture>(ItemID.Medical_SurgeryTable, new Vector3(2f, 0f, 2f)).GetComponentInChildren<SurgeryTable>();

        CareWorld.Take(tom.Interaction);
        CareWorld.ClickSecondary(table);
        TestGame.RunSeconds(2f);
        Assert.Same(tom.Interaction, table.CurrAnimal);
        Assert.True(tom.Interaction.IsOnModule(ModuleFunctionType.Surgery));

        float health = tom.InternalState.Health;
        CareWorld.Take(game.Place<MedicineInfo>(ItemID.Medical_Pills, player.transform.position + Vector3.right));
        CareWorld.Click(tom.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => player.HeldInteractable() == null, 10f));
        TestGame.RunSeconds(6f);
        Assert.True(tom.DiseasesController.IsSick());
        // The tick's own decline meanwhile (0.2 a second) is under 4.
        Assert.InRange(tom.InternalState.Health, health - 5f - 4f, health - 5f);

        CareWorld.Take(game.Place<Tweezers>(ItemID.Medical_Tweezer, player.transform.position + Vector3.right));
        StuckItem tick = tom.Wounds.NearestPoundedItem(tom.transform.position);
        CareWorld.AimAt(tom.Interaction, tick.Item.transform.position);
        InputSystemDriver.Press(CareWorld.Interact);
        Boot.RunFrames(30);
        Assert.True(player.UsableMode);
        for (int i = 0; i < 60 && tick.CurrState != HealingPoundedState.TakenOut; i++)
        {
            InputSystemDriver.Press("<Mouse>/delta");
            Boot.RunFrames(1);
        }
        InputSystemDriver.Release(CareWorld.Interact);
        TestGame.RunSeconds(6f);
        Assert.Equal(HealingPoundedState.TakenOut, tick.CurrState);
        Assert.False(tom.DiseasesController.IsSick());
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalCured);
        Assert.Equal(100f, tom.InternalState.Health, 3);
        game.AssertNoExceptions();
    }
}
