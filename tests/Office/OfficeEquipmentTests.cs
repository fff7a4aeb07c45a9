using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class OfficeEquipmentTests
{
    /// <summary>The equipment's slots of a type, in their order.</summary>
    private static List<EQSlot> Slots(EQSlotType type) =>
        ((List<EQSlot>)Prefabs.GetField(TestGame.Find<Equipment>(), "_slots")).Where(s => s.SlotType == type).ToList();

    /// <summary>
    /// The job: a delivered package opened, its take-all button takes every item into the equipment: the hotbar first
    /// (the first item into the player's hands), then the backpack; what comes with both full is not lost but goes to
    /// the warehouse.
    /// </summary>
    [Fact]
    public void OfficeTakeAllTakesAPackagesItemsIntoTheEquipment()
    {
        using TestGame game = ShelterWorld.NewGame();
        ItemID[] bought = Enumerable.Repeat(ItemID.Other_GritBag, 9).Concat(Enumerable.Repeat(ItemID.Other_PoopBag, 9))
            .Concat(Enumerable.Repeat(ItemID.Other_TrashBin, 3)).ToArray();
        Package package = OfficeWorld.Buy(game, bought);
        package.Use();
        TestGame.RunSeconds(1f);
        InteractWithPackageUI window = TestGame.Find<InteractWithPackageUI>();
        Button takeAll = OfficeWorld.Button("Equip All Button", window);
        Assert.True(takeAll.interactable);
        takeAll.onClick.Invoke();
        TestGame.RunSeconds(1f);

        Assert.Empty(package.GetBoughtItems());
        Assert.All(Slots(EQSlotType.Scrollable).Concat(Slots(EQSlotType.Backpack)), s => Assert.Single(s.Interactables));
        Assert.Equal(ItemID.Other_GritBag, Assert.Single(Slots(EQSlotType.Warehouse), s => s.Interactables.Count > 0).ItemID);
        Assert.Equal(Slots(EQSlotType.Scrollable)[0].Interactables[0], Boot.Resolve<PlayerHandle>().HeldInteractable());
        Assert.False(((GameObject)Prefabs.GetField(window, "_menuObject")).activeSelf);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The job: what the player carries is stored in the warehouse and taken back through the buttons of the HUD's
    /// more-info view (H): its open-warehouse button opens the warehouse (pausing the game), and its put-all button, shown
    /// only while the warehouse is open, moves the hotbar's and backpack's items into it; the warehouse's own button puts
    /// them all back, its close button closes it and the game runs on.
    /// </summary>
    [Fact]
    public void OfficeTheWarehouseStoresTheEquipmentAndGivesItBack()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        HUDController hud = TestGame.Find<HUDController>();
        WarehouseManager warehouse = TestGame.Find<WarehouseManager>();
        GritBag grit = game.Place<GritBag>(ItemID.Other_GritBag, hand.transform.position + Vector3.right);
        PoopBag bag = game.Place<PoopBag>(ItemID.Other_PoopBag, hand.transform.position + Vector3.left);
        CareWorld.Take(grit);
        InputSystemDriver.Tap("<Keyboard>/2");
        Boot.RunFrames(2);
        Assert.Null(hand.HeldInteractable());
        CareWorld.Take(bag);
        GameObject putAll = OfficeWorld.Button("Put All Into Warehouse Button", hud).gameObject;

        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        Assert.False(putAll.activeSelf);
        OfficeWorld.Click("Open Warehouse Button", hud);
        Assert.True(warehouse.IsOpened);
        Assert.True(putAll.activeSelf);
        OfficeWorld.Click("Put All Into Warehouse Button", hud);
        Assert.Null(hand.HeldInteractable());
        Assert.All(Slots(EQSlotType.Scrollable), s => Assert.Empty(s.Interactables));
        Assert.Equal(new Interactable[] { grit, bag }, Slots(EQSlotType.Warehouse).SelectMany(s => s.Interactables));
        OfficeWorld.Click("Close Warehouse Button", warehouse);
        Assert.False(warehouse.IsOpened);
        Assert.Equal(1f, Time.timeScale);

        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        OfficeWorld.Click("Open Warehouse Button", hud);
        OfficeWorld.Click("Put Warehouse Into Backpack Button", warehouse);
        Assert.All(Slots(EQSlotType.Warehouse), s => Assert.Empty(s.Interactables));
        OfficeWorld.Click("Close Warehouse Button", warehouse);
        InputSystemDriver.Tap("<Keyboard>/1");
        Boot.RunFrames(2);
        Assert.Equal(grit, hand.HeldInteractable());
        InputSystemDriver.Tap("<Keyboard>/2");
        Boot.RunFrames(2);
        Assert.Equal(bag, hand.HeldInteractable());
        game.AssertNoExceptions();
    }
}
