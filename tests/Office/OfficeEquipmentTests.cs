using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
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
        CareWorld.Click(package);
        TestGame.RunSeconds(1f);
        InteractWithPackageUI window = TestGame.Find<InteractWithPackageUI>();
        Button takeAll = OfficeWorld.Button("Equip All Button", window);
        OfficeWorld.Click(takeAll);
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
        (GritBag grit, PoopBag bag) = TakeTwo(game);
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

    /// <summary>Drags the slot's item onto another slot (none: released over no slot), as the pointer does.</summary>
    private static void Drag(EQSlot from, EQSlot to)
    {
        from.OnPointerEnter(null);
        from.GetComponent<EventTrigger>().OnBeginDrag(null);
        from.OnPointerExit(null);
        to?.OnPointerEnter(null);
        from.GetComponent<EventTrigger>().OnEndDrag(null);
        Boot.RunFrames(2);
    }

    /// <summary>
    /// The job: in the HUD's more-info view (H) the player drags what it carries one item at a time from the hotbar into
    /// the backpack (an item released over no slot stays where it was, the item in hand too), from there into the open
    /// warehouse and back into the hotbar, clicks a hotbar slot to take its item in hand and closes the view with H.
    /// </summary>
    [Fact]
    public void OfficeTheEquipmentsItemsAreDraggedBetweenItsSlots()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        HUDController hud = TestGame.Find<HUDController>();
        (GritBag grit, PoopBag bag) = TakeTwo(game);
        List<EQSlot> bar = Slots(EQSlotType.Scrollable), backpack = Slots(EQSlotType.Backpack);

        InputSystemDriver.Tap("<Keyboard>/h");
        Boot.RunFrames(2);
        Drag(bar[0], null);
        Assert.Equal(bag, hand.HeldInteractable());
        Drag(bar[0], backpack[0]);
        Drag(bar[1], backpack[1]);
        Assert.Null(hand.HeldInteractable());
        OfficeWorld.Click("Open Warehouse Button", hud);
        List<EQSlot> warehouse = Slots(EQSlotType.Warehouse);
        Drag(backpack[0], warehouse[0]);
        Drag(backpack[1], warehouse[1]);
        Assert.Equal(new Interactable[] { grit, bag }, backpack.Concat(warehouse).SelectMany(s => s.Interactables));
        Drag(warehouse[0], bar[0]);
        Drag(warehouse[1], bar[1]);
        Assert.Equal(bag, hand.HeldInteractable());
        bar[0].GetComponent<EventTrigger>().OnPointerClick(null);
        Boot.RunFrames(2);
        Assert.Equal(grit, hand.HeldInteractable());

        InputSystemDriver.Tap("<Keyboard>/h");
        TestGame.RunSeconds(1f);
        Assert.False(((GameObject)Prefabs.GetField(hud, "_moreInfoPanel")).activeSelf);
        Assert.Equal(new Interactable[] { grit, bag }, bar.SelectMany(s => s.Interactables));
        game.AssertNoExceptions();
    }

    /// <summary>The grit bag taken into the hotbar's first slot, then (key 2, the hand emptied) the poop bag into its second, in hand.</summary>
    private static (GritBag, PoopBag) TakeTwo(TestGame game)
    {
        PlayerHandle hand = Boot.Resolve<PlayerHandle>();
        GritBag grit = game.Place<GritBag>(ItemID.Other_GritBag, hand.transform.position + Vector3.right);
        PoopBag bag = game.Place<PoopBag>(ItemID.Other_PoopBag, hand.transform.position + Vector3.left);
        CareWorld.Take(grit);
        InputSystemDriver.Tap("<Keyboard>/2");
        Boot.RunFrames(2);
        Assert.Null(hand.HeldInteractable());
        CareWorld.Take(bag);
        return (grit, bag);
    }
}
