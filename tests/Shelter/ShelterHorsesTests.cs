using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class ShelterHorsesTests
{
    /// <summary>
    /// Horses taken in at the horse shelter (the Horses add-on owned): through the gate, at the horse shelter's computer
    /// the player opens the take-in screen from its desktop icon, selects a horse offer, clicks the take-in button and
    /// names the horse in the naming panel, then a second one; its desktop's Photos icon opens its gallery. The horse van brings them one after the other (the cats' and dogs' van takes none): opened, its
    /// carrier walks each horse down the ramp in a halter and hands the player its lead, and the horse joins the
    /// shelter's animals; led into a box of the stable and let off its lead there, it is in that box. A third horse finds no free box: its offer shows so (the no-cages
    /// icon) and cannot be picked, so the take-in button takes nothing in. The hungry horse eats the hay the console
    /// made, set down in its box. The horse run is bought at the horse computer in build mode, with a feed and a watering
    /// trough set in it; each horse, led out of its box by its halter, stays on the lead where the player tries to let it
    /// off outside, and is let off in the run, where both eat and drink at the troughs, then run up to the player; each
    /// trough, emptied and filled again, is open to them again. Every other horse item comes from the console.
    /// </summary>
    [Fact]
    public void ShelterHorsesTakenInComeByTheHorseVanIntoTheStablesBoxes()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        Boot.Console("difficulty NeedChange 0.1");
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        TakeInController takeIn = Object.FindObjectsOfType<TakeInController>().Single(t => t.TypesToTake.Contains(AnimalType.Horse));
        TakeInController catsAndDogs = Object.FindObjectsOfType<TakeInController>().Single(t => t.TypesToTake.Contains(AnimalType.Cat));
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalToTakeInfo[] offered = { CareWorld.OfferHealthy(game, AnimalType.Horse), CareWorld.OfferHealthy(game, AnimalType.Horse), CareWorld.OfferHealthy(game, AnimalType.Horse) };
        Cage[] boxes = Object.FindObjectsOfType<Cage>().Where(c => c.FunctionType == ModuleFunctionType.HorseStall).ToArray();
        ShelterWorld.ToHorseShelter();
        ComputerManager computer = ShelterWorld.HorseComputer();
        SetPetNamePanel naming = computer.GetComponentInChildren<SetPetNamePanel>(true);
        CareWorld.OpenTakeIn(computer);
        CareWorld.TakeIn(computer, offered[0], "Storm");
        CareWorld.TakeIn(computer, offered[1], "Blaze");
        Assert.Empty(catsAndDogs.AnimalsToTakeIn);
        OfficeWorld.Click("Photos Icon", computer);
        Assert.True(computer.GetComponentInChildren<ComputerPhotosList>(true).gameObject.activeInHierarchy);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);

        List<AnimalInfo> horses = new List<AnimalInfo>();
        HorseCarrier carrier = null;
        foreach (string name in new[] { "Storm", "Blaze" })
        {
            HorseCarrier previous = carrier;
            Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<HorseCarrier>()) != null && carrier != previous
                && !(bool)Prefabs.GetField(carrier, "_locked"), 90f));
            CareWorld.Click(carrier);
            Assert.True(TestGame.RunSecondsUntil(() => actions.Count(a => a.Action == PlayerAction.AnimalReleased) == horses.Count + 1, 10f));
            AnimalInfo horse = TestGame.Draws(animals.GetAnimals().Last().AnimalInfo, typeof(RunUpToPlayerAction));
            Assert.Equal((name, AnimalType.Horse), (horse.Name, horse.Type));
            Assert.IsType<BridleHalter>(horse.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle));
            ShelterWorld.LeadInto(horse, boxes[horses.Count]);
            Assert.Equal(new[] { horse }, boxes[horses.Count].AssignedAnimals);
            Assert.Empty(Object.FindObjectsOfType<Halter>());
            horses.Add(horse);
        }
        Assert.True(TestGame.RunSecondsUntil(() => !takeIn.DuringTakeIn, 30f));
        Assert.All(horses, h => Assert.Equal(ShelterName.Horses, h.LocationChecker.ShelterName));

        Assert.Null(Object.FindObjectOfType<CatDogCarrier>());

        CareWorld.OpenTakeIn(computer);
        AnimalComputerPanel third = computer.GetComponentsInChildren<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == offered[2]);
        Assert.True(((GameObject)Prefabs.GetField(third, "_noCagesIcon")).activeSelf);
        CareWorld.TakeIn(computer, offered[2]);
        Assert.Null(Prefabs.GetField(computer, "_selectedAnimalToAdopt"));
        Assert.Empty(takeIn.AnimalsToTakeIn);
        Assert.False(naming.gameObject.activeSelf);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);

        // The player sets the console's hay down in the first horse's box.
        Boot.Console("spawn_item " + ItemID.Other_HorseFeedHay);
        Hay hay = Object.FindObjectOfType<Hay>();
        CareWorld.Take(hay);
        CareWorld.PutInto(hay, boxes[0]);
        SetNeeds(horses[0], AnimalNeedType.Hunger);
        Assert.True(TestGame.RunSecondsUntil(() => horses[0].InternalState.Hunger >= 99f, 90f), $"hunger {horses[0].InternalState.Hunger}");
        Assert.InRange(hay.transform.localScale.x, 0.7f, 0.85f);

        // The horse run and its troughs (standing in its area, what physics reports); each horse led there from its box.
        Building run = CareWorld.Buy<Building>(ItemID.Building_HorseFreeRunlvl1, at: computer);
        FoodTrough food = CareWorld.Buy<FoodTrough>(ItemID.Furniture_FeedTrough, run, computer);
        WateringTrough water = CareWorld.Buy<WateringTrough>(ItemID.Furniture_WateringTrough, run, computer);
        ShelterWorld.SetInto(food, run.Locations[0]);
        ShelterWorld.SetInto(water, run.Locations[0]);
        for (int i = 0; i < horses.Count; i++)
        {
            CareWorld.Click(horses[i].AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle));
            horses[i].LocationChecker.SendMessage("OnTriggerExit", boxes[i].GetComponent<Collider>());
            CareWorld.Click(horses[i].Interaction);
            Assert.NotNull(Object.FindObjectOfType<Halter>());
            ShelterWorld.LeadInto(horses[i], run.Locations[0]);
            Assert.Empty(Object.FindObjectsOfType<Halter>());
            Assert.Equal(LocationType.HorseRun, horses[i].LocationChecker.CurrentLocation);
        }
        horses.ForEach(horse => SetNeeds(horse, AnimalNeedType.Hunger, AnimalNeedType.Thirst));
        HashSet<string> fed = new HashSet<string>();
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            foreach (AnimalInfo horse in horses)
            {
                if (horse.InternalState.Hunger >= 99f)
                {
                    fed.Add(horse.Name + " ate");
                }
                if (horse.InternalState.Thirst >= 99f)
                {
                    fed.Add(horse.Name + " drank");
                }
            }
            return fed.Count == 4;
        }, 90f), string.Join(", ", fed));
        Assert.InRange(food.FoodAmount, 250, 290);
        Assert.InRange(water.WaterAmount, 350, 390);
        // Eaten empty, the feed trough is filled again: a hungry horse eats there once more.
        food.DecreaseFoodAmount(food.FoodAmount);
        food.Fill(100);
        SetNeeds(horses[0], AnimalNeedType.Hunger);
        Assert.True(TestGame.RunSecondsUntil(() => horses[0].InternalState.Hunger >= 99f, 90f), $"hunger {horses[0].InternalState.Hunger}");
        // Once they stand, the player steps into the run (what physics reports), to the corner farthest from the horses:
        // they run up to the player.
        Assert.True(TestGame.RunSecondsUntil(() => horses.All(horse => horse.AnimalAI.IsCurrentActionNull()), 30f));
        PlayerInfo player = Boot.Resolve<PlayerInfo>();
        player.LocationChecker.SendMessage("OnTriggerEnter", run.Locations[0].GetComponent<Collider>());
        player.transform.position = new[] { new Vector3(5f, 0f, 4f), new Vector3(-5f, 0f, 4f), new Vector3(5f, 0f, -4f), new Vector3(-5f, 0f, -4f) }
            .Select(corner => run.transform.position + corner).OrderBy(corner => horses.Min(horse => Vector3.Distance(horse.transform.position, corner))).Last();
        HashSet<AnimalInfo> ranUp = new HashSet<AnimalInfo>();
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            ranUp.UnionWith(horses.Where(horse => horse.AnimalAI.CurrentAction is RunUpToPlayerAction));
            return ranUp.Count == 2;
        }, 60f));

        foreach (ItemID id in new[] { ItemID.Hygiene_HorseBrush, ItemID.Hygiene_HorseComb, ItemID.Other_SaltCube, ItemID.Hygiene_HorseShovel,
            ItemID.Hygiene_HorsePoopBag, ItemID.Other_HorsePoop, ItemID.Other_LeadingHarness, ItemID.Accessories_StylingSet })
        {
            Assert.DoesNotContain("not found", Boot.Console("spawn_item " + id));
        }

        // Drunk empty, the watering trough hides its slots; the player refills it, and it is open to the horses again.
        water.DecreaseWaterAmount(water.WaterAmount);
        CareWorld.Click(water);
        Assert.True(TestGame.RunSecondsUntil(() => water.WaterAmount == (int)Prefabs.GetField(water, "_maxWaterAmount"), 30f));
        Assert.All(water.GetComponentsInChildren<WateringTroughSlot>(), slot => Assert.False(slot.UnableToUse));
        Boot.RunFrames(2);
        game.AssertNoExceptions();
    }

    /// <summary>The horse's needs given are low, its others high (so that it attends to those).</summary>
    private static void SetNeeds(AnimalInfo horse, params AnimalNeedType[] low)
    {
        foreach (AnimalNeedType need in new[] { AnimalNeedType.Hunger, AnimalNeedType.Thirst, AnimalNeedType.Fun, AnimalNeedType.Bladder })
        {
            horse.InternalState.SetState(System.Array.IndexOf(low, need) >= 0 ? 40f : 95f, need);
        }
    }
}
