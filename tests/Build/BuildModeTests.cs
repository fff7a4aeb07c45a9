using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Zenject;

public class BuildModeTests
{
    [Fact]
    public void BuildBuyPlaceMoveDemolishThroughBuildMode()
    {
        using TestGame game = BuildWorld.NewGame();
        DiContainer container = Boot.Resolve<DiContainer>();
        SignalBus bus = Boot.Resolve<SignalBus>();
        BuildMode buildMode = Boot.Resolve<BuildMode>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        ShelterDatabase shelter = Boot.Resolve<ShelterDatabase>();
        List<BuildModeState> modes = new List<BuildModeState>();
        bus.Subscribe<BuildModeChangedEvent>(e => modes.Add(e.Mode));
        CreateNotificationEvent question = null;
        bus.Subscribe<CreateNotificationEvent>(e => question = e);
        BuildWorld.AimMainCameraDown();

        BuildWorld.EnterBuildMode(container);
        Assert.True(buildMode.BuildModeEnabled);
        Assert.Equal(BuildModeState.Furnishing, modes[^1]);
        BuildModeBuyButton button = BuildWorld.BuyButton(container, BuildWorld.PlaceablePrefab("Bench", 500));
        Boot.RunFrames(1);

        int before = funds.AvailableFunds;
        button.Buy();
        Placeable bench = Object.FindObjectOfType<BuildGameMarker>().GetComponent<Placeable>();
        Assert.True(bench.IsBeingDragged);

        // Over a wall the click is refused: the new item stays on the cursor and nothing is charged.
        GameObject wall = BuildWorld.Tagged(Tags.Wall);
        bench.ProcessCollisions(wall.GetComponent<Collider>(), true);
        BuildWorld.Click();
        Assert.True(bench.IsBeingDragged);
        Assert.Equal(before, funds.AvailableFunds);

        // Clear of it, the click places the item, charges its price and registers it.
        bench.ProcessCollisions(wall.GetComponent<Collider>(), false);
        BuildWorld.Click();
        Assert.False(bench.IsBeingDragged);
        Assert.Equal(before - 500, funds.AvailableFunds);
        Assert.Contains(bench, shelter.Modules);

        // Picking a placed item up and dropping it again is free (the hover highlight stands in for the physics pick).
        bench.Highlight();
        BuildWorld.Click();
        Assert.True(bench.IsBeingDragged);
        BuildWorld.Click();
        Assert.False(bench.IsBeingDragged);
        Assert.Equal(before - 500, funds.AvailableFunds);

        // Demolishing asks first; on yes it refunds 80 % and the shelter forgets the item.
        bus.Fire(new ToggleDemolishingEvent { Demolishing = true });
        bench.Highlight();
        BuildWorld.Click();
        Assert.NotNull(question);
        Assert.Equal(before - 500, funds.AvailableFunds);
        TestGame.Answer(true);
        Assert.Equal(before - 100, funds.AvailableFunds);
        Assert.DoesNotContain(bench, shelter.Modules);
        Assert.True(bench == null);
        bus.Fire(new ToggleDemolishingEvent { Demolishing = false });

        // Escape leaves build mode.
        Boot.RunFrames(3);
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.False(buildMode.BuildModeEnabled);
        Assert.Equal(BuildModeState.Off, modes[^1]);
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void BuildBuyButtonIsRefusedWithoutMoneyOrReputation()
    {
        using TestGame game = BuildWorld.NewGame();
        DiContainer container = Boot.Resolve<DiContainer>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        BuildWorld.EnterBuildMode(container);
        BuildModeBuyButton bench = BuildWorld.BuyButton(container, BuildWorld.PlaceablePrefab("Bench", 500));
        Placeable statuePrefab = BuildWorld.PlaceablePrefab("Statue", 500);
        Prefabs.SetField(statuePrefab.Info, "_reputationUnlockLevel", 99);
        BuildModeBuyButton statue = BuildWorld.BuyButton(container, statuePrefab);
        Boot.RunFrames(2);

        CanvasGroup benchGroup = (CanvasGroup)Prefabs.GetField(bench, "_group");
        GameObject noMoney = (GameObject)Prefabs.GetField(bench, "_noMoneySign");
        Assert.True(benchGroup.interactable);
        Assert.False(noMoney.activeSelf);

        // The reputation the item asks for is above the shelter's level: blocked whatever the funds.
        Assert.True(statue.TooLowReputation());
        Assert.False(((CanvasGroup)Prefabs.GetField(statue, "_group")).interactable);
        Assert.True(((GameObject)Prefabs.GetField(statue, "_reputationBlockade")).activeSelf);

        // With less money than the price the entry is disabled and shows why; enough again re-enables it.
        funds.Buy(funds.AvailableFunds - 499);
        Boot.RunFrames(1);
        Assert.False(bench.AbleToPayFor);
        Assert.False(benchGroup.interactable);
        Assert.True(noMoney.activeSelf);
        funds.Refund(1);
        Boot.RunFrames(1);
        Assert.True(benchGroup.interactable);
        Assert.False(noMoney.activeSelf);
        Assert.Empty(game.Exceptions);
    }
}
