using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>
/// The player's hands in the care tests: aiming at an object (what the focus ray would hit; the physics stand-in hits
/// nothing), the mouse buttons pressed through the input system, and the triggers a carried thing would enter.
/// </summary>
internal static class CareWorld
{
    public const string Interact = "<Mouse>/leftButton";
    public const string Secondary = "<Mouse>/rightButton";

    /// <summary>
    /// A healthy, clean animal of the kind offered for taking in (as a mission offers a specified animal), so a test does
    /// not rest on the random offers' health: a sick or hurt one is blocked until the shelter has a surgery.
    /// </summary>
    public static AnimalToTakeInfo OfferHealthy(TestGame game, AnimalType type)
    {
        AnimalType[] others = new[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten, AnimalType.Horse }.Where(t => t != type).ToArray();
        AnimalToTakeInfo animal = Boot.Resolve<AnimalsToTake>().GetRandomAnimal(others);
        animal.IsSick = animal.IsHurt = animal.IsWounded = animal.HasPoundedItem = animal.HasBrokenLimb = animal.IsDirty = false;
        game.Signals.Fire(new AddSpecifiedAnimalToTakeEvent { AnimalToTakeInfo = animal });
        return animal;
    }

    /// <summary>
    /// The player sits at the computer (the main shelter's unless another is given) and clicks its take-in icon, closing
    /// the help popup that brings; the offers are listed a moment later.
    /// </summary>
    public static ComputerManager OpenTakeIn(ComputerManager computer = null)
    {
        computer = OfficeWorld.LogIn(computer);
        OfficeWorld.Click("Take In Icon", computer);
        TestGame.DismissPopups();
        TestGame.RunSeconds(1f);
        return computer;
    }

    /// <summary>
    /// On the take-in screen (OpenTakeIn): the offer's entry clicked (its toggle), then the take-in button; given a
    /// name, it is typed into the naming panel that opens and applied.
    /// </summary>
    public static void TakeIn(ComputerManager computer, AnimalToTakeInfo offer, string name = null)
    {
        AnimalComputerPanel entry = computer.GetComponentsInChildren<AnimalComputerPanel>().Single(p => p.ToAdoptAnimal == offer);
        ((UnityEngine.UI.Toggle)Prefabs.GetField(entry, "_toggle")).OnPointerClick(null);
        OfficeWorld.Click("Take In Button", computer);
        if (name != null)
        {
            SetPetNamePanel naming = computer.GetComponentInChildren<SetPetNamePanel>(true);
            Assert.True(naming.gameObject.activeSelf);
            naming.GetComponentInChildren<TMPro.TMP_InputField>().text = name;
            OfficeWorld.Click(naming.transform.Find("Apply Button").GetComponent<UnityEngine.UI.Button>());
            TestGame.RunSeconds(1f);
            Assert.False(naming.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// The player buys a piece at the main shelter's computer (or the one given) in build mode and places it where the
    /// pointer is, a piece of furniture in the building given (dragged over its body, what physics would report); then
    /// leaves build mode and the computer. Returns the piece's T.
    /// </summary>
    public static T Buy<T>(ItemID item, Building into = null, ComputerManager at = null) where T : Component
    {
        ComputerManager computer = ShelterWorld.EnterBuildMode(at);
        ShelterWorld.Click(ShelterWorld.OpenBuyEntry(item));
        Placeable piece = Object.FindObjectsOfType<Placeable>().Single(p => p.IsBeingDragged);
        if (into != null)
        {
            piece.ProcessCollisions(into.GetComponent<BoxCollider>(), true);
        }
        ShelterWorld.LeftClick();
        Assert.False(piece.IsBeingDragged);
        ShelterWorld.Click(ShelterWorld.Part<UnityEngine.UI.Button>(TestGame.Find<BuildModeCategoryManager>(), "Panel/Back Button"));
        ShelterWorld.LeaveBuildMode();
        computer.LogOut();
        Boot.RunFrames(2);
        return piece.GetComponentInChildren<T>();
    }

    /// <summary>The cages of a kind (the starting enclosure's), in their order.</summary>
    public static Cage[] Cages(ModuleFunctionType kind) =>
        Object.FindObjectsOfType<Cage>().Where(c => c.FunctionType == kind).ToArray();

    /// <summary>What physics reports from the start: the bowls each cage of the starting enclosure holds stand in its place.</summary>
    public static void BowlsInCages()
    {
        foreach (Cage cage in Object.FindObjectsOfType<Cage>())
        {
            foreach (Interactable bowl in cage.GetComponentsInChildren<FoodBowl>().Concat<Interactable>(cage.GetComponentsInChildren<WaterBowl>()))
            {
                bowl.GetItemInfo().LocationChecker.SendMessage("OnTriggerEnter", cage.GetComponent<Collider>());
            }
        }
    }

    /// <summary>
    /// PlayerFocus's own steps as its ray enters the target (the focus it had left, the target focused and, with
    /// something held, what that can do with it shown); the ray's next frames, hitting nothing, leave it so.
    /// </summary>
    public static void Aim(Interactable target) => Ray(target, "OnInteractableEnter");

    /// <summary>
    /// Aims at the target, the ray hitting its object for the frame of the click (the next frame's ray, hitting
    /// nothing, loses it), and clicks; then runs a few frames.
    /// </summary>
    public static void Click(Interactable target)
    {
        Ray(target, "CheckForNewEnteredObject");
        InputSystemDriver.Tap(Interact);
        Boot.RunFrames(3);
    }

    /// <summary>PlayerFocus's ray on the target: it leaves what it was on (CheckForOnOverExit), then enters by the step given.</summary>
    private static void Ray(Interactable target, string enter)
    {
        PlayerFocus focus = Boot.Resolve<PlayerHandle>().GetPlayerFocus();
        focus.SendMessage("CheckForOnOverExit", target.gameObject);
        focus.SendMessage(enter, target.gameObject);
    }

    /// <summary>Aims at the target and presses the secondary button (to pick it up, or to put what is held on it).</summary>
    public static void ClickSecondary(Interactable target)
    {
        Aim(target);
        InputSystemDriver.Tap(Secondary);
        Boot.RunFrames(3);
    }

    /// <summary>Picks the target up with the secondary button (an animal busy with an action is taken once it stops).</summary>
    public static void Take(Interactable target)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        ClickSecondary(target);
        Assert.True(TestGame.RunSecondsUntil(() => player.HeldInteractable() == target, 5f));
        TestGame.RunSeconds(1f);
    }

    /// <summary>
    /// Runs until what the player took has travelled to the hand (a few seconds), which carries it from then on: where
    /// the player walks with it, it is set down. Null if the player holds nothing (an item used as it is taken: the tablet).
    /// </summary>
    public static Interactable InHand()
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Interactable held = player.HeldInteractable();
        Assert.True(held == null || TestGame.RunSecondsUntil(() => Vector3.Distance(held.transform.position, player.GetHoldPosition()) < 0.01f, 10f));
        return held;
    }

    /// <summary>
    /// Aims at a point on the target: the player steps so that the focus point (where the ray meets the target) lies
    /// on it.
    /// </summary>
    public static void AimAt(Interactable target, Vector3 point)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Aim(target);
        Boot.RunFrames(1);
        player.transform.position += point - player.FocusedPoint();
        Boot.RunFrames(2);
    }

    /// <summary>Aims at the target and holds the button down for the seconds given (or until done), then lets it go.</summary>
    public static bool Hold(Interactable target, System.Func<bool> done, float seconds)
    {
        Aim(target);
        InputSystemDriver.Press(Interact);
        bool reached = TestGame.RunSecondsUntil(done, seconds);
        InputSystemDriver.Release(Interact);
        Boot.RunFrames(3);
        return reached;
    }

    /// <summary>The player looks away from what they aim at: PlayerFocus's own exit as its ray leaves it.</summary>
    public static void LookAway()
    {
        Boot.Resolve<PlayerHandle>().GetPlayerFocus().SendMessage("OnInteractableExit", null);
        Boot.RunFrames(1);
    }

    /// <summary>
    /// The player steps up to the package, opens it (the interact click in the focus) and clicks the item's entry in its
    /// window: the item comes into the player's hands (see InHand).
    /// </summary>
    public static Interactable Unpack(Package package, ItemID item)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = package.transform.position + Vector3.right;
        Click(package);
        TestGame.RunSeconds(1f);
        OfficeWorld.Click(TestGame.Find<InteractWithPackageUI>().GetComponentsInChildren<ComputerItemPanel>().Single(p => p.Id == item).Button);
        TestGame.RunSeconds(1f);
        return InHand();
    }

    /// <summary>The player looks away and presses the secondary button: they set down what they hold where they stand.</summary>
    public static void Drop()
    {
        LookAway();
        InputSystemDriver.Tap(Secondary);
        TestGame.RunSeconds(1.5f);
    }

    /// <summary>
    /// The player walks with what they hold into a place (a cage, a building), to its middle or the step given from it,
    /// and sets it down there: its location checker leaves the trigger it was in and enters the place's (what physics
    /// would report).
    /// </summary>
    public static void PutInto(Interactable held, Component place, Vector3 step = default)
    {
        Location location = place.GetComponentInChildren<Location>();
        Boot.Resolve<PlayerHandle>().transform.position = location.transform.position + step;
        LocationChecker checker = held.GetComponentInChildren<LocationChecker>();
        if (checker.Location != null)
        {
            checker.SendMessage("OnTriggerExit", checker.Location.GetComponent<Collider>());
        }
        checker.SendMessage("OnTriggerEnter", location.GetComponent<Collider>());
        Boot.RunFrames(2);
        Drop();
    }
}
