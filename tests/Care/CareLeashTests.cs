using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CareLeashTests
{
    /// <summary>
    /// The player takes the leash and clicks a dog: the dog is bound to it and follows the player who walks off,
    /// keeping near. Another dog clicked meanwhile is not bound: the leash holds one. The dog on the leash taken out of
    /// the game (destroyed) frees the leash: the hotbar, locked while a dog is on it, lets the player put the leash away
    /// (key 2) and take it again (key 1), and the other dog clicked is bound.
    /// </summary>
    [Fact]
    public void CareLeashedDogFollowsThePlayer()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(0f, 0f, 2f), needs: 90f);
        AnimalInfo max = game.Spawn(AnimalType.Dog, "Max", new Vector3(10f, 0f, 4f), needs: 90f);
        List<AnimalBoundToLeashEvent> bound = game.Record<AnimalBoundToLeashEvent>();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Leash leash = game.Place<Leash>(ItemID.Accesories_Leash, player.transform.position + Vector3.right);

        CareWorld.Take(leash);
        CareWorld.Click(rex.Interaction);
        TestGame.RunSeconds(1f);
        Assert.Same(rex, Assert.Single(bound).AnimalInfo);
        Assert.Same(rex, leash.GetAnimal());

        player.transform.position = new Vector3(10f, 0f, 2f);
        Assert.True(TestGame.RunSecondsUntil(() => Vector3.Distance(rex.transform.position, player.transform.position) < 3f, 15f));
        CareWorld.Click(max.Interaction);
        TestGame.RunSeconds(1f);
        Assert.Single(bound);
        Assert.Same(rex, leash.GetAnimal());

        Object.Destroy(rex.gameObject);
        Boot.RunFrames(2);
        InputSystemDriver.Tap("<Keyboard>/2");
        Boot.RunFrames(2);
        Assert.Null(player.HeldInteractable());
        InputSystemDriver.Tap("<Keyboard>/1");
        TestGame.RunSeconds(1f);
        Assert.Same(leash, CareWorld.InHand());
        CareWorld.Click(max.Interaction);
        TestGame.RunSeconds(1f);
        Assert.Same(max, bound[^1].AnimalInfo);
        Assert.Same(max, leash.GetAnimal());
        game.AssertNoExceptions();
    }
}
