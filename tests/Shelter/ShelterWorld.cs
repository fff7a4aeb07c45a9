using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>What the Shelter tests do in the started shelter: clicks on its Buttons and Toggles, the computer's build mode.</summary>
internal static class ShelterWorld
{
    /// <summary>A left click on a Button or Toggle, as the pointer gives it (refused while it or its canvas group is not interactable); then a frame.</summary>
    public static void Click(Component control)
    {
        ((IPointerClickHandler)control).OnPointerClick(new PointerEventData(EventSystem.current));
        Boot.RunFrames(1);
    }

    /// <summary>The T on the object at the path under root (names joined by '/').</summary>
    public static T Part<T>(Component root, string path) where T : Component => root.transform.Find(path).GetComponent<T>();

    /// <summary>
    /// The player sits at the shelter's computer (what its Use puts input on: the UI map) and enters build mode from it,
    /// closing the help popups that come up.
    /// </summary>
    public static ComputerManager EnterBuildMode()
    {
        ComputerManager computer = Object.FindObjectOfType<ComputerManager>();
        Boot.Resolve<Zenject.SignalBus>().Fire(new SwitchInputActionMapEvent(ActionMap.UI, computer));
        computer.EnterBuildMode();
        TestGame.DismissPopups();
        return computer;
    }

    /// <summary>The player goes through the main shelter's gate to the horse shelter (the Horses add-on owned).</summary>
    public static void ToHorseShelter()
    {
        Boot.Resolve<ExpandSystemController>().GetExpandArea(ShelterName.Main).Gate.GetComponentInChildren<GateToShelter>().Use();
        TestGame.RunSeconds(3f);
    }

    /// <summary>The horse shelter's computer.</summary>
    public static ComputerManager HorseComputer() =>
        Object.FindObjectsOfType<ComputerManager>().Single(c => c.GetItemInfo().LocationChecker.ShelterName == ShelterName.Horses);

    /// <summary>
    /// The player leads the horse on its lead into a box and lets it off there: the horse walks after the player into
    /// the box, its location checker enters the box's place (what physics reports), and the lead is used on the horse.
    /// </summary>
    public static void LeadInto(AnimalInfo horse, Cage box)
    {
        Boot.Resolve<PlayerHandle>().transform.position = box.transform.position;
        Xunit.Assert.True(TestGame.RunSecondsUntil(() => Vector3.Distance(horse.transform.position, box.transform.position) < 3f, 30f));
        horse.LocationChecker.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        CareWorld.Click(horse.Interaction);
    }

    /// <summary>An item made to stand in a box: its location checker enters the box's place (what physics reports).</summary>
    public static void SetInto(Interactable item, Cage box)
    {
        item.transform.position = box.transform.position + new Vector3(0.5f, 0f, 0.5f);
        item.GetItemInfo().LocationChecker.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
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
