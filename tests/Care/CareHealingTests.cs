using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CareHealingTests
{
    /// <summary>
    /// A cat with a tick is put on the surgery table (of a healing building bought in build mode) by a click with the
    /// cat in hand. Pills given to it (the wrong medicine for a tick) cost it 5 health and cure nothing. With the
    /// tweezers aimed at the tick and the mouse dragged, the tick comes out: the cat is cured, and its health comes back.
    /// </summary>
    [Fact]
    public void CareTickPulledOutOnTheSurgeryTableAfterTheWrongPills()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 90f, tick: true);
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        SurgeryTable table = CareWorld.Buy<SurgeryTable>(ItemID.Building_HealingLevel1);

        CareWorld.Take(tom.Interaction);
        CareWorld.Click(table);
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

    /// <summary>
    /// Among four dogs, Rex (with a tick) is put on the surgery table: pills given to him leave the player's hands and
    /// are eaten, the wrong medicine for a tick, which costs him 5 health and cures nothing.
    /// </summary>
    [Fact]
    public void CareWrongPillsEatenByADogOnTheSurgeryTable()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        game.Spawn(AnimalType.Dog, "Bella", new Vector3(-4f, 0f, 2f), needs: 90f);
        game.Spawn(AnimalType.Dog, "Luna", new Vector3(-6f, 0f, 2f), needs: 90f);
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(0f, 0f, 2f), needs: 90f, tick: true);
        game.Spawn(AnimalType.Dog, "Max", new Vector3(-2f, 0f, 2f), needs: 90f);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        SurgeryTable table = CareWorld.Buy<SurgeryTable>(ItemID.Building_HealingLevel1);
        CareWorld.Take(rex.Interaction);
        CareWorld.ClickSecondary(table);
        TestGame.RunSeconds(2f);
        Assert.Same(rex.Interaction, table.CurrAnimal);

        float health = rex.InternalState.Health;
        MedicineInfo pills = game.Place<MedicineInfo>(ItemID.Medical_Pills, player.transform.position + Vector3.right);
        CareWorld.Take(pills);
        CareWorld.Click(rex.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => player.HeldInteractable() == null && !pills.gameObject.activeSelf, 10f));
        TestGame.RunSeconds(6f);
        Assert.True(rex.DiseasesController.IsSick());
        Assert.InRange(rex.InternalState.Health, health - 5f - 4f, health - 5f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A cat with a wound and a tick, on the surgery table. A plaster held on the wound can't be used while the fur
    /// around it is unshaved: it stays in the player's hands. The razor's shave and the plaster's sticking follow the
    /// physics ray on the skin, which finds nothing here: the test does what their ends do (the wound cut out; the
    /// plaster stuck, with its medicine), which cures the wound. Saved and loaded back, the cat has the stuck plaster on
    /// the wound's skin point and no wound disease, its tick still in.
    /// </summary>
    [Fact]
    public void CareWoundPlasteredOnlyOnceShavedIsSavedWithThePlaster()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 90f, wounded: true, tick: true);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        SurgeryTable table = CareWorld.Buy<SurgeryTable>(ItemID.Building_HealingLevel1);
        CareWorld.Take(tom.Interaction);
        CareWorld.ClickSecondary(table);
        TestGame.RunSeconds(2f);
        Wound wound = tom.Wounds.NearestWound(tom.transform.position, HealingWoundState.Wound);
        Assert.NotNull(tom.DiseasesController.GetDiseaseOfType(Diseases.Wound));

        Plaster plaster = game.Place<Plaster>(ItemID.Medical_Plaster_Bandaid, player.transform.position + Vector3.right);
        CareWorld.Take(plaster);
        CareWorld.AimAt(tom.Interaction, wound.Position.position);
        Assert.False(CareWorld.Hold(tom.Interaction, () => player.UsableMode, 1f));
        Assert.Same(plaster, player.HeldInteractable());
        Assert.Equal(HealingWoundState.Wound, wound.CurrentState);

        wound.CutOutOnPoint();
        wound.PlasterStuck(new GameObject("Plaster"));
        tom.DiseasesController.ApplyMedicine(Medicine.Plaster);
        TestGame.RunSeconds(6f);
        Assert.Equal(HealingWoundState.Plastered, wound.CurrentState);
        Assert.Null(tom.DiseasesController.GetDiseaseOfType(Diseases.Wound));
        string key = tom.Key;
        Assert.NotNull(Boot.Save("wounds"));

        TestGame.ReloadFromMenu("wounds");
        AnimalInfo loaded = Boot.Resolve<MyAnimalsDataBase>().GetAnimalByKey(key);
        Wound plastered = loaded.Wounds.NearestWound(loaded.transform.position, HealingWoundState.Plastered);
        Assert.StartsWith(ItemID.Medical_StuckPlaster.ToString(), plastered.Plaster.name);
        Assert.Same(plastered.Position.parent.parent, plastered.Plaster.transform.parent);
        Assert.Null(loaded.DiseasesController.GetDiseaseOfType(Diseases.Wound));
        Assert.NotNull(loaded.Wounds.NearestPoundedItem(loaded.transform.position));
        Assert.NotNull(loaded.DiseasesController.GetDiseaseOfType(Diseases.Tick));
        // The shaved patch around a loaded wound is found by a ray onto the skin, which the Physics stand-in never
        // hits: WoundsSystem.LoadShavedPlaceAround logs that (and shaves nothing); nothing else may go wrong.
        Assert.All(game.Exceptions, e => Assert.StartsWith("Exception: nie znaleziono", e));
    }

    /// <summary>The console's heal_all cures every animal's every disease, and the shelter counts no sick animal.</summary>
    [Fact]
    public void CareHealAllCuresEveryAnimal()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f, wounded: true, tick: true);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", needs: 90f, tick: true);
        Assert.Equal(2, Boot.Resolve<MyAnimalsDataBase>().GetSickAnimalsCount());

        Boot.Console("heal_all");
        TestGame.RunSeconds(1f);
        Assert.False(tom.DiseasesController.IsSick());
        Assert.False(kit.DiseasesController.IsSick());
        Assert.Equal(0, Boot.Resolve<MyAnimalsDataBase>().GetSickAnimalsCount());
        game.AssertNoExceptions();
    }
}
