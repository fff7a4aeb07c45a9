using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class CareTakeInTests
{
    /// <summary>
    /// Take-in on the computer: the player selects a cat's offer, clicks the take-in button, names it in the naming
    /// panel and applies; then a second cat. A third offer's time is extended for its cost (confirmed in the dialog);
    /// with too little money left the extension is refused with the can't-afford dialog. The van brings the cats one
    /// after the other: each lifted out of its carrier is put into a free cat cage, and only then is the next one let
    /// out. Both are the shelter's, with their names, each in its cage.
    /// </summary>
    [Fact]
    public void CareTwoCatsTakenInFromTheComputerGoIntoCages()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        FundsManager funds = Boot.Resolve<FundsManager>();
        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        List<CreateNotificationEvent> dialogs = game.Record<CreateNotificationEvent>();
        AnimalToTakeInfo[] offered = { OfferHealthyCat(game), OfferHealthyCat(game), OfferHealthyCat(game) };
        ComputerManager computer = OfficeWorld.LogIn();
        TestGame.RunSeconds(1f);
        AnimalComputerPanel[] cats = offered.Select(o => Object.FindObjectsOfType<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == o)).ToArray();
        Assert.All(cats, c => Assert.True(c.AbleToTakeAPet));

        foreach ((AnimalComputerPanel offer, string name) in new[] { (cats[0], "Mittens"), (cats[1], "Tiger") })
        {
            ((Toggle)Prefabs.GetField(offer, "_toggle")).OnPointerClick(null);
            OfficeWorld.Click("Take In Button");
            SetPetNamePanel naming = TestGame.Find<SetPetNamePanel>();
            Assert.True(naming.gameObject.activeSelf);
            naming.GetComponentInChildren<TMP_InputField>().text = name;
            naming.transform.Find("Apply Button").GetComponent<Button>().onClick.Invoke();
            TestGame.RunSeconds(1f);
            Assert.False(naming.gameObject.activeSelf);
        }

        AnimalToTakeInfo third = cats[2].ToAdoptAnimal;
        float timer = third.Timer;
        int before = funds.AvailableFunds;
        ExtendButton(cats[2]).onClick.Invoke();
        TestGame.Answer(true);
        Assert.Equal(before - settings.AnimalTimeExtensionCost, funds.AvailableFunds);
        Assert.InRange(third.Timer, timer + settings.AnimalTimeExtensionDuration - 5f, timer + settings.AnimalTimeExtensionDuration);
        funds.Buy(funds.AvailableFunds - settings.AnimalTimeExtensionCost + 1);
        ExtendButton(cats[2]).onClick.Invoke();
        Assert.Equal(TestGame.TranslationKey<string>("CannotAffordTitle"), dialogs.Last().TitleKey);
        TestGame.Answer(true);
        Assert.Equal(settings.AnimalTimeExtensionCost - 1, funds.AvailableFunds);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        Assert.False(computer.Using);

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        CatDogCarrier previous = null;
        for (int i = 0; i < 2; i++)
        {
            CatDogCarrier carrier = null;
            Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null && carrier != previous
                && !(bool)Prefabs.GetField(carrier, "_locked"), 90f));
            previous = carrier;
            carrier.Use();
            TestGame.RunSeconds(3f);
            AnimalInfo cat = animals.GetAnimals()[i].AnimalInfo;
            Assert.Same(cat.Interaction, player.HeldInteractable());
            CareWorld.PutInto(cat.Interaction, cages[i]);
            Assert.Null(player.HeldInteractable());
            Assert.Equal(new[] { cat }, cages[i].AssignedAnimals);
        }
        Assert.Equal(new[] { "Mittens", "Tiger" }, animals.GetAnimals().Select(a => a.AnimalInfo.Name));

        // Two of the four cages are taken: the third cat still finds room.
        OfficeWorld.LogIn();
        TestGame.RunSeconds(1f);
        ((Toggle)Prefabs.GetField(Object.FindObjectsOfType<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == third), "_toggle")).OnPointerClick(null);
        OfficeWorld.Click("Take In Button");
        Assert.True(TestGame.Find<SetPetNamePanel>().gameObject.activeSelf);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Two cats carried into the cat enclosure's cages: the first is set down in a free cage and is that cage's. The
    /// second can't be set down outside the shelter's buildings nor in the taken cage (it stays in the player's hands,
    /// told the cage is taken), and goes into the next free one.
    /// </summary>
    [Fact]
    public void CareCatsPutIntoFreeCagesOnly()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(1f, 0f, 3f), needs: 90f);

        CareWorld.Take(tom.Interaction);
        CareWorld.PutInto(tom.Interaction, cages[0]);
        Assert.Null(player.HeldInteractable());
        Assert.Equal(new[] { tom }, cages[0].AssignedAnimals);

        List<SetTooltipEvent> tooltips = game.Record<SetTooltipEvent>();
        CareWorld.Take(kit.Interaction);
        CareWorld.Drop();
        Assert.Same(kit.Interaction, player.HeldInteractable());
        CareWorld.PutInto(kit.Interaction, cages[0]);
        Assert.Same(kit.Interaction, player.HeldInteractable());
        Assert.Equal(TestGame.TranslationKey<string>("TakenByAnotherAnimal"), tooltips.Last(t => t.Type == TooltipType.AdditionalInfo).Text);
        CareWorld.PutInto(kit.Interaction, cages[1]);
        Assert.Null(player.HeldInteractable());
        Assert.Equal(new[] { tom }, cages[0].AssignedAnimals);
        Assert.Equal(new[] { kit }, cages[1].AssignedAnimals);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A healthy, clean cat offered for taking in (as a mission offers a specified animal), so the test does not
    /// rest on the random offers' health: a sick or hurt one is blocked until the shelter has a surgery.
    /// </summary>
    private static AnimalToTakeInfo OfferHealthyCat(TestGame game)
    {
        AnimalToTakeInfo cat = Boot.Resolve<AnimalsToTake>().GetRandomAnimal(new[] { AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten, AnimalType.Horse });
        cat.IsSick = cat.IsHurt = cat.IsWounded = cat.HasPoundedItem = cat.HasBrokenLimb = cat.IsDirty = false;
        game.Signals.Fire(new AddSpecifiedAnimalToTakeEvent { AnimalToTakeInfo = cat });
        return cat;
    }

    private static Button ExtendButton(AnimalComputerPanel offer) => offer.transform.Find("Extend Button").GetComponent<Button>();
}
