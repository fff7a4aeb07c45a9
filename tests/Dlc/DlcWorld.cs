using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

/// <summary>What the DLC tests do in the started shelter.</summary>
internal static class DlcWorld
{
    /// <summary>
    /// The player saddles a horse and gets on: the riding harness and the saddle put on it, then the saddle's second
    /// use (the horse takes the saddle as its action, whose Mount fires HorseMountedEvent).
    /// </summary>
    public static Saddle Mount(this TestGame game, AnimalInfo horse)
    {
        game.Place<BridleSaddle>(ItemID.Other_RidingHarness, horse.transform.position).ForcePutOnHorse(horse);
        Saddle saddle = game.Place<Saddle>(ItemID.Accessories_Saddle, horse.transform.position);
        saddle.ForcePutOnHorse(horse);
        horse.AnimalAI.AddAction(saddle);
        Boot.RunFrames(5);
        return saddle;
    }

    /// <summary>
    /// The animal taken into a zone that offers another scene: nothing was asked before, one question (its key ending
    /// as given) after, answered OK as the player does; the scene loads and its welcome popups are closed. Returns
    /// where the animal stood when it left.
    /// </summary>
    public static Vector3 LeaveThroughZone(AnimalInfo animal, Vector3 zone, List<CreateNotificationEvent> prompts, string question, string scene)
    {
        Assert.Empty(prompts);
        animal.transform.position = zone + new Vector3(1f, 0f, 1f);
        Boot.RunFrames(10);
        CreateNotificationEvent ask = Assert.Single(prompts);
        Assert.EndsWith(question, ask.NotificationKey);
        Vector3 leftFrom = animal.transform.position;
        TestGame.Answer(true);
        Assert.True(Boot.WaitForScene(scene));
        TestGame.DismissPopups();
        return leftFrom;
    }
}
