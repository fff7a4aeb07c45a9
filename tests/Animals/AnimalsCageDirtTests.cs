using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class AnimalsCageDirtTests
{
    /// <summary>
    /// A cat put into a cage of the starting enclosure poops there: once the poop's location checker finds the cage (a
    /// trigger the physics stand-in does not fire), the cage holds an excrement and gets dirt on its floor (DirtInCage),
    /// while a cage with nothing dirty in it stays clean. A broom bought at the shop sweeps the floor clean (the button
    /// held on it, the mouse moved about); the sweep ends as the button is let go, and, begun again, as the player walks
    /// off; then the player sets the broom down.
    /// </summary>
    [Fact]
    public void AnimalsCageFloorGetsDirtyWhileACatsPoopIsInIt()
    {
        using TestGame game = ShelterWorld.NewGame();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f));
        CareWorld.Take(tom.Interaction);
        CareWorld.PutInto(tom.Interaction, cages[0]);
        tom.InternalState.SetState(5f, AnimalNeedType.Bladder);
        Poop poop = null;
        Assert.True(TestGame.RunSecondsUntil(() => (poop = Object.FindObjectOfType<Poop>()) != null, 60f));
        poop.GetComponentInChildren<LocationChecker>().SendMessage("OnTriggerEnter", cages[0].GetComponentInChildren<Location>().GetComponent<Collider>());
        TestGame.RunSeconds(2f);

        CageDirtiness dirty = cages[0].GetComponent<CageDirtiness>(), clean = cages[1].GetComponent<CageDirtiness>();
        Assert.True(dirty.HasExcrementInside());
        Assert.True(dirty.Dirt.GetSplatMapArray().Sum() > 0f);
        Assert.False(clean.HasExcrementInside());
        Assert.All(clean.Dirt.GetSplatMapArray(), value => Assert.Equal(0f, value));

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Assert.IsType<Broom>(CareWorld.Unpack(OfficeWorld.Buy(game, ItemID.CleaningTools_Broom), ItemID.CleaningTools_Broom));
        player.transform.position = dirty.Dirt.transform.position + Vector3.back;
        float dirt = dirty.Dirt.GetSplatMapArray().Sum();
        Sweep(dirty.Dirt);
        Assert.True(dirty.Dirt.GetSplatMapArray().Sum() < dirt - 1f);
        // Let go, the sweep ends; begun again, it ends as the player walks off (over 3 m).
        InputSystemDriver.Release(CareWorld.Interact);
        Boot.RunFrames(3);
        Assert.False(player.UsableMode);
        Sweep(dirty.Dirt);
        player.transform.position += new Vector3(4f, 0f, 0f);
        Boot.RunFrames(3);
        Assert.False(player.UsableMode);
        InputSystemDriver.Release(CareWorld.Interact);
        CareWorld.Drop();
        Assert.Null(player.HeldInteractable());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A cleanliness inspection of a dirty shelter (a poop on the floor; its cleanliness at or below the medium mark): it is
    /// announced (the notice to prepare, the inspection e-mail) and then failed, which tells the player the shelter is
    /// badly maintained and sends the failed inspection's e-mail. The timers stand in for the minutes before each.
    /// </summary>
    [Fact]
    public void AnimalsAFailedInspectionTellsTheShelterIsBadlyMaintained()
    {
        using TestGame game = ShelterWorld.NewGame();
        DirtManager dirt = Object.FindObjectOfType<DirtManager>();
        game.Place<Poop>(ItemID.Other_Poop, new Vector3(0f, 0f, -2f));
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        List<RefreshShelterCleanlinessStatisticsEvent> counts = game.Record<RefreshShelterCleanlinessStatisticsEvent>();
        Prefabs.SetField(dirt, "_controllTimer", 1f);
        Prefabs.SetField(dirt, "_controllDelayTimer", 1f);
        TestGame.RunSeconds(3f);

        Assert.InRange(counts.Last().Percent, 0f, Boot.Resolve<GameplaySettings>().ShelterMediumMaintainPercent);
        Assert.Equal(new[] { "PrepareForCleanlinessInspection", "ShelterBadMaintained" }.Select(TestGame.TranslationKey<string>), notes.Select(n => n.NotificationInfo.TranslationKey));
        Assert.Equal(new[] { "InspectionEmail", "NotSuccededInspectionEmail" }.Select(k => TestGame.TranslationKey<EmailTranslationKeys>(k).Topic), emails.Select(e => e.Topic));
        game.AssertNoExceptions();
    }

    /// <summary>The player, holding the broom, aims at the floor, holds the button down and moves the mouse about: the broom sweeps.</summary>
    private static void Sweep(DirtInCage floor)
    {
        CareWorld.Aim(floor);
        InputSystemDriver.Press(CareWorld.Interact);
        Boot.RunFrames(2);
        Assert.True(Boot.Resolve<PlayerHandle>().UsableMode);
        AddOnsWorld.Rub(() => false, 1f);
    }
}
