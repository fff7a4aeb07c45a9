using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsWashAndAdoptTests
{
    /// <summary>
    /// A dirty cat (hygiene 40) carried to the paddling pool enters it Dirty and is held there; the sponge soaps it
    /// and scrubs the dirt off (Soaped), the pool's garden hose rinses it (WashedOff), the dryer dries it: it ends
    /// Clean at hygiene 100. Taken out, it leaves the pool and its hygiene falls slowly again.
    /// </summary>
    [Fact]
    public void AnimalsDirtyCatWashedCleanWithSpongeHoseAndDryer()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 40f);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        WashingPlace place = PutInPool(game, player, tom);
        Assert.Same(tom, place.CurrAnimal);
        Assert.Null(player.HeldInteractable());
        Assert.Equal(WashState.Dirty, tom.WashAnimal.GetWashState());

        Sponge sponge = game.Place<Sponge>(ItemID.Higiene_Sponge, player.transform.position + Vector3.right);
        Assert.True(Wash(player, sponge, tom, () => tom.WashAnimal.GetWashState() == WashState.Soaped, 40f));
        GardenHose hose = place.transform.parent.GetComponentInChildren<GardenHose>();
        Assert.True(Wash(player, hose, tom, () => tom.WashAnimal.GetWashState() == WashState.WashedOff, 15f));
        Dryer dryer = game.Place<Dryer>(ItemID.Higiene_Dryer, player.transform.position + Vector3.right);
        Assert.True(Wash(player, dryer, tom, () => tom.WashAnimal.GetWashState() == WashState.Clean, 15f));
        Assert.Equal(100f, ((WashAnimal)tom.WashAnimal).Hygiene, 0.5f);
        TestGame.RunSeconds(1f);
        Assert.InRange(tom.InternalState.Hygiene, 99.5f, 100f);

        Take(player, tom);
        Assert.Null(place.CurrAnimal);
        Assert.Equal(WashState.NotWashing, tom.WashAnimal.GetWashState());
        DropHere(player);
        TestGame.RunSeconds(10f);
        Assert.InRange(tom.InternalState.Hygiene, 90f, 99.9f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A cat hardly dirty (hygiene 90) enters the pool already Clean. The pool takes one animal at a time: a dog
    /// offered to it while the cat is in stays in the player's hands; once the cat is taken out the pool is free.
    /// </summary>
    [Fact]
    public void AnimalsPoolTakesOneAnimalAtATime()
    {
        using TestGame game = TestGame.New(AnimalType.Dog, closePopups: true, tutorial: false);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(3f, 0f, 0.5f), needs: 40f);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        WashingPlace place = PutInPool(game, player, tom);
        Assert.Same(tom, place.CurrAnimal);
        Assert.Equal(WashState.Clean, tom.WashAnimal.GetWashState());

        Take(player, rex);
        place.Use();
        TestGame.RunSeconds(1f);
        Assert.Same(tom, place.CurrAnimal);
        Assert.Same(rex.Interaction, player.HeldInteractable());

        DropHere(player);
        Take(player, tom);
        Assert.Null(place.CurrAnimal);
        // A dog is not washed here: its hygiene is its plain body part's.
        Assert.InRange(rex.InternalState.Hygiene, 35f, 40f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A ready cat (top general status) matched on the computer to a cat lover: about 3 s later the adopter's
    /// vehicle comes, about 5 s later it arrives and the gate opens. The player carries the cat to the vehicle's
    /// carrier; the cat goes in (the gate held open meanwhile), the door closes and the summary pauses the game:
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
        Take(player, tom);
        vehicle.GetComponentInChildren<CatDogCarrier>(true).Use();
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

        Take(player, kit);
        carrier.Use();
        TestGame.RunSeconds(1f);
        Assert.Contains(notes, n => n.NotificationInfo.TranslationKey == TestGame.TranslationKey<string>("WrongAnimalWaitingFor"));
        Assert.Same(kit.Interaction, player.HeldInteractable());
        Assert.Empty(blocks);
        DropHere(player);

        Take(player, tom);
        carrier.Use();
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

    /// <summary>Sets what the player holds down where they stand (the shelter's placeable areas are not checked).</summary>
    private static void DropHere(PlayerHandle player)
    {
        Assert.True(player.TryToDropObject(null, false, true, true));
        TestGame.RunSeconds(1f);
    }

    /// <summary>Places the paddling pool near the animal, the player beside it, and puts the animal in as the player does.</summary>
    private static WashingPlace PutInPool(TestGame game, PlayerHandle player, AnimalInfo animal)
    {
        Furniture pool = game.Place<Furniture>(ItemID.Furniture_WashingPadlingPool, new Vector3(3f, 0f, 3f));
        WashingPlace place = pool.GetComponentInChildren<WashingPlace>();
        player.transform.position = new Vector3(3f, 0f, 1.5f);
        Take(player, animal);
        place.Use();
        TestGame.RunSeconds(1f);
        return place;
    }

    /// <summary>
    /// The player picks the animal up; one busy with an action of its own refuses the first try (which stops the
    /// action), so the player tries again, as a player clicks again.
    /// </summary>
    private static void Take(PlayerHandle player, AnimalInfo animal)
    {
        for (int i = 0; i < 3 && player.HeldInteractable() != animal.Interaction; i++)
        {
            player.PickUp(animal.Interaction);
            TestGame.RunSeconds(1f);
        }
        Assert.Same(animal.Interaction, player.HeldInteractable());
    }

    /// <summary>
    /// The player takes the tool and uses it on the animal (aimed at it: the focus is set, physics finds nothing)
    /// until done or the seconds pass; then steps more than 3 m away for a frame (which ends the use) and sets it down.
    /// </summary>
    private static bool Wash(PlayerHandle player, Interactable tool, AnimalInfo animal, System.Func<bool> done, float seconds)
    {
        player.PickUp(tool);
        TestGame.RunSeconds(1f);
        Prefabs.SetField(player.GetPlayerFocus(), "_focusedInteractable", animal.Interaction);
        tool.TryToInteractWith(animal.Interaction);
        Assert.True(player.UsableMode);
        bool reached = TestGame.RunSecondsUntil(done, seconds);
        Vector3 at = player.transform.position;
        player.transform.position = at + new Vector3(10f, 0f, 0f);
        Boot.RunFrames(1);
        player.transform.position = at;
        Assert.False(player.UsableMode);
        DropHere(player);
        return reached;
    }
}
