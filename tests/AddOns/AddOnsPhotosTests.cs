using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class AddOnsPhotosTests
{
    /// <summary>
    /// Job: the printing camera's photo of Tom comes out printed (kept off the computer) into the equipment; scanned, it
    /// shows on the computer. The other camera's photo of Rex goes straight to the computer. From the computer's
    /// gallery Rex's photo is printed (the printer lets it out to pick up), edited (a redder copy saved) and exported
    /// to the pictures folder; a frame (50) is ordered for Tom's photo, brought by the drone and unpacked with the
    /// photo in it. Saved and loaded back: the photos with their pixels and animals, the printed ones and the frame.
    /// </summary>
    [Fact]
    public void AddOnsPhotosTakenPrintedScannedEditedExportedFramedAndLoadedBack()
    {
        using TestGame game = ShelterWorld.NewGame();
        using AddOnsWorld.Home home = new AddOnsWorld.Home(Path.Combine(game.DataPath, "Home"));
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        PhotosDatabase photos = Boot.Resolve<PhotosDatabase>();
        ComputerManager computer = TestGame.Find<ComputerManager>();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f));
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(1f, 0f, 2f));

        CameraInfo camera = game.Place<CameraInfo>(ItemID.Accessories_Camera, player.transform.position + Vector3.right);
        CareWorld.Take(camera);
        AddOnsWorld.Shoot(camera, tom);
        PhotoInfo tomPhoto = Assert.Single(photos.GetPhotos());
        Assert.Same(tom, tomPhoto.Animal);
        Assert.False(tomPhoto.ComputerVisible);
        AddOnsWorld.Lower();
        Assert.False(camera._closeToEyes);
        InputSystemDriver.Tap("x");
        Boot.RunFrames(2);
        Photo printed = Assert.IsType<Photo>(player.HeldInteractable());
        Assert.Equal(tomPhoto.Key, printed.GetPhotoKey());

        Scanner scanner = game.Place<Scanner>(ItemID.Other_Scanner, player.transform.position + Vector3.forward);
        CareWorld.Click(scanner);
        TestGame.RunSeconds(1f);
        Assert.True(scanner.InUse);
        Assert.True(TestGame.RunSecondsUntil(() => !scanner.InUse, 10f));
        Assert.True(tomPhoto.ComputerVisible);

        CareWorld.Drop();
        CameraInfo toComputer = game.Place<CameraInfo>(ItemID.Accessories_CameraNoPrint, player.transform.position + Vector3.right);
        CareWorld.Take(toComputer);
        AddOnsWorld.Shoot(toComputer, rex);
        PhotoInfo rexPhoto = photos.GetPhotos().Single(p => p.Animal == rex);
        Assert.True(rexPhoto.ComputerVisible);
        AddOnsWorld.Lower();
        CareWorld.Drop();
        Assert.Equal(2, photos.GetPhotos().Count);

        // At the computer, in its gallery: Rex's photo printed, edited (a copy saved redder), exported to the pictures folder.
        OfficeWorld.LogIn();
        OfficeWorld.Click("Photos Icon");
        AddOnsWorld.OpenPhoto(rexPhoto);
        OfficeWorld.Click("Print Photo Button", computer);
        Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectsOfType<Photo>().Any(p => p.GetPhotoKey() == rexPhoto.Key && p.Pickable), 5f));
        OfficeWorld.Click("Edit Photo Button", computer);
        TestGame.Find<ComputerEditPhoto>().transform.Find("Red Slider").GetComponent<Slider>().value = 50f;
        OfficeWorld.Click("Save Copy Button", computer);
        PhotoInfo copy = photos.GetPhotos().Last();
        Assert.Equal(3, photos.GetPhotos().Count);
        Assert.Equal(rexPhoto.photo.GetPixel(0, 0).r + 50f / 255f, copy.photo.GetPixel(0, 0).r, 0.01f);
        OfficeWorld.Click("Share Photo Button", computer);
        OfficeWorld.Click("Save Photo Button", computer);
        string exported = Path.Combine(game.DataPath, "Home", "Pictures", "Animal Shelter", "Photos", rexPhoto.Key + ".png");
        Assert.True(File.Exists(exported));

        // A frame ordered for Tom's photo: paid, brought by the drone, taken out of its package with the photo in it.
        FundsManager funds = Boot.Resolve<FundsManager>();
        int before = funds.AvailableFunds;
        AddOnsWorld.OpenPhoto(tomPhoto);
        OfficeWorld.Click("Order Frame Button", computer);
        OfficeWorld.Click(Object.FindObjectsOfType<FramePanel>().Single(f => f.FrameId == ItemID.PictureFrame2).GetComponent<Button>());
        OfficeWorld.Click("Place Frame Order Button", computer);
        Assert.Equal(before - 50, funds.AvailableFunds);
        OfficeWorld.Click("Exit On Click Canvas");
        Photo frame = AddOnsWorld.Unpack<Photo>(ItemID.PictureFrame2);
        Assert.Equal(tomPhoto.Key, frame.GetPhotoKey());

        // Saved with the game (once the frame taken out is in the player's hands: saving is locked until then) and
        // loaded back: the photos, the printed ones and the frame with their pictures.
        Assert.True(TestGame.RunSecondsUntil(() => !player.PickingItemUp, 10f));
        Assert.NotNull(Boot.Save("album"));
        // The photos' files are written in the background.
        Assert.True(TestGame.RunUntilWritten(new[] { tomPhoto, rexPhoto, copy }.Select(p => Path.Combine(game.DataPath, "album", p.Key)).ToArray()));
        TestGame.ReloadFromMenu("album");
        photos = Boot.Resolve<PhotosDatabase>();
        Assert.Equal(new[] { (tomPhoto.Key, "Tom"), (rexPhoto.Key, "Rex"), (copy.Key, "Rex") }, photos.GetPhotos().Select(p => (p.Key, p.Animal.Name)));
        Assert.Equal(copy.photo.GetPixel(0, 0), photos.GetPhotoByKey(copy.Key).photo.GetPixel(0, 0));
        TestGame.RunSeconds(1f);
        Assert.Equal(new[] { (ItemID.Other_Picture, tomPhoto.Key), (ItemID.Other_BigPicture, rexPhoto.Key), (ItemID.PictureFrame2, tomPhoto.Key) },
            Object.FindObjectsOfType<Photo>().Select(p => (p.GetItemInfo().ID, p.GetPhotoKey())).OrderBy(p => p.ID));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A frame the funds can't cover: the Order button is refused with the computer's "can't afford" (an error), nothing is
    /// paid and no drone comes; with no frame chosen it does nothing at all.
    /// </summary>
    [Fact]
    public void AddOnsFrameOrderRefusedWithoutMoneyOrAFrame()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        ComputerManager computer = TestGame.Find<ComputerManager>();
        List<SendComputerMessageEvent> messages = game.Record<SendComputerMessageEvent>(computer.GetComponent<Zenject.GameObjectContext>().Container);
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f));
        CameraInfo camera = game.Place<CameraInfo>(ItemID.Accessories_CameraNoPrint, player.transform.position + Vector3.right);
        CareWorld.Take(camera);
        AddOnsWorld.Shoot(camera, tom);
        AddOnsWorld.Lower();
        CareWorld.Drop();
        OfficeWorld.LogIn();
        OfficeWorld.Click("Photos Icon");
        AddOnsWorld.OpenPhoto(Boot.Resolve<PhotosDatabase>().GetPhotos()[0]);
        OfficeWorld.Click("Order Frame Button", computer);

        OfficeWorld.Click("Place Frame Order Button", computer);
        Assert.Empty(messages);
        OfficeWorld.Click(Object.FindObjectsOfType<FramePanel>().Single(f => f.FrameId == ItemID.PictureFrame1).GetComponent<Button>());
        funds.Buy(funds.AvailableFunds - 49);
        OfficeWorld.Click("Place Frame Order Button", computer);
        Assert.True(Assert.Single(messages).ItsError);
        Assert.Equal(49, funds.AvailableFunds);
        TestGame.RunSeconds(10f);
        Assert.Null(Object.FindObjectOfType<Package>());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The gallery stays sorted when a photo is hidden: photos of Tom, Rex and Bella, taken in that order, show a-z (the
    /// order its sorting panel shows); in delete mode a click on Rex's photo hides it, and the grid, rebuilt, still shows
    /// Bella's before Tom's.
    /// </summary>
    [Fact]
    public void AddOnsPhotoHiddenInDeleteModeLeavesTheGallerySorted()
    {
        using TestGame game = ShelterWorld.NewGame();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        CameraInfo camera = game.Place<CameraInfo>(ItemID.Accessories_CameraNoPrint, player.transform.position + Vector3.right);
        CareWorld.Take(camera);
        foreach ((string name, float x) in new[] { ("Tom", 0f), ("Rex", 1f), ("Bella", -1f) })
        {
            AddOnsWorld.Shoot(camera, game.Spawn(AnimalType.Cat, name, new Vector3(x, 0f, 2f)));
        }
        AddOnsWorld.Lower();
        CareWorld.Drop();
        OfficeWorld.LogIn();
        OfficeWorld.Click("Photos Icon");
        ComputerPhotosList gallery = TestGame.Find<ComputerPhotosList>();
        Assert.Equal(new[] { "Bella", "Rex", "Tom" }, gallery.GetComponentsInChildren<ImagePanel>().Select(p => p.Photo.Name));

        OfficeWorld.Click("Photos Delete Mode Button");
        AddOnsWorld.OpenPhoto(Boot.Resolve<PhotosDatabase>().GetPhotos().Single(p => p.Name == "Rex"));
        Assert.Equal(new[] { "Bella", "Tom" }, gallery.GetComponentsInChildren<ImagePanel>().Select(p => p.Photo.Name));
        game.AssertNoExceptions();
    }
}
