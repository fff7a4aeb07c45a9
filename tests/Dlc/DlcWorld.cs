using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

/// <summary>What the DLC tests do in the started shelter.</summary>
internal static class DlcWorld
{
    /// <summary>
    /// The player saddles a horse and gets on: the riding harness, then the saddle, taken up and clicked onto it; then
    /// the saddle on its back clicked (the horse takes the saddle as its action, whose Mount fires HorseMountedEvent)
    /// and the rider is in the saddle (its UI shows).
    /// </summary>
    public static Saddle Mount(this TestGame game, AnimalInfo horse)
    {
        AnimalInteraction target = horse.GetComponent<AnimalInteraction>();
        BridleSaddle harness = game.Place<BridleSaddle>(ItemID.Other_RidingHarness, horse.transform.position + Vector3.right);
        CareWorld.Take(harness);
        CareWorld.Click(target);
        Assert.True(TestGame.RunSecondsUntil(() => horse.AnimalEquipment.HasEquipmentPart(InteractableTypes.HorseBridle), 5f));
        Saddle saddle = game.Place<Saddle>(ItemID.Accessories_Saddle, horse.transform.position + Vector3.right);
        CareWorld.Take(saddle);
        CareWorld.Click(target);
        Assert.True(TestGame.RunSecondsUntil(() => saddle.Animal != null, 5f));
        CareWorld.Click(saddle);
        Assert.True(TestGame.RunSecondsUntil(() => horse.AnimalAI.CurrentAction is Saddle && saddle.GetComponentInChildren<SaddleUI>(true).gameObject.activeSelf, 5f));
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
