using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

public class AddOnsPhotographerTests
{
    private static readonly ItemID[] Studio =
    {
        ItemID.Building_PhotographerLvl1, ItemID.Furniture_CameraTripod, ItemID.Furniture_Softbox, ItemID.Furniture_WallMonitor, ItemID.Furniture_PhotoTable
    };

    /// <summary>
    /// Job: without the photographer add-on the build menu offers none of the studio; with it, the studio is bought and
    /// placed, its tripod, softbox, wall monitor and photo table placed in it. A camera put on the tripod shows on the
    /// monitor (CameraPutOnTripodEvent, in the photography building); used from the tripod it takes a photo. The
    /// monitor's and the softbox's panels open and close, the softbox turns red and off, the table's top rises; the
    /// camera taken off the tripod leaves the monitor.
    /// </summary>
    [Fact]
    public void AddOnsStudioTripodCameraShownOnTheMonitor()
    {
        Assert.Equal(new bool[5], AddOnsWorld.BuyEntriesShown(Studio));

        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Photographer);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<CameraPutOnTripodEvent> putOn = game.Record<CameraPutOnTripodEvent>();
        List<CameraTakenFromTripodEvent> takenOff = game.Record<CameraTakenFromTripodEvent>();
        ComputerManager computer = ShelterWorld.EnterBuildMode();
        ShelterWorld.Click(ShelterWorld.OpenBuyEntry(ItemID.Building_PhotographerLvl1));
        ShelterWorld.LeftClick();
        Building studio = Object.FindObjectsOfType<Building>().Single(b => b.Info.ID == ItemID.Building_PhotographerLvl1);
        Assert.False(studio.IsBeingDragged);
        foreach (ItemID id in Studio.Skip(1))
        {
            ShelterWorld.Click(ShelterWorld.Part<UnityEngine.UI.Button>(TestGame.Find<BuildModeCategoryManager>(), "Panel/Back Button"));
            ShelterWorld.Click(ShelterWorld.OpenBuyEntry(id));
            // Dragged over the studio (what its trigger would tell), the click places it.
            Furniture item = Object.FindObjectsOfType<Furniture>().Single(f => f.IsBeingDragged);
            item.ProcessCollisions(studio.GetComponent<BoxCollider>(), true);
            ShelterWorld.LeftClick();
            Assert.False(item.IsBeingDragged);
        }
        ShelterWorld.LeaveBuildMode();
        Assert.False(Boot.Resolve<BuildMode>().BuildModeEnabled);
        computer.LogOut();
        Boot.RunFrames(2);

        // The player and the furniture are in the studio (what its location's trigger would tell their checkers).
        Collider inside = studio.Locations[0].GetComponent<BoxCollider>();
        Tripod tripod = Object.FindObjectOfType<Tripod>();
        MonitorWall monitor = Object.FindObjectsOfType<MonitorWall>().Single(m => m.GetComponent<Furniture>() != null);
        foreach (Component item in new Component[] { tripod, monitor, Boot.Resolve<PlayerInfo>() })
        {
            item.GetComponentInChildren<LocationChecker>().SendMessage("OnTriggerEnter", inside);
        }
        Assert.Equal(LocationType.PhotographyBuilding, tripod.GetItemInfo().LocationChecker.CurrentLocation);

        // The camera put on the tripod: the monitor shows it.
        CameraInfo camera = game.Place<CameraInfo>(ItemID.Accessories_Camera, player.transform.position + Vector3.right);
        CareWorld.Take(camera);
        CareWorld.Click(tripod);
        TestGame.RunSeconds(1f);
        Assert.Null(player.HeldInteractable());
        CameraPutOnTripodEvent put = Assert.Single(putOn);
        Assert.Same(camera.Camera, put.Camera);
        Assert.Equal(LocationType.PhotographyBuilding, put.Location);
        GameObject screen = (GameObject)Prefabs.GetField(monitor, "_monitorScreen");
        Assert.True(screen.activeSelf);
        Assert.True(camera.Camera.gameObject.activeSelf);

        // Used from the tripod (a click on it; the help popups that came up closed): a click takes a photo, a right
        // click leaves it.
        TestGame.DismissPopups();
        CareWorld.Click(camera);
        TestGame.RunSeconds(0.5f);
        Assert.True(((GameObject)Prefabs.GetField(camera, "_moreSettingController")).activeSelf);
        InputSystemDriver.Tap("<Mouse>/leftButton");
        TestGame.RunSeconds(1f);
        Assert.Single(Boot.Resolve<PhotosDatabase>().GetPhotos());
        Assert.IsType<Photo>(player.HeldInteractable());
        InputSystemDriver.Tap("<Mouse>/rightButton");
        TestGame.RunSeconds(0.5f);
        Assert.False(camera._closeToEyes);
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);

        // The monitor's and the softbox's panels (a click on them) and the photo table's buttons.
        CareWorld.Click(monitor);
        Assert.Equal(ActionMap.UI, Boot.Resolve<InputData>().ActionMap);
        OfficeWorld.Click("Close Button", monitor);
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);
        CareWorld.Drop();
        Softbox softbox = Object.FindObjectOfType<Softbox>();
        CareWorld.Click(softbox);
        OfficeWorld.Click("Red Button", softbox);
        OfficeWorld.Click("Light Button", softbox);
        Light light = softbox.GetComponentInChildren<Light>(true);
        Assert.Equal(Color.red, light.color);
        Assert.False(light.gameObject.activeSelf);
        OfficeWorld.Click("Close Button", softbox);
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);
        PhotoTable table = Object.FindObjectOfType<PhotoTable>();
        Transform top = table.GetComponentInChildren<PhotoTableTop>().transform;
        float low = top.localPosition.y;
        OfficeWorld.Click("Lift Up Button", table);
        TestGame.RunSeconds(1f);
        OfficeWorld.Click("Stop Button", table);
        Assert.True(top.localPosition.y > low);

        // Taken off the tripod, the camera leaves the monitor.
        CareWorld.Take(camera);
        Assert.Same(camera.Camera, Assert.Single(takenOff).Camera);
        Assert.False(screen.activeSelf);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The camera's more settings come with the add-on only: raised to the eye without it, the camera shows none; with
    /// it, H opens them, S goes to the roll, holding D turns the lens, and H closes them.
    /// </summary>
    [Fact]
    public void AddOnsCameraMoreSettingsOnlyWithTheAddOn()
    {
        using (TestGame game = ShelterWorld.NewGame())
        {
            CameraInfo locked = RaisedCamera(game);
            Assert.False(((GameObject)Prefabs.GetField(locked, "_moreSettingController")).activeSelf);
            Assert.False(((GameObject)Prefabs.GetField(locked, "_moreSettingText")).activeSelf);
            game.AssertNoExceptions();
        }

        using (TestGame game = ShelterWorld.NewGame(owned: DLCName.Photographer))
        {
            CameraInfo camera = RaisedCamera(game);
            CameraMoreSettingController settings = camera.GetComponentInChildren<CameraMoreSettingController>();
            GameObject panel = (GameObject)Prefabs.GetField(settings, "_settingObject");
            InputSystemDriver.Tap("h");
            Boot.RunFrames(2);
            Assert.True(panel.activeSelf);
            InputSystemDriver.Tap("s");
            Boot.RunFrames(2);
            InputSystemDriver.Press("d");
            Boot.RunFrames(10);
            InputSystemDriver.Release("d");
            Boot.RunFrames(2);
            Assert.InRange(camera.Camera.transform.localEulerAngles.z, 5f, 15f);
            InputSystemDriver.Tap("h");
            Boot.RunFrames(2);
            Assert.False(panel.activeSelf);
            Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);
            game.AssertNoExceptions();
        }
    }

    /// <summary>A camera the player holds raised to the eye (its first click).</summary>
    private static CameraInfo RaisedCamera(TestGame game)
    {
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        CameraInfo camera = game.Place<CameraInfo>(ItemID.Accessories_Camera, player.transform.position + Vector3.right);
        CareWorld.Take(camera);
        InputSystemDriver.Tap("<Mouse>/leftButton");
        Boot.RunFrames(2);
        Assert.True(camera._closeToEyes);
        return camera;
    }
}
