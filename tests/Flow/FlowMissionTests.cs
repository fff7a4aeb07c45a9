using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class FlowMissionTests
{
    /// <summary>
    /// The starting (cat) tutorial's progress: its first task is done by its PlayerAction and not by another action; the
    /// progress is what a save records; skipping the mission moves on to the next one of the cat list.
    /// </summary>
    [Fact]
    public void FlowStartingMissionTaskProgressesOnItsActionAndSkipMovesOn()
    {
        // The scene's StartCorrectMission starts the cat chain in the scene's MissionController for a new game.
        using TestGame game = TestGame.New(AnimalType.Cat);
        SignalBus bus = Boot.Resolve<SignalBus>();
        TestGame.DismissPopups();

        MissionSave save = Progress();
        Assert.Equal(nameof(MissionType.CatMission), save.MissionType);
        Assert.Equal(0, save.MissionIndex);
        Assert.Equal(0, save.TaskIndex);
        Assert.Empty(save.DoneTasksIndex);

        bus.Fire(new PassActionEvent { Action = PlayerAction.StartedNewGame });
        bus.Fire(new PassActionEvent { Action = PlayerAction.EnterPetsToTakeIn });
        Boot.RunFrames(3);
        save = Progress();
        Assert.Equal(1, save.TaskIndex);
        Assert.Equal(new[] { 0 }, save.DoneTasksIndex);

        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        Assert.Equal(0, Progress().MissionIndex);
        // Skipped again between missions, with none running.
        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        TestGame.DismissPopups();
        Boot.RunFrames(200);
        save = Progress();
        Assert.Equal(nameof(MissionType.CatMission), save.MissionType);
        Assert.Equal(1, save.MissionIndex);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// A game saved in the pause between two tutorial missions (the first skipped, the next not yet begun) and loaded in
    /// a fresh start goes on with the chain: a few seconds after the load the next mission of the cat list begins.
    /// </summary>
    [Fact]
    public void FlowAGameSavedBetweenMissionsGoesOnWithTheNextAfterLoading()
    {
        string dataPath;
        using (TestGame game = TestGame.New(AnimalType.Cat, closePopups: true))
        {
            dataPath = game.DataPath;
            Boot.Console("skip_mission");
            Assert.NotNull(Boot.Save("between"));
            Assert.Equal(-1, Task());
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Load(dataPath, "between"))
        {
            Assert.True(TestGame.RunSecondsUntil(() => Task() >= 0, 10f), "No mission began after the load");
            Assert.Equal(nameof(MissionType.CatMission), Progress().MissionType);
            Assert.Equal(1, Progress().MissionIndex);
            game.AssertNoExceptions();
        }
    }

    /// <summary>What a save would record of the missions (the tutorial locks saving itself), gathered as the game gathers a save.</summary>
    private static MissionSave Progress() => Boot.Resolve<SaveLoadGameManager>().GetSpecialSaveData().MissionSave;

    /// <summary>Job: the cat tutorial, each task done as the player does it, to its end (the cat adopted).</summary>
    [Fact]
    public void FlowCatTutorialPlayedToItsEnd() => PlayTutorial(AnimalType.Cat);

    /// <summary>Job: the dog tutorial, each task done as the player does it, to its end (the dog adopted).</summary>
    [Fact]
    public void FlowDogTutorialPlayedToItsEnd() => PlayTutorial(AnimalType.Dog);

    /// <summary>
    /// A new game's tutorial, task by task (its index after each of the player's steps). The offered animal is taken in
    /// at the computer and carried from the van's carrier into a cage of the starting enclosure; its food and a water
    /// bottle are bought, brought by the drone and taken from the package; the food poured into the cage's bowl (its
    /// water bowl stands full), the animal eats and drinks, is patted and played with (the laser a cat chases, the
    /// ball a dog fetches). A camera is bought; the animal's photo, printed, is scanned beside the computer; the
    /// animal's ad is put up with that photo, matched with the human who answers it, and the animal carried to the
    /// adopter's vehicle, which leaves with it. Each task's description pauses the game until the player closes it.
    /// </summary>
    private static void PlayTutorial(AnimalType type)
    {
        using TestGame game = TestGame.New(type, closePopups: true);
        bool cat = type == AnimalType.Cat;
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        Cage cage = CareWorld.Cages(cat ? ModuleFunctionType.CatCage : ModuleFunctionType.DogCage)[0];
        FoodBowl bowl = cage.GetComponentInChildren<FoodBowl>();
        CareWorld.BowlsInCages();

        // The take-in: the offer taken in at the computer, the van's carrier, the animal into a cage.
        ComputerManager computer = CareWorld.OpenTakeIn();
        Reached(1);
        CareWorld.TakeIn(computer, computer.GetComponentInChildren<AnimalComputerPanel>().ToAdoptAnimal, "Lucky");
        Reached(2);
        InputSystemDriver.Tap("<Keyboard>/escape");
        CatDogCarrier carrier = null;
        Assert.True(TestGame.RunSecondsUntil(() => (carrier = Object.FindObjectOfType<CatDogCarrier>()) != null && !(bool)Prefabs.GetField(carrier, "_locked"), 90f));
        Reached(3);
        CareWorld.Click(carrier);
        Reached(4);
        AnimalInfo animal = Boot.Resolve<MyAnimalsDataBase>().GetTutorialAnimal();
        // Chance gives a new animal its starting needs (30 to 70 each), and from them its general status: here its best
        // roll, from which the tutorial's boosts bring it to the level an ad takes.
        animal.InternalState.SetState(3932.5f, AnimalNeedType.GeneralStatus);
        CloseDescription();
        CareWorld.PutInto(animal.Interaction, cage);
        Reached(5);

        // Its food and a water bottle bought, delivered, unpacked; the food poured; the animal eats and drinks.
        CloseDescription();
        OfficeWorld.LogIn();
        Reached(6);
        Order(((cat ? ItemID.Food_Cat_Food_lvl1 : ItemID.Food_Dog_Food_lvl1), "Food Tab"), (ItemID.Accessories_WaterBottle, "Other Tab"));
        Reached(9);
        CloseDescription();
        Package package = Delivered(null);
        Reached(10);
        Interactable food = CareWorld.Unpack(package, cat ? ItemID.Food_Cat_Food_lvl1 : ItemID.Food_Dog_Food_lvl1);
        CareWorld.Drop();
        Reached(11);
        CareWorld.Unpack(package, ItemID.Accessories_WaterBottle);
        CareWorld.Drop();
        Reached(12);
        CareWorld.Take(food);
        player.transform.position = bowl.transform.position + Vector3.right;
        Assert.True(CareWorld.Hold(bowl, () => Task() == 14, 60f));
        CareWorld.Drop();
        CloseDescription();
        Reached(15, 150f);

        // Patted, then played with: the laser shone for a cat, the ball thrown for a dog.
        player.transform.position = animal.transform.position + Vector3.back;
        Assert.True(CareWorld.Hold(animal.Interaction, () => Task() == 16, 10f));
        Interactable toy = cat ? Object.FindObjectOfType<Laser>() : Object.FindObjectOfType<BallToy>();
        player.transform.position = toy.transform.position + Vector3.right;
        CareWorld.Take(toy);
        player.transform.position = animal.transform.position + Vector3.back * 1.5f;
        // Once it has eaten and drunk, the animal is called with the toy.
        Assert.True(TestGame.RunSecondsUntil(() => animal.AnimalAI.CurrentAction == null, 60f));
        CareWorld.Click(animal.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => animal.AnimalAI.CurrentAction == toy as IUsableByAnimal, 30f));
        CareWorld.LookAway();
        if (cat)
        {
            InputSystemDriver.Press(CareWorld.Interact);
            Reached(17, 10f);
            InputSystemDriver.Release(CareWorld.Interact);
        }
        else
        {
            InputSystemDriver.Tap(CareWorld.Interact);
            // The thrown ball lands and comes to rest; the dog fetches it.
            Reached(17, 20f);
            Assert.True(TestGame.RunSecondsUntil(() => toy.Pickable && animal.AnimalAI.ActionIndex == 0, 15f));
        }
        Boot.RunFrames(2);
        CareWorld.Drop();

        // A camera bought and unpacked; the animal's photo taken, printed and scanned.
        CloseDescription();
        OfficeWorld.LogIn();
        Order((ItemID.Accessories_Camera, "Other Tab"));
        package = Delivered(package);
        Reached(19);
        CameraInfo camera = (CameraInfo)CareWorld.Unpack(package, ItemID.Accessories_Camera);
        Reached(20);
        player.transform.position = animal.transform.position + Vector3.back * 1.5f;
        AddOnsWorld.Shoot(camera, animal);
        Reached(21);
        AddOnsWorld.Lower();
        InputSystemDriver.Tap("x");
        Boot.RunFrames(2);
        Scanner scanner = TestGame.Find<Scanner>();
        player.transform.position = scanner.transform.position + Vector3.back;
        CareWorld.Click(scanner);
        Reached(22, 10f);

        // Its ad put up with the photo, once its status shows it ready; matched with the human who answers.
        Assert.True(TestGame.RunSecondsUntil(() => animal.InternalState.GeneralStatusLevel >= 4, 20f));
        OfficeWorld.LogIn();
        OfficeWorld.Click("Adoption Icon");
        OfficeWorld.Click(Object.FindObjectsOfType<OwnedAnimalComputerPanel>().Single(p => p.AdoptedAnimal.AnimalInfo == animal).GetComponent<Button>());
        OfficeWorld.Click("Put Up Ad Button");
        Reached(23);
        OfficeWorld.Click("Choose Photo Button");
        // The ad's window closes (its hide clip) as the gallery opens.
        TestGame.RunSeconds(0.5f);
        AddOnsWorld.OpenPhoto(Boot.Resolve<PhotosDatabase>().GetPhotos().Single());
        OfficeWorld.Click("Upload Photo Button");
        TestGame.RunSeconds(1f);
        OfficeWorld.Click("Post Ad Button");
        Reached(24);
        TestGame.RunSeconds(1f);
        Human human = Boot.Resolve<HumansDatabase>().Humans.Single(h => h.Animal == animal);
        OfficeWorld.Click(Object.FindObjectsOfType<HumanPanel>().Single(p => p.Human == human).GetComponent<Button>());
        OfficeWorld.Click(Object.FindObjectsOfType<OwnedAnimalComputerPanel>().Single(p => p.AdoptedAnimal.AnimalInfo == animal).GetComponent<Button>());
        OfficeWorld.Click("Match Button");
        TestGame.Answer(true);
        Reached(25);
        OfficeWorld.Click("Exit On Click Canvas");

        // The adopter's vehicle comes; the animal is carried to it and leaves with it.
        Reached(26, 20f);
        player.transform.position = animal.transform.position + Vector3.back;
        CareWorld.Take(animal.Interaction);
        Reached(27);
        Vehicle vehicle = Object.FindObjectOfType<Vehicle>();
        player.transform.position = vehicle.transform.position + new Vector3(2f, 0f, 0f);
        // A cat is put into its carrier (clicked), a dog is set down at the vehicle itself.
        if (cat)
        {
            CareWorld.Click(vehicle.GetComponentInChildren<CatDogCarrier>(true));
        }
        else
        {
            CareWorld.ClickSecondary(vehicle);
        }
        player.transform.position = Vector3.zero;
        Reached(28, 20f);
        AdoptionSummary summary = TestGame.Find<AdoptionSummary>();
        Assert.True(TestGame.RunSecondsUntil(() => (bool)Prefabs.GetField(summary, "_shown"), 15f));
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.True(TestGame.RunSecondsUntil(() => !(bool)Prefabs.GetField(summary, "_animating"), 30f));
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.True(TestGame.RunSecondsUntil(() => actions.Exists(a => a.Action == PlayerAction.TutorialFinished), 15f));
        Assert.False(Boot.Resolve<GameplaySettings>().DuringTutorial);
        game.AssertNoExceptions();
    }

    /// <summary>The index of the running mission's task (-1 between missions).</summary>
    private static int Task() => ((IMission)Prefabs.GetField(TestGame.Find<MissionController>(), "_mission"))?.TaskIndex ?? -1;

    /// <summary>Runs until the tutorial has moved on to the task of that index.</summary>
    private static void Reached(int task, float seconds = 3f) => Assert.True(TestGame.RunSecondsUntil(() => Task() >= task, seconds), $"At task {Task()}, not {task}");

    /// <summary>The task's description comes up a moment after the task and pauses the game; the player closes it (the right button).</summary>
    private static void CloseDescription()
    {
        Assert.True(TestGame.RunSecondsUntil(() => Time.timeScale == 0f, 5f));
        InputSystemDriver.Tap(CareWorld.Secondary);
        Boot.RunFrames(3);
        TestGame.DismissPopups();
    }

    /// <summary>At the computer: each item put into the cart from its tab of the shop, the order placed, the computer left.</summary>
    private static void Order(params (ItemID id, string tab)[] items)
    {
        OfficeWorld.Click("Shop Icon");
        foreach ((ItemID id, string tab) in items)
        {
            OfficeWorld.Click(tab);
            Boot.RunFrames(1);
            OfficeWorld.Click(Object.FindObjectsOfType<ComputerItemPanel>().Single(p => p.Id == id).Button);
            OfficeWorld.Click("Buy Button");
            OfficeWorld.Click("Back To Shop Button");
        }
        OfficeWorld.PlaceOrder();
        OfficeWorld.Click("Exit On Click Canvas");
    }

    /// <summary>The package the courier's drone drops (not the one before, emptied).</summary>
    private static Package Delivered(Package before)
    {
        Package package = null;
        Assert.True(TestGame.RunSecondsUntil(() => (package = Object.FindObjectsOfType<Package>().FirstOrDefault(p => !p.Sending && p != before)) != null, 60f));
        return package;
    }
}
