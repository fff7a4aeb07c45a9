using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsTakeInTests
{
    private static AnimalType[] AllBut(AnimalType kept) =>
        new[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten, AnimalType.Horse }.Where(t => t != kept).ToArray();

    /// <summary>
    /// Take-in: an animal chosen on the computer (named in its naming panel) comes by van; its carrier stays locked
    /// until the van has driven in through the gate; opened by the player, it lets the animal out into the player's
    /// hands, in the shelter's database with its name and the needs it came with; the van then leaves.
    /// </summary>
    [Fact]
    public void AnimalsTakenInAnimalComesByVanIntoTheShelter()
    {
        using TestGame game = TestGame.New(closePopups: true);
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        TakeInController takeIn = Object.FindObjectOfType<TakeInController>();
        AnimalToTakeInfo cat = Boot.Resolve<AnimalsToTake>().GetRandomAnimal(AllBut(AnimalType.Cat));
        ComputerManager computer = Object.FindObjectOfType<ComputerManager>();

        computer.SelectAnimalToAdopt(cat, true, true);
        computer.NameChosenTakeAnimal("Mittens");
        TestGame.RunSeconds(1f);
        CatDogCarrier carrier = Object.FindObjectOfType<CatDogCarrier>();
        Assert.True(takeIn.DuringTakeIn);
        carrier.Use();
        TestGame.RunSeconds(1f);
        Assert.Equal(0, animals.GetAnimalsCount());

        Assert.True(TestGame.RunSecondsUntil(() => !(bool)Prefabs.GetField(carrier, "_locked"), 60f));
        Assert.Contains(actions, a => a.Action == PlayerAction.VanWithAnimalCame);
        carrier.Use();
        TestGame.RunSeconds(3f);

        Assert.Equal(1, animals.GetAnimalsCount());
        AnimalInfo mittens = animals.GetAnimals()[0].AnimalInfo;
        Assert.Equal(("Mittens", AnimalType.Cat), (mittens.Name, mittens.Type));
        Assert.InRange(mittens.InternalState.Hunger, cat.Hunger - 5f, cat.Hunger);
        Assert.InRange(mittens.InternalState.Fun, cat.Fun - 10f, cat.Fun);
        Assert.Same(mittens.Interaction, Boot.Resolve<PlayerHandle>().HeldInteractable());
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalReleased);
        Assert.True(TestGame.RunSecondsUntil(() => !takeIn.DuringTakeIn, 30f));
        Assert.Empty(takeIn.AnimalsToTakeIn);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The computer refuses an animal for which the shelter has no free cage (asking for more cages) and queues
    /// nothing; two animals taken in come one after the other, in order; the cat and dog van ignores a horse.
    /// </summary>
    [Fact]
    public void AnimalsTakeInNeedsAFreeCageAndDeliversOneAnimalAtATime()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        TakeInController takeIn = Object.FindObjectsOfType<TakeInController>().Single(t => t.TypesToTake.Contains(AnimalType.Cat));
        AnimalsToTake toTake = Boot.Resolve<AnimalsToTake>();
        ComputerManager computer = Object.FindObjectOfType<ComputerManager>();

        Assert.False(Boot.Resolve<ShelterDatabase>().AbleToTakeAnimal(AnimalType.Dog));
        computer.SelectAnimalToAdopt(toTake.GetRandomAnimal(AllBut(AnimalType.Dog)), true, true);
        computer.Adopt();
        Assert.Contains(notes, n => n.NotificationInfo.TranslationKey == TestGame.TranslationKey<string>("HaveToBuyMoreCages"));
        Assert.Empty(takeIn.AnimalsToTakeIn);

        foreach (string name in new[] { "First", "Second" })
        {
            computer.SelectAnimalToAdopt(toTake.GetRandomAnimal(AllBut(AnimalType.Cat)), true, true);
            computer.NameChosenTakeAnimal(name);
        }
        Assert.Equal(2, takeIn.AnimalsToTakeIn.Count);
        CatDogCarrier previous = null;
        for (int delivered = 1; delivered <= 2; delivered++)
        {
            Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<CatDogCarrier>() is CatDogCarrier c && c != previous && !(bool)Prefabs.GetField(c, "_locked"), 90f),
                $"delivery {delivered}: during {takeIn.DuringTakeIn}, queued {takeIn.AnimalsToTakeIn.Count}, animals {animals.GetAnimalsCount()}");
            Assert.Equal(delivered - 1, animals.GetAnimalsCount());
            previous = Object.FindObjectOfType<CatDogCarrier>();
            previous.Use();
            TestGame.RunSeconds(3f);
            Boot.Resolve<PlayerHandle>().PressedToDrop();
        }
        Assert.Equal(new[] { "First", "Second" }, animals.GetAnimals().Select(a => a.AnimalInfo.Name));
        game.Signals.Fire(new PassAnimalToTakeInEvent { AnimalToTake = new AnimalToTakeInfo { Type = "Horse", Name = "Blaze" } });
        TestGame.RunSeconds(1f);
        Assert.DoesNotContain(takeIn.AnimalsToTakeIn, a => a.Type == "Horse");
        game.AssertNoExceptions();
    }
}
