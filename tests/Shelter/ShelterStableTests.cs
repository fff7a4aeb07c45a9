using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShelterStableTests
{
    /// <summary>
    /// The horse shelter (the Horses add-on owned) starts with a stable of two horse boxes and a computer of its own.
    /// Through the gate and at that computer, build mode builds in the horse shelter: a furnished stable is bought for
    /// its shell, its two boxes and their styling sets and placed there, two boxes more; the cat enclosure is refused there.
    /// </summary>
    [Fact]
    public void ShelterStableBoughtInBuildModeAtTheHorseShelter()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        FundsManager funds = Boot.Resolve<FundsManager>();
        ShelterDatabase shelter = Boot.Resolve<ShelterDatabase>();
        BuildMode buildMode = Boot.Resolve<BuildMode>();
        Assert.Equal(2, shelter.GetNumberOfCagesOfType(ModuleFunctionType.HorseStall));
        ShelterWorld.ToHorseShelter();

        ShelterWorld.EnterBuildMode(ShelterWorld.HorseComputer());
        Assert.Equal(ShelterName.Horses, buildMode.CurrentShelter);
        Transform buildings = ShelterWorld.OpenBuyEntry(ItemID.Building_CatCagesLevel1).transform.parent;

        ShelterWorld.Click(buildings.Find("Buy " + ItemID.Building_CatCagesLevel1).GetComponent<Button>());
        Assert.False(buildMode.IsDragging);
        int before = funds.AvailableFunds;
        ShelterWorld.Click(buildings.Find("Buy " + ItemID.Building_Stablelvl1).GetComponent<Button>());
        Assert.True(buildMode.IsDragging);
        ShelterWorld.LeftClick();
        Assert.False(buildMode.IsDragging);
        Assert.Equal(before - 600, funds.AvailableFunds);
        Assert.Equal(4, shelter.GetNumberOfCagesOfType(ModuleFunctionType.HorseStall));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A horse box's styling set: with the box empty, clicking it opens nothing. With a horse in the box it opens the
    /// appearance view, which poses the horse; its buttons step the horse's mane and tail to the next ones; Escape
    /// leaves the view.
    /// </summary>
    [Fact]
    public void ShelterStylingSetStylesTheManeAndTailOfTheHorseInItsBox()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        Cage box = Object.FindObjectsOfType<Cage>().First(c => c.FunctionType == ModuleFunctionType.HorseStall);
        HorseStylizationSet set = box.GetComponentInParent<CageFurniture>().GetComponentInChildren<HorseStylizationSet>();
        GameObject view = (GameObject)Prefabs.GetField(set, "_canvas");
        ShelterWorld.ToHorseShelter();
        CareWorld.Click(set);
        Assert.False(view.activeSelf);

        AnimalInfo horse = game.Spawn(AnimalType.Horse, "Storm", box.transform.position, needs: 90f);
        box.PutAnimalInside(horse);
        HorseAppearanceIDs ids = horse.HorseAppearance.GetCurrentIDs();
        (int mane, int tail) = (ids.ManeID, ids.TailID);
        CareWorld.Click(set);
        Assert.True(view.activeSelf);
        ShelterWorld.Click(view.transform.Find("Next Mane").GetComponent<Button>());
        ShelterWorld.Click(view.transform.Find("Next Tail").GetComponent<Button>());
        Assert.Equal(((mane + 1) % 2, (tail + 1) % 2), (horse.HorseAppearance.GetCurrentIDs().ManeID, horse.HorseAppearance.GetCurrentIDs().TailID));
        UnityEngine.InputSystem.InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.False(view.activeSelf);
        game.AssertNoExceptions();
    }
}
