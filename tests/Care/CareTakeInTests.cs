using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class CareTakeInTests
{
    /// <summary>
    /// Take-in on the computer: the player opens the take-in screen from its desktop icon, selects a cat's offer, clicks
    /// the take-in button, names it in the naming panel and applies; then a second cat. A third offer's time is extended
    /// for its cost (confirmed in the dialog); with too little money left the extension is refused with the can't-afford
    /// dialog. The van brings the cats one after the other: each carrier stays locked until the van has come in, then
    /// lifted out of it the cat, named and with the needs it came with, is put into a free cat cage, and only then is the
    /// next one let out; the van then leaves, its carrier with it though the player stood at it, and a go-away call that
    /// came while no van was out (a late delayed call) holds none of this up. With two of the four cages taken the third
    /// cat still finds room.
    /// </summary>
    [Fact]
    public void CareTwoCatsTakenInFromTheComputerGoIntoCages()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        TakeInController van = Object.FindObjectsOfType<TakeInController>().Single(t => t.TypesToTake.Contains(AnimalType.Cat));
        van.GoAway();
        List<CreateNotificationEvent> dialogs = game.Record<CreateNotificationEvent>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalToTakeInfo[] offered = { CareWorld.OfferHealthy(game, AnimalType.Cat), CareWorld.OfferHealthy(game, AnimalType.Cat), CareWorld.OfferHealthy(game, AnimalType.Cat) };
        ComputerManager computer = CareWorld.OpenTakeIn();
        AnimalComputerPanel third = Object.FindObjectsOfType<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == offered[2]);
        Assert.True(third.AbleToTakeAPet);
        CareWorld.TakeIn(computer, offered[0], "Mittens");
        CareWorld.TakeIn(computer, offered[1], "Tiger");

        float timer = offered[2].Timer;
        int before = funds.AvailableFunds;
        OfficeWorld.Click(ExtendButton(third));
        TestGame.Answer(true);
        Assert.Equal(before - settings.AnimalTimeExtensionCost, funds.AvailableFunds);
        Assert.InRange(offered[2].Timer, timer + settings.AnimalTimeExtensionDuration - 5f, timer + settings.AnimalTimeExtensionDuration);
        funds.Buy(funds.AvailableFunds - settings.AnimalTimeExtensionCost + 1);
        OfficeWorld.Click(ExtendButton(third));
        Assert.Equal(TestGame.TranslationKey<string>("CannotAffordTitle"), dialogs.Last().TitleKey);
        TestGame.Answer(true);
        Assert.Equal(settings.AnimalTimeExtensionCost - 1, funds.AvailableFunds);
        InputSystemDriver.Tap("<Keyboard>/escape");
        TestGame.RunSeconds(0.5f);
        Assert.False(computer.Using);

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        CatDogCarrier carrier = null;
        Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null, 10f));
        CareWorld.Click(carrier);
        TestGame.RunSeconds(1f);
        Assert.Equal(0, animals.GetAnimalsCount());
        for (int i = 0; i < 2; i++)
        {
            CatDogCarrier previous = i == 0 ? null : carrier;
            Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null && carrier != previous
                && !(bool)Prefabs.GetField(carrier, "_locked"), 90f));
            CareWorld.Click(carrier);
            TestGame.RunSeconds(3f);
            AnimalInfo cat = animals.GetAnimals()[i].AnimalInfo;
            Assert.Same(cat.Interaction, player.HeldInteractable());
            Assert.InRange(cat.InternalState.Hunger, offered[i].Hunger - 5f, offered[i].Hunger);
            Assert.InRange(cat.InternalState.Thirst, offered[i].Thirst - 5f, offered[i].Thirst);
            CareWorld.PutInto(cat.Interaction, cages[i]);
            Assert.Null(player.HeldInteractable());
            Assert.Equal(new[] { cat }, cages[i].AssignedAnimals);
        }
        Assert.Equal(new[] { "Mittens", "Tiger" }, animals.GetAnimals().Select(a => a.AnimalInfo.Name));
        Assert.Equal(2, actions.Count(a => a.Action == PlayerAction.AnimalReleased));
        // The player stands at the van as it drives off (what physics reports), then steps away: the carrier goes with it.
        Collider body = player.gameObject.AddComponent<CapsuleCollider>();
        Assert.True(TestGame.RunSecondsUntil(() => (bool)Prefabs.GetField(van, "_goingAway"), 30f));
        Van vehicle = (Van)Prefabs.GetField(van, "_van");
        vehicle.SendMessage("OnTriggerEnter", body);
        TestGame.RunSeconds(4f);
        vehicle.SendMessage("OnTriggerExit", body);
        Assert.True(TestGame.RunSecondsUntil(() => !van.DuringTakeIn, 30f));
        Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<CatDogCarrier>() == null, 5f));

        CareWorld.OpenTakeIn(computer);
        CareWorld.TakeIn(computer, offered[2]);
        Assert.True(computer.GetComponentInChildren<SetPetNamePanel>(true).gameObject.activeSelf);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Two cats carried into the cat enclosure's cages: the first is set down in a free cage and is that cage's; while
    /// it is held its body collider is off, and set down it is on again. The second can't be set down outside the
    /// shelter's buildings nor in the taken cage (it stays in the player's hands, told the cage is taken), and goes into
    /// the next free one.
    /// </summary>
    [Fact]
    public void CareCatsPutIntoFreeCagesOnly()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(1f, 0f, 3f), needs: 90f);

        Collider body = (Collider)Prefabs.GetField(tom.GetComponent<AnimalColliderController>(), "_generalCollider");
        CareWorld.Take(tom.Interaction);
        Assert.False(body.enabled);
        CareWorld.PutInto(tom.Interaction, cages[0]);
        Assert.Null(player.HeldInteractable());
        Assert.True(body.enabled);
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
    /// Job: two take-ins in a row, one click on an offer each. After the first, Take In with no offer chosen does nothing
    /// (no naming panel); a new offer that comes in takes the first one's entry in the list, and one click on it and
    /// Take In take it in.
    /// </summary>
    [Fact]
    public void CareSecondTakeInTakesTheOfferClickedOnce()
    {
        using TestGame game = ShelterWorld.NewGame();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalToTakeInfo first = CareWorld.OfferHealthy(game, AnimalType.Cat);
        ComputerManager computer = CareWorld.OpenTakeIn();
        CareWorld.TakeIn(computer, first, "Mittens");
        SetPetNamePanel naming = computer.GetComponentInChildren<SetPetNamePanel>(true);
        OfficeWorld.Click("Take In Button", computer);
        Assert.False(naming.gameObject.activeSelf);

        AnimalToTakeInfo second = CareWorld.OfferHealthy(game, AnimalType.Cat);
        TestGame.RunSeconds(1f);
        CareWorld.TakeIn(computer, second, "Tiger");
        Assert.Equal(2, actions.Count(a => a.Action == PlayerAction.TakeAnAnimal));
        game.AssertNoExceptions();
    }

    private static Button ExtendButton(AnimalComputerPanel offer) => offer.transform.Find("Extend Button").GetComponent<Button>();
}
