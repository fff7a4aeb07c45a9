using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class DlcParkTests
{
    /// <summary>
    /// Walking a dog to the park: the leashed dog (or the player) entering the shelter's park zone asks to move; the
    /// OK saves with the dog as the one taken to the park and loads the park, where a dog near a tree may pee on it
    /// (not a cat, not one far from trees, and never in the shelter); GoBackFromPark's OK brings the dog home to
    /// where it stood.
    /// </summary>
    [Fact]
    public void DlcParkWalkTakesTheLeashedDogToTheParkAndBack()
    {
        using DlcGame game = DlcGame.New(AnimalType.Dog);
        Boot.Resolve<FundsManager>().Buy(77);
        int funds = Boot.Resolve<FundsManager>().AvailableFunds;
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo dog = game.Arrive(AnimalType.Dog, "Rex", new Vector3(20f, 0f, 20f));
        game.Zone<DetectBoundAnimal, GoToPark>(new Vector3(40f, 0f, 0f), new Vector3(6f, 6f, 6f));

        // The leash's Bind fires this when the player puts the dog on it.
        Boot.Resolve<SignalBus>().Fire(new AnimalBoundToLeashEvent { AnimalInfo = dog });
        Boot.RunFrames(10);
        Assert.Empty(prompts);
        dog.transform.position = new Vector3(41f, 0f, 1f);
        Boot.RunFrames(10);
        CreateNotificationEvent ask = Assert.Single(prompts);
        Assert.EndsWith("Teleport to park", ask.NotificationKey);
        Assert.False(CanPeeInPark(game, dog), "a dog in the shelter");
        Vector3 leftFrom = dog.transform.position;
        ask.PositiveAction();

        Assert.True(Boot.WaitForScene("Free Park DLC"));
        ParkManager park = Boot.Resolve<ParkManager>();
        Assert.Equal(dog.Key, park.SaveData.ParkSaveInfo.AnimalTakenIntoPark.Key);
        Assert.False(park.SaveData.ParkSaveInfo.IsOnScene);
        Assert.Equal(SceneName.Park, Boot.Resolve<CustomSceneManager>().CurrentScene);

        Vector3 tree = Boot.Resolve<ParkBehavior>().GetNearestTreePosition(Vector3.zero);
        AnimalInfo parkDog = game.Arrive(AnimalType.Dog, "Park Dog", tree + new Vector3(2f, 0f, 0f));
        AnimalInfo parkCat = game.Arrive(AnimalType.Cat, "Park Cat", tree + new Vector3(0f, 0f, 2f));
        Assert.True(CanPeeInPark(game, parkDog), "a dog by a tree");
        Assert.False(CanPeeInPark(game, parkCat), "a cat by a tree");
        parkDog.transform.position = tree + new Vector3(10f, 0f, 0f);
        Assert.False(CanPeeInPark(game, parkDog), "a dog far from trees");

        prompts = game.Record<CreateNotificationEvent>();
        GoBackFromPark back = new GameObject("Back").AddComponent<GoBackFromPark>();
        game.Container.Inject(back);
        back.Perform();
        Assert.Single(prompts).PositiveAction();

        Assert.True(Boot.WaitForScene("Main"));
        AdoptedAnimalInfo home = Assert.Single(Boot.Resolve<MyAnimalsDataBase>().GetAnimals(), a => a.AnimalInfo.Key == dog.Key);
        Assert.True(Vector3.Distance(leftFrom, home.AnimalInfo.transform.position) < 0.01f, $"{home.AnimalInfo.transform.position} is not {leftFrom}");
        Assert.Null(park.SaveData);
        Assert.Equal(funds, Boot.Resolve<FundsManager>().AvailableFunds);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>The park action of a dog's walk (one of its DogAI park actions), made by the scene's container.</summary>
    private static bool CanPeeInPark(DlcGame game, AnimalInfo animal)
    {
        PeeOnObject pee = new GameObject("Pee On Object").AddComponent<PeeOnObject>();
        game.Container.Inject(pee);
        return pee.CanDoAction(animal.AnimalAI);
    }
}
