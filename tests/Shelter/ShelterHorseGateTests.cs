using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShelterHorseGateTests
{
    /// <summary>
    /// The gate to the horse shelter (the Horses add-on owned): using the main shelter's gate turns the player away,
    /// fades out and moves the player to the horse shelter's gate, where the player's location checker now says Horses
    /// and the move is announced; that gate leads back.
    /// </summary>
    [Fact]
    public void ShelterHorseGateLeadsToTheHorseShelterAndBack()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        List<PlayerMoveToOtherShelterEvent> moves = game.Record<PlayerMoveToOtherShelterEvent>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        PlayerInfo player = Boot.Resolve<PlayerInfo>();
        GateToShelter toHorses = MainGate();
        GateToShelter toMain = HorseArea().Gate.GetComponentInChildren<GateToShelter>(true);
        Assert.True(toHorses.gameObject.activeSelf);

        CareWorld.Click(toHorses);
        TestGame.RunSeconds(1f);
        Assert.Empty(moves);
        Assert.True(TestGame.RunSecondsUntil(() => moves.Count == 1, 3f));
        Assert.Equal(ShelterName.Horses, moves[0].ShelterName);
        Assert.Equal(ShelterName.Horses, player.LocationChecker.ShelterName);
        Assert.True(Vector3.Distance(HorseArea().Gate.PlayersPoint.position, player.transform.position) < 0.01f);
        Assert.Contains(actions, a => a.Action == PlayerAction.TravelledToHorseShelter);

        CareWorld.Click(toMain);
        Assert.True(TestGame.RunSecondsUntil(() => moves.Count == 2, 3f));
        Assert.Equal(ShelterName.Main, moves[1].ShelterName);
        Assert.Equal(ShelterName.Main, player.LocationChecker.ShelterName);
        Assert.True(Vector3.Distance(toHorses.transform.position, player.transform.position) < 0.01f);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Without the Horses add-on: the gate to the horse shelter stays off and the horse shelter has no plots, no stable
    /// and no computer; the shop lists no horse hygiene items and the build menu's furniture category hides the troughs
    /// and the horse box.
    /// </summary>
    [Fact]
    public void ShelterHorseShelterAndItemsStayOffWithoutTheAddOn()
    {
        using TestGame game = ShelterWorld.NewGame();
        Assert.False(MainGate().gameObject.activeSelf);
        Assert.DoesNotContain(Object.FindObjectsOfType<Parcell>(), p => HorseArea().IsWithinBounds(p.transform.position));
        Assert.Equal(0, Boot.Resolve<ShelterDatabase>().GetNumberOfCagesOfType(ModuleFunctionType.HorseStall));
        Assert.Single(Object.FindObjectsOfType<ComputerManager>());

        OfficeWorld.LogIn();
        OfficeWorld.Click("Shop Icon");
        OfficeWorld.Click("Hygiene Tab");
        Boot.RunFrames(1);
        List<ItemID> sold = Object.FindObjectsOfType<ComputerItemPanel>().Select(p => p.Id).ToList();
        Assert.Contains(ItemID.Higiene_Brush, sold);
        Assert.DoesNotContain(ItemID.Hygiene_HorseBrush, sold);

        ShelterWorld.EnterBuildMode();
        Button cage = ShelterWorld.OpenBuyEntry(ItemID.Furniture_CatCageLevel1);
        Transform furniture = cage.transform.parent;
        Assert.True(cage.gameObject.activeInHierarchy);
        Assert.False(furniture.Find("Buy " + ItemID.Furniture_WateringTrough).gameObject.activeSelf);
        Assert.False(furniture.Find("Buy " + ItemID.Furniture_HorseBoxlvl1).gameObject.activeSelf);
        game.AssertNoExceptions();
    }

    private static NewExpandArea HorseArea() => TestGame.Find<ExpandSystemController>().GetExpandArea(ShelterName.Horses)
        ?? Object.FindObjectsOfType<NewExpandArea>().First(a => a.ShelterName == ShelterName.Horses);

    private static GateToShelter MainGate() => Boot.Resolve<ExpandSystemController>().GetExpandArea(ShelterName.Main).Gate.GetComponentInChildren<GateToShelter>(true);
}
