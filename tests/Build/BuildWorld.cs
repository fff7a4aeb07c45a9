using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

/// <summary>Marks the placeable prefab a test composes, so its bought clone can be found.</summary>
public class BuildGameMarker : MonoBehaviour
{
}

/// <summary>
/// What the Build tests add to the started shelter: the buy-menu entry and its placeable prefab, a computer, a
/// wall to collide with, composed the way the start composes prefabs (game components, the rest placeholders).
/// </summary>
internal static class BuildWorld
{
    /// <summary>
    /// Boots to the shelter with a new free (no tutorial: build mode unlocked) cat or dog game, its welcome popups closed
    /// (dataPath reuses a folder, e.g. to see saved PlayerPrefs).
    /// </summary>
    public static TestGame NewGame(AnimalType animal = AnimalType.Cat, string dataPath = null, params DLCName[] owned)
    {
        return TestGame.New(animal, dataPath, closePopups: true, tutorial: false, owned: owned);
    }

    /// <summary>A placeable module for the main shelter (ItemInfo, collider manager, box, rigidbody) with a price.</summary>
    public static Placeable PlaceablePrefab(string name, int cost)
    {
        GameObject root = PlayerLoop.CreatePrefab(name);
        root.AddComponent<Rigidbody>();
        root.AddComponent<BoxCollider>();
        root.AddComponent<BuildGameMarker>();
        Placeable placeable = root.AddComponent<Placeable>();
        ItemInfo info = root.GetComponent<ItemInfo>();
        Prefabs.SetField(info, "_cost", cost);
        Prefabs.SetField(info, "_type", ItemType.Building);
        Prefabs.SetField(info, "destinedDestinedShelter", DestinedShelter.MainShelter);
        Prefabs.SetField(info, "_id", ItemID.Furniture_Outside_DecorativeStones_Small);
        Prefabs.SetField(placeable, "_info", info);
        Placeholders.FillHierarchy(root);
        return placeable;
    }

    /// <summary>A buy-menu entry for the prefab, instantiated and injected by the scene's container.</summary>
    public static BuildModeBuyButton BuyButton(DiContainer container, Placeable item)
    {
        BuildModeBuyButton prefab = Prefabs.New<BuildModeBuyButton>("Buy " + item.name);
        Prefabs.SetField(prefab, "_itemToBuy", item);
        Placeholders.FillHierarchy(prefab.gameObject);
        // No unfurnished variant: the entry always sells the item itself.
        Object.DestroyImmediate(((Placeable)Prefabs.GetField(prefab, "_itemToBuyNotFurnished")).gameObject);
        Prefabs.SetField(prefab, "_itemToBuyNotFurnished", null);
        return container.InstantiatePrefabForComponent<BuildModeBuyButton>(prefab, null);
    }

    /// <summary>A computer used from its screen only (no player teleport, no exit canvas).</summary>
    public static ComputerManager Computer(DiContainer container)
    {
        ComputerManager prefab = Prefabs.New<ComputerManager>("Computer");
        prefab.gameObject.AddComponent<Rigidbody>();
        prefab.gameObject.AddComponent<BoxCollider>();
        Prefabs.SetField(prefab, "_useAsInteractable", false);
        Prefabs.SetField(prefab, "_usePlayerTeleport", false);
        Prefabs.SetField(prefab, "_useExitCanvas", false);
        ItemInfo info = prefab.GetComponent<ItemInfo>() ?? prefab.gameObject.AddComponent<ItemInfo>();
        Prefabs.SetField(info, "locationChecker", Prefabs.Child<LocationChecker>(prefab.gameObject, "Location Checker"));
        Placeholders.FillHierarchy(prefab.gameObject);
        return container.InstantiatePrefabForComponent<ComputerManager>(prefab, null);
    }

    /// <summary>Enters build mode at the computer: sitting at it puts input on the UI map (what its Use fires), then its build-mode button.</summary>
    public static ComputerManager EnterBuildMode(DiContainer container)
    {
        ComputerManager computer = Computer(container);
        Boot.RunFrames(3);
        // The computer stands in the main shelter (the start has no expand areas to say so).
        computer.GetItemInfo().LocationChecker.ShelterName = ShelterName.Main;
        container.Resolve<SignalBus>().Fire(new SwitchInputActionMapEvent(ActionMap.UI, computer));
        computer.EnterBuildMode();
        Boot.RunFrames(2);
        return computer;
    }

    /// <summary>The key bindings panel with one rebind button for an action (its label a child text).</summary>
    public static RebindButton RebindPanel(DiContainer container, InputAction action)
    {
        KeybindingsSystem prefab = Prefabs.New<KeybindingsSystem>("Keybindings");
        RebindButton button = Prefabs.Child<RebindButton>(prefab.gameObject, action.name);
        button.gameObject.AddComponent<UnityEngine.UI.Button>();
        Prefabs.Child<TMPro.TextMeshProUGUI>(button.gameObject, "Label");
        Prefabs.SetField(button, "_actions", new System.Collections.Generic.List<InputActionReference> { InputActionReference.Create(action) });
        Placeholders.FillHierarchy(prefab.gameObject);
        return container.InstantiatePrefab(prefab, null).GetComponentInChildren<RebindButton>();
    }

    public static GameObject Tagged(string tag)
    {
        GameObject go = new GameObject(tag, typeof(BoxCollider));
        go.tag = tag;
        return go;
    }

    /// <summary>The build-mode view: the main camera above the ground, looking down.</summary>
    public static void AimMainCameraDown()
    {
        Camera.main.transform.position = new Vector3(0, 10, 0);
        Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
    }

    /// <summary>A left click (the UI map's "Interact UI"), seen by the next frame's Update.</summary>
    public static void Click()
    {
        InputSystemDriver.Tap("<Mouse>/leftButton");
        Boot.RunFrames(2);
    }
}

/// <summary>Counts the frames whose Update sees InputData's interaction press (the flag lives from the input callback to LateUpdate).</summary>
public class BuildInputProbe : MonoBehaviour
{
    public InputData Input;
    public int InteractionPresses;

    private void Update()
    {
        if (Input.InteractionPressed)
        {
            InteractionPresses++;
        }
    }
}
