using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>What the Shelter tests do in the started shelter: clicks on its Buttons and Toggles, the computer's build mode.</summary>
internal static class ShelterWorld
{
    /// <summary>
    /// Boots to the shelter with a new free (no tutorial: build mode unlocked) cat or dog game, its welcome popups closed
    /// (dataPath reuses a folder, e.g. to see saved PlayerPrefs).
    /// </summary>
    public static TestGame NewGame(AnimalType animal = AnimalType.Cat, string dataPath = null, params DLCName[] owned)
    {
        return TestGame.New(animal, dataPath, closePopups: true, tutorial: false, owned: owned);
    }

    /// <summary>A left click on a Button or Toggle, as the pointer gives it (refused while it or its canvas group is not interactable); then a frame.</summary>
    public static void Click(Component control)
    {
        ((IPointerClickHandler)control).OnPointerClick(new PointerEventData(EventSystem.current));
        Boot.RunFrames(1);
    }

    /// <summary>A left click in the world (the UI map's "Interact UI": in build mode it places what is dragged), seen by the next frame's Update.</summary>
    public static void LeftClick()
    {
        InputSystemDriver.Tap("<Mouse>/leftButton");
        Boot.RunFrames(2);
    }

    /// <summary>The T on the object at the path under root (names joined by '/').</summary>
    public static T Part<T>(Component root, string path) where T : Component => root.transform.Find(path).GetComponent<T>();

    /// <summary>
    /// The player sits at the computer (the main shelter's unless another is given), unless already there, and clicks
    /// its build mode icon, closing the help popups that come up.
    /// </summary>
    public static ComputerManager EnterBuildMode(ComputerManager computer = null)
    {
        computer = computer ?? TestGame.Find<ComputerManager>();
        if (!computer.Using)
        {
            OfficeWorld.LogIn(computer);
        }
        OfficeWorld.Click("Build Mode Icon", computer);
        TestGame.DismissPopups();
        return computer;
    }

    /// <summary>In build mode, the menu's Buildings button, then the category (buildings or furniture) with the item's buy entry.</summary>
    public static Button OpenBuyEntry(ItemID item)
    {
        BuildModeCategoryManager menu = TestGame.Find<BuildModeCategoryManager>();
        Click(Part<Button>(menu, "Panel/Buildings Mode Button"));
        TestGame.RunSeconds(0.5f);
        string category = item.ToString().StartsWith("Building") ? "Buildings" : "Furniture";
        Click(Part<Button>(menu, "Panel/Categories/Content/" + category + " Button"));
        Boot.RunFrames(1);
        return Part<Button>(menu, "Panel/" + category + "/Content/Buy " + item);
    }

    /// <summary>The player goes through the main shelter's gate to the horse shelter (the Horses add-on owned).</summary>
    public static void ToHorseShelter()
    {
        CareWorld.Click(Boot.Resolve<ExpandSystemController>().GetExpandArea(ShelterName.Main).Gate.GetComponentInChildren<GateToShelter>());
        TestGame.RunSeconds(3f);
    }

    /// <summary>The horse shelter's computer.</summary>
    public static ComputerManager HorseComputer() =>
        Object.FindObjectsOfType<ComputerManager>().Single(c => c.GetItemInfo().LocationChecker.ShelterName == ShelterName.Horses);

    /// <summary>
    /// The player leads the horse on its lead into a place (a box, the horse run's area) and lets it off there: the horse
    /// walks after the player into the place, its location checker enters it (what physics reports), and the lead is
    /// used on the horse.
    /// </summary>
    public static void LeadInto(AnimalInfo horse, Component place)
    {
        Boot.Resolve<PlayerHandle>().transform.position = place.transform.position;
        Xunit.Assert.True(TestGame.RunSecondsUntil(() => Vector3.Distance(horse.transform.position, place.transform.position) < 3f, 30f));
        horse.LocationChecker.SendMessage("OnTriggerEnter", place.GetComponent<Collider>());
        CareWorld.Click(horse.Interaction);
    }

    /// <summary>An item standing in a place (a box, the horse run's area): its location checker enters it (what physics reports).</summary>
    public static void SetInto(Interactable item, Component place)
    {
        item.GetItemInfo().LocationChecker.SendMessage("OnTriggerEnter", place.GetComponent<Collider>());
        Boot.RunFrames(1);
    }

    /// <summary>Escape leaves build mode (back at the computer).</summary>
    public static void LeaveBuildMode()
    {
        Boot.RunFrames(3);
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
    }
}
