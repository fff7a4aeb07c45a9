using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class DlcHorsesTests
{
    /// <summary>
    /// The horse yard trip: riding the mounted horse into the shelter's zone asks (once) to move; the OK saves and
    /// loads the horse map, where HorseSpawner puts that horse at its spawn point as the mounted one; coming back
    /// (GetBackFromHorseRiding's OK) brings the horse home with what changed while riding, where it stood before.
    /// </summary>
    [Fact]
    public void DlcHorseRideTakesTheMountedHorseToTheMapAndBack()
    {
        using DlcGame game = DlcGame.New(AnimalType.Cat, DLCName.Horses);
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo horse = game.Arrive(AnimalType.Horse, "Storm", new Vector3(30f, 0f, 30f));
        string key = horse.Key;
        game.Zone<MountedHorseDetector, MoveToHorseRiding>(Vector3.zero, new Vector3(10f, 10f, 10f));

        // The saddle's Mount fires this when the player gets on.
        Boot.Resolve<SignalBus>().Fire(new HorseMountedEvent { Mounted = horse });
        DlcGame.RunSeconds(3f);
        Assert.Empty(prompts);
        horse.transform.position = new Vector3(1f, 0f, 1f);
        Boot.RunFrames(5);
        CreateNotificationEvent ask = Assert.Single(prompts);
        Assert.EndsWith("Move to horse yard", ask.NotificationKey);
        Vector3 leftFrom = horse.transform.position;
        ask.PositiveAction();

        Assert.True(Boot.WaitForScene("Free Run Horse Map"));
        AnimalInfo ridden = Assert.Single(Object.FindObjectsOfType<AnimalInfo>());
        Assert.Equal(key, ridden.Key);
        Assert.Equal("Storm", ridden.Name);
        Transform spawnPoint = (Transform)Prefabs.GetField(Object.FindObjectOfType<HorseSpawner>(), "_spawnPoint");
        Assert.Equal(spawnPoint.position, ridden.transform.position);
        HorseRidingSceneManager riding = Boot.Resolve<HorseRidingSceneManager>();
        Assert.Same(ridden, riding._mountedAnimal);

        // Riding is fun (the saddle raises it); the change must reach the shelter.
        ridden.InternalState.SetState(95f, AnimalNeedType.Fun);
        prompts = game.Record<CreateNotificationEvent>();
        GetBackFromHorseRiding back = new GameObject("Back").AddComponent<GetBackFromHorseRiding>();
        game.Container.Inject(back);
        back.Perform();
        Assert.EndsWith("Move back from horse yard", Assert.Single(prompts).NotificationKey);
        prompts[0].PositiveAction();

        Assert.True(Boot.WaitForScene("Main"));
        AnimalInfo home = Assert.Single(Object.FindObjectsOfType<AnimalInfo>());
        Assert.Equal(key, home.Key);
        Assert.Equal(95f, home.InternalState.Fun, 1);
        Assert.True(Vector3.Distance(leftFrom, home.transform.position) < 0.01f, $"{home.transform.position} is not {leftFrom}");
        Assert.Null(riding._mountedAnimal);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// The zone keeps the shelter when it must: no move while saving is locked (a notice with one button instead);
    /// a save keeps the mounted horse only while it is mounted inside the zone, so the map gets no horse after a
    /// dismount; the pets' refill leaves horses to the horse DLC, which queues one to take in.
    /// </summary>
    [Fact]
    public void DlcHorseRideStaysHomeWhileSavingIsLockedOrTheHorseIsDismounted()
    {
        using DlcGame game = DlcGame.New(AnimalType.Cat, DLCName.Horses);
        List<CreateNotificationEvent> prompts = game.Record<CreateNotificationEvent>();
        AnimalInfo horse = game.Arrive(AnimalType.Horse, "Storm", new Vector3(1f, 0f, 1f));
        game.Zone<MountedHorseDetector, MoveToHorseRiding>(Vector3.zero, new Vector3(10f, 10f, 10f));
        SignalBus signals = Boot.Resolve<SignalBus>();

        signals.Fire(new ToggleBlockSaveGameEvent { Lock = true, Reason = BlockSavingReason.HoldingAnimal });
        signals.Fire(new HorseMountedEvent { Mounted = horse });
        DlcGame.RunSeconds(2.5f);
        Assert.Single(prompts).PositiveAction();
        Boot.RunFrames(30);
        Assert.Equal(2, prompts.Count);
        Assert.EndsWith("Can't save the game before exiting your shelter", prompts[1].NotificationKey);
        Assert.True(prompts[1].PositiveAnswerOnly);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        signals.Fire(new ToggleBlockSaveGameEvent { Lock = false, Reason = BlockSavingReason.HoldingAnimal });

        // A park zone with no dog on the leash saves after the horse's zone and must leave the horse's data alone.
        game.Zone<DetectBoundAnimal, GoToPark>(new Vector3(40f, 0f, 0f), new Vector3(6f, 6f, 6f));
        Assert.Equal(horse.Key, Boot.Save("mounted").HorseFreeRunSaveInfo.MountedAnimal.Key);
        signals.Fire(new HorseMountedEvent { Mounted = null });
        Assert.Null(Boot.Save("dismounted").HorseFreeRunSaveInfo);

        // Horses come to take in only with the horse DLC (AnimalsToTake rolls one each frame none is queued).
        Assert.True(Boot.RunUntil(() => Boot.Resolve<AnimalsToTake>().GetAnimals().Any(a => a.Type == nameof(AnimalType.Horse)), 600));
        Assert.Empty(game.Exceptions);
    }
}
