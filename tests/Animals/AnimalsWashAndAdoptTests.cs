using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsWashAndAdoptTests
{
    /// <summary>
    /// A ready cat (top general status) matched on the computer to a cat lover: about 3 s later the adopter's
    /// vehicle comes, about 5 s later it arrives and the gate opens. The player carries the cat to the vehicle and
    /// clicks its carrier; the cat goes in (the gate held open meanwhile), the door closes and the summary pauses the game:
    /// the shelter is paid 125 reputation (100 plus 25 for the status; no wishes) and the thank-you funds. Closed
    /// (the first press skips to the end), the vehicle leaves with the cat, which is gone from the shelter's list.
    /// </summary>
    [Fact]
    public void AnimalsCatAdoptedLeavesInTheVehicleAndPays()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        AnimalInfo tom = ReadyCat(game);
        FundsManager funds = Boot.Resolve<FundsManager>();
        MyAnimalsDataBase shelter = Boot.Resolve<MyAnimalsDataBase>();
        Gate gate = TestGame.Find<Gate>();
        int fundsBefore = funds.AvailableFunds, animalsBefore = shelter.GetAnimalsCount();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<BlockCloseGateEvent> blocks = game.Record<BlockCloseGateEvent>();
        List<AnimalInVehicleEvent> inVehicle = game.Record<AnimalInVehicleEvent>();
        List<ChangeReputationEvent> reputation = game.Record<ChangeReputationEvent>();
        CallAdopter(tom);

        Assert.False(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<Vehicle>() != null, 2.5f));
        Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<Vehicle>() != null, 1f));
        Vehicle vehicle = Object.FindObjectOfType<Vehicle>();
        Assert.False(gate.IsOpened());
        Assert.True(TestGame.RunSecondsUntil(() => actions.Exists(a => a.Action == PlayerAction.VehicleArrive), 6f));
        Assert.True(gate.IsOpened());
        TestGame.RunSeconds(2.5f);

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = vehicle.transform.position + new Vector3(2f, 0f, 0f);
        CareWorld.Take(tom.Interaction);
        CareWorld.Click(vehicle.GetComponentInChildren<CatDogCarrier>(true));
        TestGame.RunSeconds(0.5f);
        Assert.Equal(new[] { true }, blocks.ConvertAll(b => b.Blocked));
        player.transform.position = Vector3.zero;
        AdoptionSummary summary = TestGame.Find<AdoptionSummary>();
        Assert.True(TestGame.RunSecondsUntil(() => (bool)Prefabs.GetField(summary, "_shown"), 15f));
        Assert.Single(inVehicle);
        Assert.Equal(new[] { true, false }, blocks.ConvertAll(b => b.Blocked));
        Assert.Null(player.HeldInteractable());
        Assert.False(gate.IsOpened());
        Assert.Equal(0f, Time.timeScale);

        summary.Close();
        Assert.True(TestGame.RunSecondsUntil(() => !(bool)Prefabs.GetField(summary, "_animating"), 30f));
        summary.Close();
        Assert.True(TestGame.RunSecondsUntil(() => tom == null && Object.FindObjectOfType<Vehicle>() == null, 15f));
        Assert.Equal(new[] { 125 }, reputation.ConvertAll(r => r.ReputationChange));
        Assert.True(funds.AvailableFunds > fundsBefore);
        Assert.Equal(animalsBefore - 1, shelter.GetAnimalsCount());
        Assert.Contains(actions, a => a.Action == PlayerAction.VehicleGoneCat);
        Assert.Equal(1f, Time.timeScale);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// At the adopter's vehicle: another cat put to its carrier is refused (the player is told the adopter waits for
    /// their cat; it stays in the player's hands, nothing starts). While the right cat is loading, a close of the gate
    /// (as a take-in van's leaving asks) waits: the gate stays open and closes once the cat is in. A second later the
    /// vehicle closes its door for that cat's adopter (the summary).
    /// </summary>
    [Fact]
    public void AnimalsAdopterVehicleTakesOnlyItsCatAndHoldsTheGateOpenWhileLoading()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        AnimalInfo tom = ReadyCat(game);
        Gate gate = TestGame.Find<Gate>();
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<BlockCloseGateEvent> blocks = game.Record<BlockCloseGateEvent>();
        List<AnimalInVehicleEvent> inVehicle = game.Record<AnimalInVehicleEvent>();
        List<AdoptionSummaryEvent> summaries = game.Record<AdoptionSummaryEvent>();
        CallAdopter(tom);
        Assert.True(TestGame.RunSecondsUntil(() => actions.Exists(a => a.Action == PlayerAction.VehicleArrive), 10f));
        TestGame.RunSeconds(2.5f);
        Vehicle vehicle = Object.FindObjectOfType<Vehicle>();
        CatDogCarrier carrier = vehicle.GetComponentInChildren<CatDogCarrier>(true);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = vehicle.transform.position + new Vector3(2f, 0f, 0f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", player.transform.position + Vector3.forward, needs: 90f);

        CareWorld.Take(kit.Interaction);
        CareWorld.Click(carrier);
        TestGame.RunSeconds(1f);
        Assert.Contains(notes, n => n.NotificationInfo.TranslationKey == TestGame.TranslationKey<string>("WrongAnimalWaitingFor"));
        Assert.Same(kit.Interaction, player.HeldInteractable());
        Assert.Empty(blocks);
        CareWorld.PutInto(kit.Interaction, CareWorld.Cages(ModuleFunctionType.CatCage)[0]);
        player.transform.position = vehicle.transform.position + new Vector3(2f, 0f, 0f);

        CareWorld.Take(tom.Interaction);
        CareWorld.Click(carrier);
        TestGame.RunSeconds(0.5f);
        game.Signals.Fire(new ToggleGateEvent(true));
        TestGame.RunSeconds(0.5f);
        Assert.True(gate.IsOpened());
        Assert.True(TestGame.RunSecondsUntil(() => inVehicle.Count == 1, 10f));
        Assert.False(gate.IsOpened());
        Assert.Equal(new[] { true, false }, blocks.ConvertAll(b => b.Blocked));

        Assert.True(TestGame.RunSecondsUntil(() => summaries.Count == 1, 2f));
        Assert.Same(tom, summaries[0].Human.Animal);
        game.AssertNoExceptions();
    }

    /// <summary>Tom, a cat at the top general status, which its status needs some seconds to show.</summary>
    private static AnimalInfo ReadyCat(TestGame game)
    {
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        tom.InternalState.SetState(Constants.StatusLevel5, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        return tom;
    }

    /// <summary>The player matches the animal to a human who wants its kind on the computer and confirms.</summary>
    private static void CallAdopter(AnimalInfo animal)
    {
        AdoptionMatchSystem match = Object.FindObjectOfType<AdoptionMatchSystem>(true);
        match.SetHuman(new Human { Key = animal.Type + " lover", AnimalType = animal.Type });
        match.SetAnimal(animal);
        match.PerformAdoptionButton();
        TestGame.Answer(true);
    }
}
