using System.Collections.Generic;
using System.Linq;
using Player;
using Game.Databases.Upgrades;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class ShelterBuildMenuTests
{
    /// <summary>
    /// Build mode from the computer: the menu's Buildings button shows its categories; the Buildings category button
    /// shows that category's buy buttons (and the back button); a furnished cat enclosure is bought and placed for its
    /// price with its cages and their bowls, and moved for nothing. With too little money for a furnished dog enclosure its button is
    /// refused, so the player turns the unfurnished toggle on, which makes the dog enclosure a cheaper shell to buy. The
    /// demolish toggle then sells the shell back for 80 %; the back button returns to the categories; Escape leaves, the
    /// player standing a metre before the computer, facing it.
    /// </summary>
    [Fact]
    public void ShelterBuildMenuBuysTwoEnclosuresThroughItsCategoriesAndToggles()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        ShelterDatabase shelter = Boot.Resolve<ShelterDatabase>();
        BuildMode buildMode = Boot.Resolve<BuildMode>();
        List<CreateNotificationEvent> questions = game.Record<CreateNotificationEvent>();
        BuildModeCategoryManager menu = TestGame.Find<BuildModeCategoryManager>();
        CategoryObject main = ShelterWorld.Part<CategoryObject>(menu, "Panel/Categories");
        CategoryObject buildings = ShelterWorld.Part<CategoryObject>(menu, "Panel/Buildings");
        Button back = ShelterWorld.Part<Button>(menu, "Panel/Back Button");

        Assert.False(main.gameObject.activeInHierarchy);
        ComputerManager computer = ShelterWorld.EnterBuildMode();
        Assert.False(main.Content.gameObject.activeInHierarchy);
        ShelterWorld.Click(ShelterWorld.Part<Button>(menu, "Panel/Buildings Mode Button"));
        TestGame.RunSeconds(0.5f);
        Assert.True(main.Content.gameObject.activeInHierarchy);
        Assert.False(buildings.Content.gameObject.activeInHierarchy);
        ShelterWorld.Click(ShelterWorld.Part<Button>(main, "Content/Buildings Button"));
        Boot.RunFrames(1);
        Assert.False(main.Content.gameObject.activeInHierarchy);
        Assert.True(buildings.Content.gameObject.activeInHierarchy);
        Assert.True(back.GetComponent<Animator>().GetBool("Enabled"));

        int before = funds.AvailableFunds;
        int buildingsBefore = shelter.Modules.Count(m => m is Building);
        ShelterWorld.Click(ShelterWorld.Part<Button>(buildings, "Content/Buy Building_CatCagesLevel1"));
        ShelterWorld.LeftClick();
        Building cats = shelter.Modules.OfType<Building>().Last();
        AssertUnderTheCursor(cats);
        Assert.Equal(before - 660, funds.AvailableFunds);
        Assert.Equal(Prefabs.EnclosureCages, cats.GetComponentsInChildren<CageFurniture>().Length);

        // Picked up again (the hover highlight stands in for the physics pick) and set down: a move costs nothing.
        cats.Highlight();
        ShelterWorld.LeftClick();
        Assert.True(cats.IsBeingDragged);
        ShelterWorld.LeftClick();
        Assert.False(cats.IsBeingDragged);
        Assert.Equal(before - 660, funds.AvailableFunds);

        // Too little for a furnished dog enclosure: its button is refused and shows why.
        funds.Buy(funds.AvailableFunds - 300);
        Boot.RunFrames(1);
        Button dogs = ShelterWorld.Part<Button>(buildings, "Content/Buy Building_DogCagesLevel1");
        ShelterWorld.Click(dogs);
        Assert.False(buildMode.IsDragging);
        Assert.True(((GameObject)Prefabs.GetField(dogs.GetComponent<BuildModeBuyButton>(), "_noMoneySign")).activeSelf);

        ToggleBuildModeStateButtons states = TestGame.Find<ToggleBuildModeStateButtons>();
        ShelterWorld.Click(ShelterWorld.Part<Toggle>(states, "Unfurnished Toggle"));
        Assert.False(buildMode.FurnishedBuildings);
        Assert.False(ShelterWorld.Part<Toggle>(states, "Furnished Toggle").isOn);
        // The view is panned (W), turned (the middle button held, the mouse moved) and zoomed out (the wheel).
        Vector3 seen = Camera.main.transform.position;
        InputSystemDriver.Press("<Keyboard>/w");
        TestGame.RunSeconds(1f);
        InputSystemDriver.Release("<Keyboard>/w");
        Assert.True(Camera.main.transform.position.z < seen.z - 1f);
        Quaternion turned = Camera.main.transform.rotation;
        InputSystemDriver.Press("<Mouse>/middleButton");
        InputSystemDriver.Move("<Mouse>/delta", new Vector2(20f, 10f));
        Boot.RunFrames(2);
        InputSystemDriver.Release("<Mouse>/middleButton");
        Assert.True(Quaternion.Angle(turned, Camera.main.transform.rotation) > 5f);
        float height = Camera.main.transform.position.y;
        InputSystemDriver.Move("<Mouse>/scroll", new Vector2(0f, -1f));
        Boot.RunFrames(10);
        InputSystemDriver.Move("<Mouse>/scroll", Vector2.zero);
        Assert.True(Camera.main.transform.position.y > height);
        ShelterWorld.Click(dogs);
        ShelterWorld.LeftClick();
        Building shell = shelter.Modules.OfType<Building>().Last();
        AssertUnderTheCursor(shell);
        Assert.Equal(200, funds.AvailableFunds);
        Assert.Empty(shell.GetComponentsInChildren<CageFurniture>());
        Assert.Equal(buildingsBefore + 2, shelter.Modules.Count(m => m is Building));

        ShelterWorld.Click(ShelterWorld.Part<Toggle>(states, "Demolish Toggle"));
        Assert.True(buildMode.Demolishing);
        shell.Highlight();
        ShelterWorld.LeftClick();
        TestGame.Answer(true);
        Assert.Equal(280, funds.AvailableFunds);
        Assert.Single(questions);
        ShelterWorld.Click(ShelterWorld.Part<Toggle>(states, "Demolish Toggle"));
        Assert.False(buildMode.Demolishing);

        ShelterWorld.Click(back);
        Boot.RunFrames(1);
        Assert.True(main.Content.gameObject.activeInHierarchy);
        Assert.False(buildings.Content.gameObject.activeInHierarchy);
        ShelterWorld.LeaveBuildMode();
        Assert.False(buildMode.BuildModeEnabled);
        Assert.False(main.gameObject.activeInHierarchy);
        Assert.Equal(Boot.Resolve<PlayerInfo>().CinemachineVirtualCamera.transform.position, Camera.main.transform.position);
        Transform player = Boot.Resolve<PlayerHandle>().transform;
        Vector3 toComputer = computer.transform.position - player.position;
        toComputer.y = 0f;
        Assert.InRange(toComputer.magnitude, 0.9f, 1.1f);
        Assert.True(Vector3.Dot(player.forward, toComputer.normalized) > 0.99f);
        game.AssertNoExceptions();
    }

    /// <summary>A piece bought in build mode stands where the cursor (which has not moved from the screen's corner) meets the ground.</summary>
    private static void AssertUnderTheCursor(Placeable piece)
    {
        Assert.True(((Vector2)Camera.main.WorldToScreenPoint(piece.transform.position)).magnitude < 1f);
    }

    /// <summary>
    /// Job: furniture set down in a bought building, and the landing pad. An unfurnished dog enclosure is bought; a cat
    /// cage dragged over it (what physics would report of the building's body) is refused, the click leaving it on the
    /// pointer, and the right button takes it back; a dog cage dragged over it is set down in it. The drone landing pad
    /// is set down outside, for its price, and is one of the shelter's modules.
    /// </summary>
    [Fact]
    public void ShelterBuildModeCageSetDownInABoughtEnclosureAndTheLandingPadOutside()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        ShelterDatabase shelter = Boot.Resolve<ShelterDatabase>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        ShelterWorld.EnterBuildMode();
        ShelterWorld.Click(ShelterWorld.Part<Toggle>(TestGame.Find<ToggleBuildModeStateButtons>(), "Unfurnished Toggle"));
        ShelterWorld.Click(ShelterWorld.OpenBuyEntry(ItemID.Building_DogCagesLevel1));
        ShelterWorld.LeftClick();
        Building enclosure = shelter.Modules.OfType<Building>().Last();

        Furniture cat = Drag(ItemID.Furniture_CatCageLevel1, enclosure);
        ShelterWorld.LeftClick();
        Assert.True(cat.IsBeingDragged);
        InputSystemDriver.Tap(CareWorld.Secondary);
        Boot.RunFrames(2);
        Assert.True(cat == null);
        Furniture dog = Drag(ItemID.Furniture_DogCageLevel1, enclosure);
        ShelterWorld.LeftClick();
        Assert.False(dog.IsBeingDragged);
        Assert.Same(enclosure, dog.BuildingWeAreIn);
        Assert.True(dog.transform.IsChildOf(enclosure.transform));

        int before = funds.AvailableFunds;
        Furniture pad = Drag(ItemID.Other_DroneLandingPad, null);
        ShelterWorld.LeftClick();
        Assert.False(pad.IsBeingDragged);
        Assert.Contains(pad, shelter.Modules);
        Assert.Equal(before - 300, funds.AvailableFunds);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Jobs: the washing and the healing building. Bought furnished, the washing building stands with its paddling pool
    /// and its sink (the shelter then has a washing module), the healing building with its surgery table (the shelter
    /// then has a surgery). The pool, the sink, the surgery table and the photo station are each bought as furniture
    /// and set down in one of them. With too little money the washing building's entry is refused. Nothing is logged
    /// as an error (but the compute shaders' check, which the stand-in fails).
    /// </summary>
    [Fact]
    public void ShelterBuildModeWashingAndHealingBuildingsWithTheirFurniture()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        ShelterDatabase shelter = Boot.Resolve<ShelterDatabase>();
        Building washing = CareWorld.Buy<Building>(ItemID.Building_WashingLevel1);
        Assert.NotNull(washing.GetComponentInChildren<WashingPlace>());
        Assert.NotNull(washing.GetComponentInChildren<Sink>());
        Assert.True(shelter.WashingModuleAvailable);
        Building healing = CareWorld.Buy<Building>(ItemID.Building_HealingLevel1);
        Assert.NotNull(healing.GetComponentInChildren<SurgeryTable>());
        Assert.True(shelter.SurgeryAvailable);

        foreach ((ItemID id, Building into) in new[]
        {
            (ItemID.Furniture_WashingPadlingPool, washing), (ItemID.Sink, washing), (ItemID.Medical_SurgeryTable, healing), (ItemID.Furniture_PhotoStation, healing)
        })
        {
            Assert.Same(into, CareWorld.Buy<Furniture>(id, into).BuildingWeAreIn);
        }

        Boot.Resolve<FundsManager>().Buy(Boot.Resolve<FundsManager>().AvailableFunds - 50);
        ShelterWorld.EnterBuildMode();
        ShelterWorld.Click(ShelterWorld.OpenBuyEntry(ItemID.Building_WashingLevel1));
        Assert.False(Boot.Resolve<BuildMode>().IsDragging);
        game.AssertNoExceptions();
        Assert.DoesNotContain(game.Errors, e => !e.Contains("ShaderWorks assinged as not working"));
    }

    /// <summary>Back to the build menu's categories, the piece's entry clicked: it is dragged, over the building given (what physics would report).</summary>
    private static Furniture Drag(ItemID item, Building over)
    {
        ShelterWorld.Click(ShelterWorld.Part<Button>(TestGame.Find<BuildModeCategoryManager>(), "Panel/Back Button"));
        ShelterWorld.Click(ShelterWorld.OpenBuyEntry(item));
        Furniture piece = Object.FindObjectsOfType<Furniture>().Single(f => f.IsBeingDragged);
        if (over != null)
        {
            piece.ProcessCollisions(over.GetComponent<BoxCollider>(), true);
        }
        return piece;
    }
}
