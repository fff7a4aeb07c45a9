using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShelterBuildMenuTests
{
    /// <summary>
    /// Build mode from the computer: the menu's Buildings button shows its categories; the Buildings category button
    /// shows that category's buy buttons (and the back button); a furnished cat enclosure is bought and placed for its
    /// price with its cages and their bowls, and moved for nothing. With too little money for a furnished dog enclosure its button is
    /// refused, so the player turns the unfurnished toggle on, which makes the dog enclosure a cheaper shell to buy. The
    /// demolish toggle then sells the shell back for 80 %; the back button returns to the categories; Escape leaves.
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
        ShelterWorld.AimMainCameraDown();

        Assert.False(main.gameObject.activeInHierarchy);
        ShelterWorld.EnterBuildMode();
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
        ShelterWorld.Click(dogs);
        ShelterWorld.LeftClick();
        Building shell = shelter.Modules.OfType<Building>().Last();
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
        game.AssertNoExceptions();
    }
}
