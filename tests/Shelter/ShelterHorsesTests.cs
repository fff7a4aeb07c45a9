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
    /// made, set down in its box, the thirsty one drinks at the watering trough in its box; every other horse item comes
    /// from the console too.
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
            AnimalInfo horse = TestGame.Draws(animals.GetAnimals().Last().AnimalInfo);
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

        // The player sets the console's hay down in the first horse's box; the console's watering trough stands in the
        // second's.
        Boot.Console("spawn_item " + ItemID.Other_HorseFeedHay);
        Hay hay = Object.FindObjectOfType<Hay>();
        CareWorld.Take(hay);
        CareWorld.PutInto(hay, boxes[0]);
        Boot.Console("spawn_item " + ItemID.Furniture_WateringTrough);
        WateringTrough trough = Object.FindObjectOfType<WateringTrough>();
        ShelterWorld.SetInto(trough, boxes[1]);
        foreach (AnimalNeedType need in new[] { AnimalNeedType.Hunger, AnimalNeedType.Thirst, AnimalNeedType.Fun, AnimalNeedType.Bladder })
        {
            horses[0].InternalState.SetState(need == AnimalNeedType.Hunger ? 40f : 95f, need);
            horses[1].InternalState.SetState(need == AnimalNeedType.Thirst ? 40f : 95f, need);
        }
        Assert.True(TestGame.RunSecondsUntil(() => horses[0].InternalState.Hunger >= 99f && horses[1].InternalState.Thirst >= 99f, 90f),
            $"hunger {horses[0].InternalState.Hunger}, thirst {horses[1].InternalState.Thirst}");
        Assert.InRange(hay.transform.localScale.x, 0.7f, 0.85f);
        Assert.InRange(trough.WaterAmount, 430, 445);

        foreach (ItemID id in new[] { ItemID.Hygiene_HorseBrush, ItemID.Hygiene_HorseComb, ItemID.Other_SaltCube, ItemID.Hygiene_HorseShovel,
            ItemID.Hygiene_HorsePoopBag, ItemID.Other_HorsePoop, ItemID.Other_LeadingHarness, ItemID.Accessories_StylingSet, ItemID.Furniture_FeedTrough })
        {
            Assert.DoesNotContain("not found", Boot.Console("spawn_item " + id));
        }
        Boot.RunFrames(2);
        game.AssertNoExceptions();
    }
}
