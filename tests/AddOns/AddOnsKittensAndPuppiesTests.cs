using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class AddOnsKittensAndPuppiesTests
{
    private static readonly ItemID[] Furniture = { ItemID.Furniture_KittenCage, ItemID.Furniture_PuppyCage, ItemID.Furniture_ShelfPuppyWashing };

    /// <summary>
    /// Without the kittens and puppies add-on the build menu offers none of its furniture; with it, all. A kitten is
    /// put in its cage (whose door opens on a click and shuts once the player has gone); a puppy at hygiene 40 put on
    /// the washing shelf stays there and is cleaned with the tissue above 95 (the player is credited with it). The
    /// tissue refuses a cat.
    /// </summary>
    [Fact]
    public void AddOnsKittenCagedAndPuppyCleanedOnTheShelf()
    {
        Assert.Equal(new[] { false, false, false }, AddOnsWorld.BuyEntriesShown(Furniture));
        Assert.Equal(new[] { true, true, true }, AddOnsWorld.BuyEntriesShown(Furniture, DLCName.KittensAndPuppies));

        using TestGame game = ShelterWorld.NewGame(owned: DLCName.KittensAndPuppies);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalInfo mia = game.Spawn(AnimalType.Kitten, "Mia", new Vector3(1f, 0f, 1f));
        AnimalInfo bo = game.Spawn(AnimalType.Puppy, "Bo", new Vector3(-1f, 0f, 1f), needs: 40f);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 40f);

        CageFurniture cage = game.Place<CageFurniture>(ItemID.Furniture_KittenCage, new Vector3(2f, 0f, 2f));
        KittensDoor door = cage.GetComponentInChildren<KittensDoor>();
        door.Use();
        TestGame.RunSeconds(1.5f);
        Assert.Equal(0.45f, door.transform.localPosition.y, 0.01f);
        CareWorld.Take(mia.Interaction);
        CareWorld.Click(cage.GetComponentInChildren<KittenCageInteractable>());
        TestGame.RunSeconds(1f);
        Assert.Null(player.HeldInteractable());
        Assert.Equal(new[] { mia }, cage.GetComponentInChildren<KittensCage>().AssignedAnimals);
        player.transform.position = new Vector3(-5f, 0f, -5f);
        TestGame.RunSeconds(2.5f);
        Assert.Equal(0f, door.transform.localPosition.y, 0.01f);

        WashingPuppyShelf shelf = game.Place<WashingPuppyShelf>(ItemID.Furniture_ShelfPuppyWashing, new Vector3(-4f, 0f, -3f));
        CareWorld.Take(bo.Interaction);
        CareWorld.Click(shelf);
        TestGame.RunSeconds(1f);
        Assert.True(shelf.AnimalOnTable());
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalOnSurgeryTable);

        PuppiesTissue tissue = game.Place<PuppiesTissue>(ItemID.Higiene_CleaningTissue, player.transform.position + Vector3.right);
        CareWorld.Take(tissue);
        CareWorld.Click(tom.Interaction);
        TestGame.RunSeconds(1f);
        Assert.False(player.UsableMode);
        CareWorld.Click(bo.Interaction);
        TestGame.RunSeconds(1f);
        Assert.True(player.UsableMode);
        Assert.True(AddOnsWorld.Rub(() => bo.InternalState.Hygiene > 95f, 20f));
        AddOnsWorld.StepAway(player);
        Assert.False(player.UsableMode);
        Assert.Contains(actions, a => a.Action == PlayerAction.CleanedPuppyKitten);
        Assert.True(shelf.AnimalOnTable());
        Assert.InRange(tom.InternalState.Hygiene, 35f, 40f);
        game.AssertNoExceptions();
    }
}
