using System;
using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DlcParkTests
{
    /// <summary>
    /// Walking a dog to the park: the dog put on the leash the player holds (clicked with it) and walked into the shelter's park zone asks to
    /// move; the OK saves with the dog as the one taken to the park and loads the park, where ParkInitializer brings
    /// the dog on a new leash; there, and never in the shelter, the dog does its park actions over time (sniffs, barks
    /// at the tree, pees, which empties its bladder); the player walking into the park's back-home zone asks to go
    /// back, and the OK brings the dog home, to where it stood, with what changed in the park.
    /// </summary>
    [Fact]
    public void DlcParkWalkTakesTheLeashedDogToTheParkAndBack()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        Boot.Resolve<FundsManager>().Buy(77);
        int funds = Boot.Resolve<FundsManager>().AvailableFunds;
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo dog = game.Spawn(AnimalType.Dog, "Rex", new Vector3(20f, 0f, 20f));
        Assert.False(dog.GetComponentInChildren<PeeOnObject>().CanDoAction(dog.AnimalAI), "a dog in the shelter");

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = dog.transform.position + new Vector3(1.5f, 0f, 0f);
        CareWorld.Take(game.Place<Leash>(ItemID.Accesories_Leash, player.transform.position + Vector3.right));
        CareWorld.Click(dog.Interaction);
        TestGame.RunSeconds(1f);
        // The leash reaches the hand (saving is locked until it does).
        Assert.True(TestGame.RunSecondsUntil(() => !Boot.Resolve<GameplaySettings>().BlockedSave.Locked, 10f));
        Vector3 leftFrom = DlcWorld.LeaveThroughZone(dog, DlcPrefabs.ParkZone, prompts, "Teleport to park", "Free Park DLC");

        ParkManager park = Boot.Resolve<ParkManager>();
        Assert.Equal(dog.Key, park.SaveData.ParkSaveInfo.AnimalTakenIntoPark.Key);
        AnimalInfo parkDog = Assert.Single(Object.FindObjectsOfType<AnimalInfo>());
        Assert.Equal(dog.Key, parkDog.Key);
        Leash leash = Assert.Single(Object.FindObjectsOfType<Leash>());
        Assert.Same(parkDog.AnimalAI, leash.Animal);

        // Of its park actions it draws the three waited for (a stand-in for chance: not its tired sit).
        ((List<IUsableByAnimal>)Prefabs.GetField(parkDog.AnimalAI, "_parkActions")).RemoveAll(action => action is SitDownOnLeashTired);
        parkDog.InternalState.SetState(20f, AnimalNeedType.Bladder);
        HashSet<Type> done = new HashSet<Type>();
        float fullest = 0f;
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            if (parkDog.AnimalAI.CurrentAction is IUsableByAnimal action)
            {
                done.Add(action.GetType());
            }
            fullest = Mathf.Max(fullest, parkDog.InternalState.Bladder);
            return done.IsSupersetOf(new[] { typeof(SniffObject), typeof(BarkAtTheTree), typeof(PeeOnObject) }) && parkDog.AnimalAI.CurrentAction is not PeeOnObject;
        }, 300f), "park actions done: " + string.Join(", ", done));
        Assert.True(fullest > 99f, $"bladder at most {fullest}");

        prompts = game.Record<CreateNotificationEvent>();
        Boot.Resolve<PlayerInfo>().transform.position = new Vector3(0f, 0f, -60f);
        Boot.RunFrames(5);
        float bladder = parkDog.InternalState.Bladder;
        Assert.Single(prompts);
        TestGame.Answer(true);

        Assert.True(Boot.WaitForScene("Main"));
        AdoptedAnimalInfo home = Assert.Single(Boot.Resolve<MyAnimalsDataBase>().GetAnimals(), a => a.AnimalInfo.Key == dog.Key);
        Assert.True(Vector3.Distance(leftFrom, home.AnimalInfo.transform.position) < 0.01f, $"{home.AnimalInfo.transform.position} is not {leftFrom}");
        Assert.Equal(bladder, home.AnimalInfo.InternalState.Bladder, 0.5f);
        Assert.Null(park.SaveData);
        Assert.Equal(funds, Boot.Resolve<FundsManager>().AvailableFunds);
        Assert.Empty(game.Exceptions);
    }
}
