using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class BuildPhotoTests
{
    [Fact]
    public void BuildPhotoIsSavedAsPngWithTheGameAndLoadedBack()
    {
        string dataPath;
        string key;
        using (TestGame game = BuildWorld.NewGame())
        {
            dataPath = game.DataPath;
            // What the camera sends to the computer after a shot (CameraInfo.SendToDatabase).
            Texture2D shot = new Texture2D(4, 2, TextureFormat.RGBA32, false);
            shot.SetPixel(1, 1, Color.red);
            shot.Apply();
            PhotoInfo photo = new PhotoInfo { photo = UnityEngine.Object.Instantiate(shot), ComputerVisible = true, Key = Guid.NewGuid().ToString(), TimeOfMaking = DateTime.Now };
            Boot.Resolve<PhotosDatabase>().AddPhoto(photo);
            key = photo.Key;

            Assert.NotNull(Boot.Save("photo save"));
            string file = Path.Combine(dataPath, "photo save", key);
            Assert.True(TestGame.RunUntilWritten(file));
            byte[] png = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            Assert.Empty(game.Exceptions);
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.True(Boot.LoadGame("photo save"));
            Boot.RunFrames(5);
            PhotoInfo loaded = Boot.Resolve<PhotosDatabase>().GetPhotoByKey(key);
            Assert.NotNull(loaded);
            Assert.Equal(4, loaded.photo.width);
            Assert.Equal(2, loaded.photo.height);
            Assert.Equal(Color.red, loaded.photo.GetPixel(1, 1));
            Assert.Empty(game.Exceptions);
        }
    }
}

public class BuildPhotographerGateTests
{
    [Fact]
    public void BuildPhotographerBuyEntryNeedsTheAddOn()
    {
        Assert.False(PhotoStudioEntryShown());
        Assert.True(PhotoStudioEntryShown(DLCName.Photographer));
    }

    /// <summary>Boots (the add-ons named owned), enters build mode and adds a buy entry for a photographer add-on building; is it shown?</summary>
    private static bool PhotoStudioEntryShown(params DLCName[] owned)
    {
        using TestGame game = BuildWorld.NewGame(owned: owned);
        Zenject.DiContainer container = Boot.Resolve<Zenject.DiContainer>();
        BuildWorld.EnterBuildMode(container);
        Placeable studio = BuildWorld.PlaceablePrefab("Photo Studio", 500);
        Prefabs.SetField(studio.Info, "<DLC>k__BackingField", DLCName.Photographer);
        BuildModeBuyButton entry = BuildWorld.BuyButton(container, studio);
        Boot.RunFrames(2);
        Assert.Empty(game.Exceptions);
        Assert.Equal(entry.gameObject.activeSelf, entry.ItemInfo != null);
        return entry.gameObject.activeSelf;
    }
}
