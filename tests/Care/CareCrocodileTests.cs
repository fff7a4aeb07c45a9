using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareCrocodileTests
{
    /// <summary>
    /// The crocodile turns up in the shelter's first empty cage, with a notification: again at the next try, in the
    /// next empty one once a cat is in the first. With every cage taken, a try brings none.
    /// </summary>
    [Fact]
    public void CareCrocodileTurnsUpInAnEmptyCage()
    {
        using TestGame game = ShelterWorld.NewGame();
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        string appeared = TestGame.TranslationKey<string>("CrocodileAppeared");
        // The scene's tuning (a try each half hour of play, one in ten) set to a certain try every 10 s, the running
        // countdown cut, so the test waits neither half an hour nor for luck.
        CrocodileSpawner spawner = Object.FindObjectOfType<CrocodileSpawner>();
        Prefabs.SetField(spawner, "_chanceToSpawn", 1f);
        Prefabs.SetField(spawner, "_secondsToTrySpawn", 10f);
        Prefabs.SetField(spawner, "_timer", 0f);
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        int before = Crocodiles().Length;

        Boot.RunFrames(1);
        Assert.Equal(before + 1, Crocodiles().Length);
        Assert.Equal(cages[0].transform.position, Crocodiles().Last().transform.position);
        Assert.Single(notes, n => n.NotificationInfo.TranslationKey == appeared);

        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        CareWorld.Take(tom.Interaction);
        CareWorld.PutInto(tom.Interaction, cages[0]);
        Assert.True(TestGame.RunSecondsUntil(() => Crocodiles().Length == before + 2, 10f));
        Assert.Equal(cages[1].transform.position, Crocodiles().Last().transform.position);

        for (int i = 1; i < cages.Length; i++)
        {
            AnimalInfo cat = game.Spawn(AnimalType.Cat, "Cat " + i, needs: 90f);
            CareWorld.Take(cat.Interaction);
            CareWorld.PutInto(cat.Interaction, cages[i]);
        }
        int notified = notes.Count(n => n.NotificationInfo.TranslationKey == appeared);
        TestGame.RunSeconds(11f);
        Assert.Equal(before + 2, Crocodiles().Length);
        Assert.Equal(notified, notes.Count(n => n.NotificationInfo.TranslationKey == appeared));
        game.AssertNoExceptions();
    }

    private static GameObject[] Crocodiles() =>
        Object.FindObjectsOfType<Transform>().Where(t => t.name == "Crocodile(Clone)").Select(t => t.gameObject).ToArray();
}
