using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class AnimalsAdoptionTests
{
    /// <summary>
    /// A calm cat matched on the computer's adoption app to a cat lover who wishes for a calm cat: the player picks the
    /// human's and the cat's entries and clicks the match button. The match button shows only for a human who wants its
    /// kind; while the cat is below general status level 4 the match is refused with the computer's error; at the top
    /// status, confirmed in the dialog, the cat is linked to the human, who is sent for. About 3 s later the adopter's
    /// vehicle comes, about 5 s later it arrives and the gate opens. The player leaves the computer, carries the cat to
    /// the vehicle and clicks its carrier; the cat goes in (the gate held open meanwhile), the door closes and the
    /// summary pauses the game: the shelter is paid 130 reputation (100, 5 for the wish met, 25 for the status) and the
    /// thank-you funds (the grant bounds times that bonus). Closed (the first press skips to the end), the vehicle
    /// leaves with the cat, which is gone from the shelter's list.
    /// </summary>
    [Fact]
    public void AnimalsCatAdoptedLeavesInTheVehicleAndPays()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalPerk calm = Resources.Load<AnimalPerk>("Perks/Calm");
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        tom.Parameters.RemoveAllPerks();
        tom.Parameters.AddPerk(calm);
        tom.Parameters.DesiredConditions.Clear();
        tom.Parameters.NotDesiredConditions.Clear();
        Human dogLover = Adopter("dog lover", AnimalType.Dog);
        Human catLover = Adopter("cat lover", AnimalType.Cat, calm);
        AdoptionMatchSystem match = TestGame.Find<AdoptionMatchSystem>();
        GameObject button = OfficeWorld.Button("Match Button").gameObject;
        GameObject notMatchable = (GameObject)Prefabs.GetField(match, "_notMatchablefeedback");
        List<SendComputerMessageEvent> messages = game.Record<SendComputerMessageEvent>(match.GetComponentInParent<GameObjectContext>().Container);
        List<CreateNotificationEvent> asks = game.Record<CreateNotificationEvent>();
        List<PassHumanWaitingToArriveEvent> sentFor = game.Record<PassHumanWaitingToArriveEvent>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        MyAnimalsDataBase shelter = Boot.Resolve<MyAnimalsDataBase>();
        Gate gate = TestGame.Find<Gate>();
        int fundsBefore = funds.AvailableFunds, animalsBefore = shelter.GetAnimalsCount();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<BlockCloseGateEvent> blocks = game.Record<BlockCloseGateEvent>();
        List<AnimalInVehicleEvent> inVehicle = game.Record<AnimalInVehicleEvent>();
        List<ChangeReputationEvent> reputation = game.Record<ChangeReputationEvent>();

        tom.InternalState.SetState(Constants.StatusLevel3, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        OpenAdoption();
        Pick(dogLover);
        Pick(tom);
        Assert.True(!button.activeSelf && notMatchable.activeSelf);
        Pick(catLover);
        Assert.True(button.activeSelf);
        OfficeWorld.Click("Match Button");
        Assert.Empty(asks);
        Assert.True(Assert.Single(messages).ItsError);

        tom.InternalState.SetState(Constants.StatusLevel5, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        OfficeWorld.Click("Match Button");
        Assert.Single(asks);
        TestGame.Answer(true);
        Assert.Same(tom, catLover.Animal);
        Assert.Equal(catLover.Key, tom.MatchedToHumanKey);
        Assert.Contains(sentFor, e => e.Human == catLover);
        OfficeWorld.Click("Exit On Click Canvas");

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

        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.True(TestGame.RunSecondsUntil(() => !(bool)Prefabs.GetField(summary, "_animating"), 30f));
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.True(TestGame.RunSecondsUntil(() => tom == null && Object.FindObjectOfType<Vehicle>() == null, 15f));
        Assert.Equal(new[] { 130 }, reputation.ConvertAll(r => r.ReputationChange));
        Assert.InRange(funds.AvailableFunds - fundsBefore, Mathf.RoundToInt(settings.FundsMin * 1.3f), Mathf.RoundToInt(settings.FundsMax * 1.3f));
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
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = ReadyCat(game);
        Gate gate = TestGame.Find<Gate>();
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<BlockCloseGateEvent> blocks = game.Record<BlockCloseGateEvent>();
        List<AnimalInVehicleEvent> inVehicle = game.Record<AnimalInVehicleEvent>();
        List<AdoptionSummaryEvent> summaries = game.Record<AdoptionSummaryEvent>();
        Human catLover = Adopter("cat lover", AnimalType.Cat);
        OpenAdoption();
        Pick(catLover);
        Pick(tom);
        OfficeWorld.Click("Match Button");
        TestGame.Answer(true);
        OfficeWorld.Click("Exit On Click Canvas");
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

    /// <summary>
    /// The player adopts one animal of the shelter as their own pet, with the adopt button of its details in the adoption
    /// app (then hidden, and the give-back button shown): its needs then decline at the adopted-animal rate (0.7 of the
    /// others'); a second adoption is refused with a notice until the first is given back.
    /// </summary>
    [Fact]
    public void AnimalsPlayerAdoptsOneAnimalWhoseNeedsDeclineSlower()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", needs: 90f);
        PlayerAdoptionsManager adoptions = Boot.Resolve<PlayerAdoptionsManager>();
        List<CreateNotificationEvent> notices = game.Record<CreateNotificationEvent>();
        Button adopt = OfficeWorld.Button("Adopt By Player Button"), giveBack = OfficeWorld.Button("Unadopt By Player Button");

        OpenAdoption();
        Pick(tom);
        Assert.True(adopt.gameObject.activeInHierarchy);
        OfficeWorld.Click("Adopt By Player Button");
        Assert.True(adoptions.IsAnimalPlayerAdopted(tom));
        Assert.True(giveBack.gameObject.activeInHierarchy && !adopt.gameObject.activeInHierarchy);
        Pick(kit);
        OfficeWorld.Click("Adopt By Player Button");
        Assert.Equal(TestGame.TranslationKey<string>("PlayerCannotAdoptAnotherAnimal"), Assert.Single(notices).NotificationKey);
        TestGame.Answer(true);
        Assert.False(adoptions.IsAnimalPlayerAdopted(kit));
        Assert.False(kit.PlayerOwnAdoptionInfo.IsAdopted);

        float tomHunger = tom.InternalState.Hunger, kitHunger = kit.InternalState.Hunger;
        TestGame.RunSeconds(10f);
        float tomDrop = tomHunger - tom.InternalState.Hunger, kitDrop = kitHunger - kit.InternalState.Hunger;
        Assert.True(kitDrop > 5f);
        Assert.InRange(tomDrop / kitDrop, 0.68f, 0.72f);

        Pick(tom);
        OfficeWorld.Click("Unadopt By Player Button");
        Pick(kit);
        OfficeWorld.Click("Adopt By Player Button");
        Assert.False(tom.PlayerOwnAdoptionInfo.IsAdopted);
        Assert.True(adoptions.IsAnimalPlayerAdopted(kit));
        game.AssertNoExceptions();
    }

    /// <summary>A human who wants an animal of the kind (with the perks wished for), waiting in the shelter's list as an ad's answer does.</summary>
    private static Human Adopter(string key, AnimalType type, params AnimalPerk[] wishes)
    {
        Human human = new Human { Key = key, AnimalType = type, LifeTimer = 600f };
        human.PositivePerks.AddRange(wishes);
        Boot.Resolve<HumansDatabase>().Humans.Add(human);
        return human;
    }

    /// <summary>The player sits at the computer and clicks its adoption icon.</summary>
    private static void OpenAdoption()
    {
        OfficeWorld.LogIn();
        OfficeWorld.Click("Adoption Icon");
    }

    /// <summary>The player clicks the human's entry in the adoption app: their details open and they are picked for a match.</summary>
    private static void Pick(Human human) => Click(Object.FindObjectsOfType<HumanPanel>().Single(p => p.Human == human));

    /// <summary>The player clicks the animal's entry in the adoption app: its details open and it is picked for a match.</summary>
    private static void Pick(AnimalInfo animal) => Click(Object.FindObjectsOfType<OwnedAnimalComputerPanel>().Single(p => p.AdoptedAnimal.AnimalInfo == animal));

    private static void Click(Component entry)
    {
        OfficeWorld.Click(entry.GetComponent<Button>());
    }

    /// <summary>Tom, a cat at the top general status, which its status needs some seconds to show.</summary>
    private static AnimalInfo ReadyCat(TestGame game)
    {
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        tom.InternalState.SetState(Constants.StatusLevel5, AnimalNeedType.GeneralStatus);
        TestGame.RunSeconds(16f);
        return tom;
    }
}
