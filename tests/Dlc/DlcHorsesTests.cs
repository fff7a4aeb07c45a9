using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class DlcHorsesTests
{
    /// <summary>
    /// The horse yard trip: the saddled horse enjoys being ridden (its fun rises), at home and on the map. The rider's
    /// mouse turns the riding camera, a fraction of a degree a pixel, up to its clamp. Riding it (the
    /// saddle's Mount) into the shelter's horse-yard zone asks (once) to move; the OK saves and loads the horse map, where
    /// HorseSpawner puts that horse at its spawn point saddled and mounted; riding into the map's back-home zone asks to
    /// go back, and the OK brings the horse home with the fun it had from the ride, where it stood before.
    /// </summary>
    [Fact]
    public void DlcHorseRideTakesTheMountedHorseToTheMapAndBack()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        Boot.Console("difficulty NeedChange 0.1");
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo horse = game.Spawn(AnimalType.Horse, "Storm", new Vector3(30f, 0f, 30f));
        string key = horse.Key;
        Saddle saddle = game.Mount(horse);
        horse.InternalState.SetState(30f, AnimalNeedType.Fun);
        TestGame.RunSeconds(3f);
        Assert.InRange(horse.InternalState.Fun, 34f, 36f);
        Transform view = ((GameObject)Prefabs.GetField(saddle, "_camera")).transform;
        Boot.RunFrames(30); // the smoothed frame time settles on the frames below
        for (int frame = 1; frame <= 40; frame++)
        {
            InputSystemDriver.Move("<Mouse>/delta", new Vector2(20f, 0f));
            Boot.RunFrames(1);
            if (frame == 10)
            {
                Assert.InRange(view.localEulerAngles.y, 10f, 50f);
            }
        }
        Assert.Equal(60f, view.localEulerAngles.y, 0.01f);
        Vector3 leftFrom = DlcWorld.LeaveThroughZone(horse, DlcPrefabs.HorseYardZone, prompts, "Move to horse yard", "Free Run Horse Map");

        AnimalInfo ridden = Assert.Single(Object.FindObjectsOfType<AnimalInfo>());
        Assert.Equal(key, ridden.Key);
        Assert.Equal("Storm", ridden.Name);
        Transform spawnPoint = (Transform)Prefabs.GetField(Object.FindObjectOfType<HorseSpawner>(), "_spawnPoint");
        Assert.True(Vector3.Distance(spawnPoint.position, ridden.transform.position) < 0.01f, $"{ridden.transform.position} is not {spawnPoint.position}");
        HorseRidingSceneManager riding = Boot.Resolve<HorseRidingSceneManager>();
        Assert.Same(ridden, riding._mountedAnimal);
        Assert.IsType<Saddle>(ridden.AnimalAI.CurrentAction);

        prompts = game.Record<CreateNotificationEvent>();
        float fun = ridden.InternalState.Fun;
        TestGame.RunSeconds(3f);
        Assert.Empty(prompts);
        Assert.InRange(ridden.InternalState.Fun, fun + 4f, fun + 6f);
        ridden.transform.position = new Vector3(0f, 0f, -60f);
        Boot.RunFrames(5);
        CreateNotificationEvent ask = Assert.Single(prompts);
        Assert.EndsWith("Move back from horse yard", ask.NotificationKey);
        fun = ridden.InternalState.Fun;
        TestGame.Answer(true);

        Assert.True(Boot.WaitForScene("Main"));
        AnimalInfo home = Assert.Single(Object.FindObjectsOfType<AnimalInfo>());
        Assert.Equal(key, home.Key);
        Assert.Equal(fun, home.InternalState.Fun, 0.5f);
        Assert.True(Vector3.Distance(leftFrom, home.transform.position) < 0.01f, $"{home.transform.position} is not {leftFrom}");
        Assert.Null(riding._mountedAnimal);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// Salt for bored horses at the horse shelter: a salt cube the player holds is not licked; set down, the two horses
    /// lick it in turn, each one's fun rising 2 a second while it licks.
    /// </summary>
    [Fact]
    public void DlcBoredHorsesLickTheSaltCubeSetDown()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        Boot.Console("difficulty NeedChange 0.1");
        ShelterWorld.ToHorseShelter();
        Vector3 here = Boot.Resolve<PlayerInfo>().transform.position;
        AnimalInfo[] horses = { TestGame.Draws(game.Spawn(AnimalType.Horse, "Storm", here + new Vector3(3f, 0f, 3f), needs: 90f)),
            TestGame.Draws(game.Spawn(AnimalType.Horse, "Blaze", here + new Vector3(-3f, 0f, 3f), needs: 90f)) };
        SaltBlock salt = game.Place<SaltBlock>(ItemID.Other_SaltCube, here + Vector3.right);
        CareWorld.Take(salt);
        foreach (AnimalInfo horse in horses)
        {
            horse.InternalState.SetState(30f, AnimalNeedType.Fun);
        }
        TestGame.RunSeconds(5f);
        Assert.DoesNotContain(horses, h => h.AnimalAI.CurrentAction == (IUsableByAnimal)salt);

        CareWorld.Drop();
        Assert.True(TestGame.RunSecondsUntil(() => horses.All(h => h.InternalState.Fun > 40f), 60f));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The shelter keeps the horse when it must: riding into the horse-yard zone while saving is locked gives a notice
    /// with one button instead of the move; a save keeps the mounted horse only while it is mounted inside the zone
    /// (the shelter's park zone, with no dog on a leash, saving after it must leave that alone), so after the player
    /// dismounts the map gets no horse; the pets' refill leaves horses to the horse DLC, which queues one to take in.
    /// </summary>
    [Fact]
    public void DlcHorseRideStaysHomeWhileSavingIsLockedOrTheHorseIsDismounted()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo horse = game.Spawn(AnimalType.Horse, "Storm", new Vector3(30f, 0f, 30f));
        SignalBus signals = Boot.Resolve<SignalBus>();

        game.Mount(horse);
        signals.Fire(new ToggleBlockSaveGameEvent { Lock = true, Reason = BlockSavingReason.HoldingAnimal });
        horse.transform.position = DlcPrefabs.HorseYardZone + new Vector3(1f, 0f, 1f);
        Boot.RunFrames(10);
        Assert.Single(prompts);
        TestGame.Answer(true);
        Boot.RunFrames(30);
        Assert.Equal(2, prompts.Count);
        Assert.EndsWith("Can't save the game before exiting your shelter", prompts[1].NotificationKey);
        Assert.True(prompts[1].PositiveAnswerOnly);
        TestGame.Answer(true);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        signals.Fire(new ToggleBlockSaveGameEvent { Lock = false, Reason = BlockSavingReason.HoldingAnimal });

        Assert.Equal(horse.Key, Boot.Save("mounted").HorseFreeRunSaveInfo.MountedAnimal.Key);
        // The riding action broken off dismounts the player (the input data has no Dismount action to press).
        horse.AnimalAI.StopCurrentAction();
        Assert.True(Boot.RunUntil(() => horse.AnimalAI.CurrentAction is not Saddle, 60));
        Assert.Null(Boot.Save("dismounted").HorseFreeRunSaveInfo);

        // Horses come to take in only with the horse DLC (AnimalsToTake rolls one each frame none is queued).
        Assert.True(Boot.RunUntil(() => Boot.Resolve<AnimalsToTake>().GetAnimals().Any(a => a.Type == nameof(AnimalType.Horse)), 600));
        Assert.Empty(game.Exceptions);
    }
}
