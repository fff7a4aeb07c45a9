using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class ShelterHorsesTests
{
    private static readonly AnimalType[] AllButHorses = { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten };

    /// <summary>
    /// Horses at the horse shelter (the Horses add-on owned): there, two horse offers taken in from the computer come one
    /// after the other by the horse van; opened, its carrier walks each horse down the ramp in a halter and hands the
    /// player its lead, and the horse joins the shelter's animals. Let off their leads, the hungry horse eats the hay
    /// the console set down, the thirsty one drinks at the watering trough. Every other horse item comes from the
    /// console too.
    /// </summary>
    [Fact]
    public void ShelterHorsesComeByTheHorseVanAndEatAndDrinkFromTheirItems()
    {
        using TestGame game = BuildWorld.NewGame(owned: DLCName.Horses);
        Boot.Console("difficulty NeedChange 0.1");
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        ComputerManager computer = Object.FindObjectOfType<ComputerManager>();
        TakeInController takeIn = Object.FindObjectsOfType<TakeInController>().Single(t => t.TypesToTake.Contains(AnimalType.Horse));
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        Boot.Resolve<ExpandSystemController>().GetExpandArea(ShelterName.Main).Gate.GetComponentInChildren<GateToShelter>().Use();
        TestGame.RunSeconds(3f);

        List<AnimalInfo> horses = new List<AnimalInfo>();
        foreach (string name in new[] { "Storm", "Blaze" })
        {
            computer.SelectAnimalToAdopt(Boot.Resolve<AnimalsToTake>().GetRandomAnimal(AllButHorses), true, true);
            computer.NameChosenTakeAnimal(name);
            Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<HorseCarrier>() is HorseCarrier c && !(bool)Prefabs.GetField(c, "_locked"), 30f));
            Object.FindObjectOfType<HorseCarrier>().Use();
            Assert.True(TestGame.RunSecondsUntil(() => actions.Count(a => a.Action == PlayerAction.AnimalReleased) == horses.Count + 1, 10f));
            AnimalInfo horse = animals.GetAnimals().Last().AnimalInfo;
            Assert.Equal((name, AnimalType.Horse), (horse.Name, horse.Type));
            Assert.IsType<BridleHalter>(horse.AnimalEquipment.GetInteractableOfType(InteractableTypes.HorseBridle));
            Assert.Contains(Object.FindObjectsOfType<Halter>(), h => h.Animal == horse.AnimalAI);
            horses.Add(horse);
            Assert.True(TestGame.RunSecondsUntil(() => !takeIn.DuringTakeIn, 30f));
        }
        Assert.Equal(2, animals.GetAnimals().Count(a => a.AnimalInfo.Type == AnimalType.Horse));
        Assert.All(horses, h => Assert.Equal(ShelterName.Horses, h.LocationChecker.ShelterName));

        Boot.Console("spawn_item " + ItemID.Other_HorseFeedHay);
        Hay hay = Object.FindObjectOfType<Hay>();
        Boot.Console("spawn_item " + ItemID.Furniture_WateringTrough);
        WateringTrough trough = Object.FindObjectOfType<WateringTrough>();
        trough.transform.position += new Vector3(4f, 0f, 0f);
        // The player lets both horses off their leads (the lead used on its horse; the focus ray that picks the horse finds nothing here).
        foreach (Halter lead in Object.FindObjectsOfType<Halter>())
        {
            lead.UnBind();
        }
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
