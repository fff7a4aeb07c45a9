using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the add-on and photo tests do in the started shelter, as the player does.</summary>
internal static class AddOnsWorld
{
    /// <summary>
    /// Boots a new free game (the add-ons named owned), opens the build menu's buildings and furniture at the computer
    /// and tells which of the entries for these items they show.
    /// </summary>
    public static bool[] BuyEntriesShown(ItemID[] items, params DLCName[] owned)
    {
        using TestGame game = ShelterWorld.NewGame(owned: owned);
        ShelterWorld.EnterBuildMode();
        List<bool> shown = new List<bool>();
        foreach (ItemID id in items)
        {
            shown.Add(ShelterWorld.OpenBuyEntry(id).gameObject.activeSelf);
            ShelterWorld.Click(ShelterWorld.Part<Button>(TestGame.Find<BuildModeCategoryManager>(), "Panel/Back Button"));
        }
        game.AssertNoExceptions();
        return shown.ToArray();
    }

    /// <summary>The player moves the mouse (the tool in usable mode rubs to and fro) until done or the seconds pass.</summary>
    public static bool Rub(System.Func<bool> done, float seconds)
    {
        int frame = 0;
        return TestGame.RunSecondsUntil(() =>
        {
            UnityEngine.InputSystem.InputSystemDriver.Move("<Mouse>/delta", new Vector2(frame++ % 20 < 10 ? 20f : -20f, 0f));
            return done();
        }, seconds);
    }

    /// <summary>
    /// The player, holding the camera, raises it to the eye (a click), aims it at the animal (the camera's rays would
    /// find it each frame: physics finds nothing here) and takes the photo (another click); its clip then makes the photo.
    /// </summary>
    public static void Shoot(CameraInfo camera, AnimalInfo animal)
    {
        if (!camera._closeToEyes)
        {
            UnityEngine.InputSystem.InputSystemDriver.Tap(CareWorld.Interact);
            Boot.RunFrames(2);
        }
        Rays rays = camera.gameObject.AddComponent<Rays>();
        rays.Camera = camera;
        rays.Animal = animal;
        Boot.RunFrames(1);
        UnityEngine.InputSystem.InputSystemDriver.Tap(CareWorld.Interact);
        TestGame.RunSeconds(1f);
        Object.Destroy(rays);
    }

    /// <summary>What the camera's rays hit while it is aimed: the animal's collider, found by the camera's own step after its look each frame.</summary>
    private sealed class Rays : MonoBehaviour
    {
        public CameraInfo Camera;
        public AnimalInfo Animal;

        private void Update() => Camera.SendMessage("FoundAnimal", new RaycastHit { collider = Animal.GetComponentInChildren<Collider>() });
    }

    /// <summary>The user's home (whose pictures folder an exported photo goes to) is a test's folder while this lives.</summary>
    public sealed class Home : System.IDisposable
    {
        private readonly string _home = System.Environment.GetEnvironmentVariable("HOME");

        public Home(string path)
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(path, "Pictures"));
            System.Environment.SetEnvironmentVariable("HOME", path);
        }

        public void Dispose() => System.Environment.SetEnvironmentVariable("HOME", _home);
    }

    /// <summary>The player lowers the camera from the eye (a right click: it can't be put down while raised).</summary>
    public static void Lower()
    {
        UnityEngine.InputSystem.InputSystemDriver.Tap("<Mouse>/rightButton");
        Boot.RunFrames(2);
    }

    /// <summary>Clicks the photo's entry in the computer's gallery, which opens its preview.</summary>
    public static void OpenPhoto(PhotoInfo photo)
    {
        ImagePanel entry = Object.FindObjectsOfType<ImagePanel>().Single(p => p.Photo == photo);
        OfficeWorld.Click(entry.GetComponent<UnityEngine.UI.Button>());
    }

    /// <summary>
    /// The courier's drone drops the package with the ordered item in the yard; the player opens it and clicks the
    /// item's entry, which takes the item out into the player's hands.
    /// </summary>
    public static T Unpack<T>(ItemID item) where T : Interactable
    {
        Assert.True(Boot.RunUntil(() => Object.FindObjectsOfType<Package>().Any(p => !p.Sending), Boot.StepFrameLimit));
        return Assert.IsAssignableFrom<T>(CareWorld.Unpack(Object.FindObjectsOfType<Package>().Single(p => !p.Sending), item));
    }

    /// <summary>The player steps more than 3 m away for a frame (which ends the use of a tool) and back.</summary>
    public static void StepAway(PlayerHandle player)
    {
        Vector3 at = player.transform.position;
        player.transform.position = at + new Vector3(10f, 0f, 0f);
        Boot.RunFrames(1);
        player.transform.position = at;
    }
}
