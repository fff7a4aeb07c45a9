using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class AddOnsKittensAndPuppiesTests
{
    private static readonly ItemID[] Furniture =
    {
        ItemID.Furniture_KittenCage, ItemID.Furniture_PuppyCage, ItemID.Furniture_ShelfPuppyWashing, ItemID.Building_KittensBuildinglvl1,
        ItemID.Building_PuppyBuildinglvl1, ItemID.Furniture_KittenPlaypenlvl1, ItemID.Furniture_PuppyPlaypenlvl1
    };

    /// <summary>
    /// Without the kittens and puppies add-on the build menu offers none of its buildings and furniture; with it, all. A kitten is
    /// put in its cage (whose door opens on a click and shuts once the player has gone). Job: the puppies' patting and
    /// washing shelf. The puppies' building and the washing shelf are bought in build mode, the shelf set down in the
    /// building; two puppies, each in a playpen, are patted (by their own patting action: the pet is passed), then each at
    /// hygiene 40 put on the shelf stays there and is cleaned with the tissue above 95 (the player is credited with it)
    /// and taken off it again. The tissue refuses a cat.
    /// </summary>
    [Fact]
    public void AddOnsKittenCagedAndPuppiesPattedAndCleanedOnTheShelf()
    {
        Assert.Equal(new bool[7], AddOnsWorld.BuyEntriesShown(Furniture));
        Assert.Equal(Enumerable.Repeat(true, 7), AddOnsWorld.BuyEntriesShown(Furniture, DLCName.KittensAndPuppies));

        using TestGame game = ShelterWorld.NewGame(owned: DLCName.KittensAndPuppies);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<AnimalPetEvent> pets = game.Record<AnimalPetEvent>();
        AnimalInfo mia = game.Spawn(AnimalType.Kitten, "Mia", new Vector3(1f, 0f, 1f));

        CageFurniture cage = game.Place<CageFurniture>(ItemID.Furniture_KittenCage, new Vector3(2f, 0f, 2f));
        KittensDoor door = cage.GetComponentInChildren<KittensDoor>();
        CareWorld.Click(door);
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

        Building puppies = CareWorld.Buy<Building>(ItemID.Building_PuppyBuildinglvl1);
        WashingPuppyShelf shelf = CareWorld.Buy<WashingPuppyShelf>(ItemID.Furniture_ShelfPuppyWashing, puppies);
        Assert.Same(puppies, shelf.GetComponent<Furniture>().BuildingWeAreIn);
        Cage[] pens = puppies.GetComponentsInChildren<Cage>();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", shelf.transform.position + Vector3.right, needs: 40f);
        PuppiesTissue tissue = game.Place<PuppiesTissue>(ItemID.Higiene_CleaningTissue, shelf.transform.position + Vector3.back);
        for (int i = 0; i < 2; i++)
        {
            AnimalInfo puppy = TestGame.Draws(game.Spawn(AnimalType.Puppy, i == 0 ? "Bo" : "Lu", pens[i].transform.position + Vector3.back, needs: 40f));
            CareWorld.Take(puppy.Interaction);
            CareWorld.PutInto(puppy.Interaction, pens[i]);
            player.transform.position = puppy.transform.position + Vector3.back;
            bool patted = false;
            Assert.True(CareWorld.Hold(puppy.Interaction, () => (patted |= puppy.AnimalAI.CurrentAction is PuppyPattingAction) && pets.Count == i + 1, 5f));
            Assert.Same(puppy, pets[i].Animal);

            CareWorld.Take(puppy.Interaction);
            player.transform.position = shelf.transform.position + 1.5f * Vector3.back;
            CareWorld.Click(shelf);
            TestGame.RunSeconds(1f);
            Assert.True(shelf.AnimalOnTable());
            CareWorld.Take(tissue);
            if (i == 0)
            {
                CareWorld.Click(tom.Interaction);
                TestGame.RunSeconds(1f);
                Assert.False(player.UsableMode);
            }
            CareWorld.Click(puppy.Interaction);
            TestGame.RunSeconds(1f);
            Assert.True(player.UsableMode);
            Assert.True(AddOnsWorld.Rub(() => puppy.InternalState.Hygiene > 95f, 20f));
            AddOnsWorld.StepAway(player);
            Assert.False(player.UsableMode);
            Assert.Equal(i + 1, actions.Count(a => a.Action == PlayerAction.CleanedPuppyKitten));
            Assert.True(shelf.AnimalOnTable());
            CareWorld.Drop();
            CareWorld.Take(puppy.Interaction);
            Assert.False(shelf.AnimalOnTable());
            CareWorld.PutInto(puppy.Interaction, pens[i]);
        }
        Assert.Equal(2, actions.Count(a => a.Action == PlayerAction.AnimalOnSurgeryTable));
        Assert.InRange(tom.InternalState.Hygiene, 35f, 40f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Job: kittens and puppies housed from a new game (the add-on owned). A kitten's and a puppy's offers can't be
    /// taken in while the shelter has no cage for them; once the kittens' and the puppies' buildings are bought in build
    /// mode, with their playpens, both are taken in from the computer, and each, lifted out of its carrier, is put into
    /// a playpen of its building and is that playpen's.
    /// </summary>
    [Fact]
    public void AddOnsKittenAndPuppyHousedInThePlaypensOfTheirBoughtBuildings()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.KittensAndPuppies);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        AnimalToTakeInfo[] offers = { CareWorld.OfferHealthy(game, AnimalType.Kitten), CareWorld.OfferHealthy(game, AnimalType.Puppy) };
        ComputerManager computer = CareWorld.OpenTakeIn();
        Assert.All(offers, offer => Assert.False(Entry(computer, offer).AbleToTakeAPet));
        computer.LogOut();
        Boot.RunFrames(2);

        Building kittens = CareWorld.Buy<Building>(ItemID.Building_KittensBuildinglvl1);
        Building puppies = CareWorld.Buy<Building>(ItemID.Building_PuppyBuildinglvl1);
        CareWorld.OpenTakeIn(computer);
        Assert.All(offers, offer => Assert.True(Entry(computer, offer).AbleToTakeAPet));
        CareWorld.TakeIn(computer, offers[0], "Mia");
        CareWorld.TakeIn(computer, offers[1], "Bo");
        computer.LogOut();
        Boot.RunFrames(2);

        CatDogCarrier carrier = null;
        Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null, 10f));
        CareWorld.Click(carrier);
        TestGame.RunSeconds(1f);
        foreach (Building building in new[] { kittens, puppies })
        {
            CatDogCarrier previous = carrier;
            Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null
                && (building == kittens || carrier != previous) && !(bool)Prefabs.GetField(carrier, "_locked"), 90f));
            CareWorld.Click(carrier);
            TestGame.RunSeconds(3f);
            AnimalInfo animal = ((AnimalInteraction)player.HeldInteractable()).AnimalInfo;
            Assert.Equal(building == kittens ? AnimalType.Kitten : AnimalType.Puppy, animal.Type);
            Cage pen = building.GetComponentInChildren<Cage>();
            CareWorld.PutInto(animal.Interaction, pen);
            Assert.Null(player.HeldInteractable());
            Assert.Equal(new[] { animal }, pen.AssignedAnimals);
        }
        Assert.Equal(new[] { "Mia", "Bo" }, Boot.Resolve<MyAnimalsDataBase>().GetAnimals().Select(a => a.AnimalInfo.Name));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A trusting puppy petted in its playpen that, 3 s on, rolls to run off (the roll made high: the stand-in for chance)
    /// runs to a spot inside its playpen. The spot is drawn anywhere in the playpen and may lie within the puppy's stopping
    /// distance, where it does not move, so the player pets it again, at most ten times, until it has run.
    /// </summary>
    [Fact]
    public void AddOnsTrustingPuppyThatRunsOffWhilePettedRunsWithinItsPlaypen()
    {
        const string roll = "_theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress";
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.KittensAndPuppies);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage pen = CareWorld.Buy<Building>(ItemID.Building_PuppyBuildinglvl1).GetComponentInChildren<Cage>();
        AnimalInfo puppy = TestGame.Draws(game.Spawn(AnimalType.Puppy, "Bo", pen.transform.position + Vector3.back, needs: 90f));
        CareWorld.Take(puppy.Interaction);
        CareWorld.PutInto(puppy.Interaction, pen);
        PuppyPattingAction patting = puppy.GetComponentInChildren<PuppyPattingAction>();
        Vector3 from = puppy.transform.position;
        for (int i = 0; i < 10 && puppy.transform.position == from; i++)
        {
            player.transform.position = from + Vector3.back;
            CareWorld.Aim(puppy.Interaction);
            InputSystemDriver.Press(CareWorld.Interact);
            Assert.True(TestGame.RunSecondsUntil(() => puppy.AnimalAI.CurrentAction == patting, 1f));
            Assert.True(TestGame.RunSecondsUntil(() => (float)Prefabs.GetField(patting, roll) != 0f || puppy.AnimalAI.CurrentAction != patting, 4f));
            if (puppy.AnimalAI.CurrentAction == patting)
            {
                Prefabs.SetField(patting, roll, 0.95f);
            }
            Assert.True(TestGame.RunSecondsUntil(() => puppy.AnimalAI.CurrentAction != patting, 2f));
            InputSystemDriver.Release(CareWorld.Interact);
            Boot.RunFrames(3);
        }
        Vector3 at = puppy.transform.position;
        UnityEngine.Bounds bounds = pen.GetComponentInChildren<Location>().GetComponent<Collider>().bounds;
        Assert.True(at != from && at.x >= bounds.min.x && at.x <= bounds.max.x && at.z >= bounds.min.z && at.z <= bounds.max.z,
            "from " + from + " to " + at + ", the playpen is " + bounds);
        game.AssertNoExceptions();
    }

    private static AnimalComputerPanel Entry(ComputerManager computer, AnimalToTakeInfo offer) =>
        computer.GetComponentsInChildren<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == offer);
}
