using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CareToysTests
{
    /// <summary>
    /// Toys and furniture for bored cats and dogs, each animal carried into its place and each thing set down there. Tom
    /// and Kit, in their cages, play with a spring mouse each (which can't be picked up meanwhile); Rex and Max, in the
    /// dog run, chew a bone each, their fun rising. Lulu lies down on a pillow and Misty goes into a hut; no longer
    /// bored, each gets up and leaves once its time is over. Rex is called with the ball, which is thrown: he fetches
    /// it back to the player. Tom, taken to the cat run, is called with the laser and its beam shone: he chases the dot,
    /// his fun rising, and after five seconds of it the player has played with a cat using the laser.
    /// </summary>
    [Fact]
    public void CareToysAndFurnitureAmuseTwoCatsAndTwoDogs()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        Building dogRun = game.Place<Building>(ItemID.Building_DogRunLevel1, cages[0].transform.position + new Vector3(0f, 0f, -4f));
        AnimalInfo tom = Bored(game, AnimalType.Cat, "Tom", cages[0]), kit = Bored(game, AnimalType.Cat, "Kit", cages[1]);
        AnimalInfo lulu = Bored(game, AnimalType.Cat, "Lulu", cages[2]), misty = Bored(game, AnimalType.Cat, "Misty", cages[3]);
        AnimalInfo rex = Bored(game, AnimalType.Dog, "Rex", dogRun), max = Bored(game, AnimalType.Dog, "Max", dogRun);

        CatSpringToy[] mice =
        {
            SetDown<CatSpringToy>(game, ItemID.Toys_Cat_SpringMouse, cages[0]), SetDown<CatSpringToy>(game, ItemID.Toys_Cat_SpringMouse, cages[1])
        };
        DogToy[] bones = { SetDown<DogToy>(game, ItemID.Toys_DogBone, dogRun), SetDown<DogToy>(game, ItemID.Toys_DogBone, dogRun) };
        Pillow pillow = SetDown<Pillow>(game, ItemID.Decoration_Pillow, cages[2]);
        AnimalHut hut = SetDown<AnimalHut>(game, ItemID.Decoration_Cat_Hut1Pink, cages[3]);
        // Each cat walks up to its mouse and plays (the action's third step); each dog takes a bone in its mouth.
        Assert.True(TestGame.RunSecondsUntil(() => tom.AnimalAI.CurrentAction == (IUsableByAnimal)mice[0] && tom.AnimalAI.ActionIndex == 2
            && kit.AnimalAI.CurrentAction == (IUsableByAnimal)mice[1] && kit.AnimalAI.ActionIndex == 2
            && System.Array.Exists(bones, b => b.transform.parent == rex.Mouth)
            && System.Array.Exists(bones, b => b.transform.parent == max.Mouth), 15f));
        AnimalInfo[] players = { tom, kit, rex, max };
        float[] fun = System.Array.ConvertAll(players, animal => animal.InternalState.Fun);
        TestGame.RunSeconds(5f);
        for (int i = 0; i < players.Length; i++)
        {
            Assert.True(players[i].InternalState.Fun > fun[i] + 1f, players[i].Name);
        }
        CareWorld.ClickSecondary(mice[0]);
        TestGame.RunSeconds(1f);
        Assert.Null(player.HeldInteractable());

        // Lulu lies down on the pillow, Misty rests in the hut; once not bored, each leaves after its time.
        Assert.True(TestGame.RunSecondsUntil(() => lulu.AnimalBehaviourController.Animation.IsInState("Pillow Mid")
            && misty.AnimalAI.CurrentAction == (IUsableByAnimal)hut && misty.AnimalAI.ActionIndex == 3, 15f));
        lulu.InternalState.SetState(80f, AnimalNeedType.Fun);
        misty.InternalState.SetState(80f, AnimalNeedType.Fun);
        Assert.True(TestGame.RunSecondsUntil(() => lulu.AnimalAI.CurrentAction != (IUsableByAnimal)pillow && pillow.Pickable
            && misty.AnimalAI.CurrentAction != (IUsableByAnimal)hut && hut.Pickable, 45f));

        // The ball: Rex comes to the player who holds it, fetches it once thrown and brings it back.
        BallToy ball = game.Place<BallToy>(ItemID.Toys_Ball, player.transform.position + Vector3.right);
        CareWorld.Take(ball);
        CareWorld.PutInto(ball, dogRun);
        CareWorld.Take(ball);
        CareWorld.Click(rex.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => rex.AnimalAI.CurrentAction == (IUsableByAnimal)ball, 5f));
        CareWorld.LookAway();
        InputSystemDriver.Tap(CareWorld.Interact);
        Boot.RunFrames(1);
        Assert.Contains(actions, a => a.Action == PlayerAction.ThrowBall);
        // It lands a few metres off and comes to rest.
        Assert.True(TestGame.RunSecondsUntil(() => ball.Rb.velocity == Vector3.zero, 5f));
        Assert.InRange(Vector3.Distance(ball.transform.position, player.transform.position), 2f, 15f);
        Assert.True(TestGame.RunSecondsUntil(() => ball.transform.parent == rex.Mouth, 15f));
        Assert.True(TestGame.RunSecondsUntil(() => ball.transform.parent != rex.Mouth && ball.Pickable && rex.AnimalAI.ActionIndex == 0, 15f));
        Assert.True(Vector3.Distance(rex.transform.position, player.transform.position) < 4f);

        // The laser: Tom, taken to the cat run, chases the dot while the beam shines.
        CareWorld.Drop();
        Building catRun = game.Place<Building>(ItemID.Building_CatRunLevel1, cages[0].transform.position + new Vector3(0f, 0f, 4f));
        CareWorld.Take(tom.Interaction);
        CareWorld.PutInto(tom.Interaction, catRun);
        Laser laser = game.Place<Laser>(ItemID.Toy_Laser, player.transform.position + Vector3.right);
        CareWorld.Take(laser);
        CareWorld.Click(tom.Interaction);
        Assert.Same(laser, tom.AnimalAI.CurrentAction);
        CareWorld.LookAway();
        float before = tom.InternalState.Fun;
        InputSystemDriver.Press(CareWorld.Interact);
        Assert.True(TestGame.RunSecondsUntil(() => actions.Exists(a => a.Action == PlayerAction.PlayedWithCatUsingLaser), 8f));
        InputSystemDriver.Release(CareWorld.Interact);
        Boot.RunFrames(2);
        Assert.True(tom.InternalState.Fun > before + 5f);
        Assert.Same(laser, tom.AnimalAI.CurrentAction);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Only the player's own pet is put on a pillow or into a hut by hand. With a pillow and a cats' hut bought at the
    /// shop and set down by the player, Kit, a shelter cat, in hand, is refused by both (a click on each leaves her in
    /// the player's hands). Tom, adopted by the player in the adoption app, is put on the pillow by a click with him in
    /// hand and lies down there; taken off it (the pillow clicked), he is put into the hut by a click.
    /// </summary>
    [Fact]
    public void CareOwnCatPutOnThePillowAndIntoTheHutByHand()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f));
        AnimalInfo kit = TestGame.Draws(game.Spawn(AnimalType.Cat, "Kit", new Vector3(2f, 0f, 3f), needs: 90f));
        Package package = OfficeWorld.Buy(game, ItemID.Decoration_Pillow, ItemID.Decoration_Cat_Hut1Pink);
        // Each is taken out of the package, carried up to the cats and set down.
        T SetDownBy<T>(ItemID id, Vector3 at) where T : Interactable
        {
            T item = Assert.IsType<T>(CareWorld.Unpack(package, id));
            player.transform.position = at;
            CareWorld.InHand();
            CareWorld.Drop();
            return item;
        }
        Pillow pillow = SetDownBy<Pillow>(ItemID.Decoration_Pillow, new Vector3(-3f, 0f, 1f));
        AnimalHut hut = SetDownBy<AnimalHut>(ItemID.Decoration_Cat_Hut1Pink, new Vector3(4f, 0f, 1f));

        OfficeWorld.LogIn();
        OfficeWorld.Click("Adoption Icon");
        OfficeWorld.Click(Object.FindObjectsOfType<OwnedAnimalComputerPanel>().Single(p => p.AdoptedAnimal.AnimalInfo == tom).GetComponent<UnityEngine.UI.Button>());
        OfficeWorld.Click("Adopt By Player Button");
        OfficeWorld.Click("Exit On Click Canvas");
        Assert.True(tom.PlayerOwnAdoptionInfo.IsAdopted);

        CareWorld.Take(kit.Interaction);
        foreach (Interactable place in new Interactable[] { pillow, hut })
        {
            CareWorld.Click(place);
            TestGame.RunSeconds(1f);
            Assert.Same(kit.Interaction, player.HeldInteractable());
        }
        CareWorld.PutInto(kit.Interaction, CareWorld.Cages(ModuleFunctionType.CatCage)[0]);
        Assert.Null(player.HeldInteractable());
        CareWorld.Take(tom.Interaction);
        CareWorld.Click(pillow);
        Assert.True(TestGame.RunSecondsUntil(() => tom.AnimalBehaviourController.Animation.IsInState("Pillow Mid"), 15f));
        Assert.Null(player.HeldInteractable());
        CareWorld.Click(pillow);
        Assert.True(TestGame.RunSecondsUntil(() => tom.AnimalAI.CurrentAction != (IUsableByAnimal)pillow, 15f));
        CareWorld.Take(tom.Interaction);
        CareWorld.Click(hut);
        Assert.True(TestGame.RunSecondsUntil(() => tom.AnimalAI.CurrentAction == (IUsableByAnimal)hut && tom.AnimalAI.ActionIndex == 3, 15f));
        Assert.Null(player.HeldInteractable());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Patting: the player, empty-handed, holds the button on Tom, then on Kit, in their cages: each enjoys it (the pet
    /// is passed, its fun rises) and, let go, is free again, so once bored it plays with the spring mouse set down by it.
    /// </summary>
    [Fact]
    public void CarePattedCatsGoBackToTheirToys()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<AnimalPetEvent> pets = game.Record<AnimalPetEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo[] cats = { Bored(game, AnimalType.Cat, "Tom", cages[0]), Bored(game, AnimalType.Cat, "Kit", cages[1]) };
        for (int i = 0; i < cats.Length; i++)
        {
            float fun = cats[i].InternalState.Fun;
            // The player steps up to the cat (patting ends as they walk off, over 3 m).
            player.transform.position = cats[i].transform.position + Vector3.back;
            Assert.True(CareWorld.Hold(cats[i].Interaction, () => pets.Count == i + 1, 5f));
            Assert.Same(cats[i], pets[i].Animal);
            Assert.Equal(i + 1, actions.FindAll(a => a.Action == PlayerAction.PetAnimal).Count);
            Assert.True(cats[i].InternalState.Fun > fun + 10f);
            Assert.Null(cats[i].AnimalAI.CurrentAction);

            cats[i].InternalState.SetState(30f, AnimalNeedType.Fun);
            CatSpringToy mouse = SetDown<CatSpringToy>(game, ItemID.Toys_Cat_SpringMouse, cages[i]);
            Assert.True(TestGame.RunSecondsUntil(() => cats[i].AnimalAI.CurrentAction == (IUsableByAnimal)mouse, 15f));
        }
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Toys are played with where the animals are: a spring mouse left outside the cat enclosure Tom is in is out of his
    /// reach; a dog out of its cage in a dog enclosure clicked with the ball doesn't come, and the laser clicked on the
    /// cat out of its cage tells the player it must be in the cat run. Nobody plays.
    /// </summary>
    [Fact]
    public void CareToysAreOutOfReachOutsideTheirPlaces()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        AnimalInfo tom = Bored(game, AnimalType.Cat, "Tom", CareWorld.Cages(ModuleFunctionType.CatCage)[0].GetComponentInParent<Building>());
        AnimalInfo rex = Bored(game, AnimalType.Dog, "Rex", game.Place<Building>(ItemID.Building_DogCagesLevel1, new Vector3(0f, 0f, -15f)));
        game.Place<CatSpringToy>(ItemID.Toys_Cat_SpringMouse, tom.transform.position + Vector3.back);
        TestGame.RunSeconds(10f);
        Assert.Null(tom.AnimalAI.CurrentAction);

        foreach ((ItemID toy, AnimalInfo animal) in new[] { (ItemID.Toys_Ball, rex), (ItemID.Toy_Laser, tom) })
        {
            Interactable held = game.Place<Interactable>(toy, Boot.Resolve<PlayerHandle>().transform.position + Vector3.right);
            CareWorld.Take(held);
            CareWorld.Click(animal.Interaction);
            TestGame.RunSeconds(1f);
            Assert.Null(animal.AnimalAI.CurrentAction);
            CareWorld.Drop();
        }
        Assert.Equal(TestGame.TranslationKey<string>("CatMustBeInCatRun"), notes[notes.Count - 1].NotificationInfo.TranslationKey);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Two dogs that trust the player play together in the dog run, left alone: Rex, bored, runs about with Max after
    /// him (Max's part of the play, which Rex hands on), then the two face each other and play the paired animation;
    /// Rex's fun rises.
    /// </summary>
    [Fact]
    public void CareTrustingDogsPlayTogether()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        Building run = game.Place<Building>(ItemID.Building_DogRunLevel1, CareWorld.Cages(ModuleFunctionType.CatCage)[0].transform.position + new Vector3(0f, 0f, -6f));
        AnimalInfo rex = Bored(game, AnimalType.Dog, "Rex", run, typeof(PlayWithOtherDogAction)), max = Bored(game, AnimalType.Dog, "Max", run);
        foreach (AnimalInfo dog in new[] { rex, max })
        {
            dog.InternalState.SetState(Constants.StatusLevel3, AnimalNeedType.GeneralStatus);
        }
        float fun = rex.InternalState.Fun;
        bool Playing(AnimalInfo dog) => dog.AnimalBehaviourController.Animation.IsInState("PlayWithDog");
        Assert.True(TestGame.RunSecondsUntil(() => rex.AnimalAI.CurrentAction is PlayWithOtherDogAction && max.AnimalAI.CurrentAction is DogPlayingWithMeAction
            && Playing(rex) && Playing(max), 60f));
        Assert.True(TestGame.RunSecondsUntil(() => rex.InternalState.Fun > fun + 1f, 10f));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// An animal spawned by its place (a cage, a run), carried into it and bored (fun 30); of its idle actions it draws
    /// only those given, by default the toys' (a stand-in for chance).
    /// </summary>
    private static AnimalInfo Bored(TestGame game, AnimalType type, string name, Component place, params System.Type[] idle)
    {
        idle = idle.Length > 0 ? idle : new[] { typeof(PlayWithSpringToy), typeof(PlayWithToy) };
        AnimalInfo animal = TestGame.Draws(game.Spawn(type, name, place.transform.position + Vector3.back, needs: 90f), idle);
        CareWorld.Take(animal.Interaction);
        CareWorld.PutInto(animal.Interaction, place);
        animal.InternalState.SetState(30f, AnimalNeedType.Fun);
        return animal;
    }

    /// <summary>A toy or piece of furniture bought beside the player, carried into a place and set down there.</summary>
    private static T SetDown<T>(TestGame game, ItemID id, Component place) where T : Interactable
    {
        T item = game.Place<T>(id, Boot.Resolve<PlayerHandle>().transform.position + Vector3.right);
        CareWorld.Take(item);
        CareWorld.PutInto(item, place);
        return item;
    }
}
