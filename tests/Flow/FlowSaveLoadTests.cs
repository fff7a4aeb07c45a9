using System.IO;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class FlowSaveLoadTests
{
    /// <summary>
    /// Job: saving (as the pause menu's save does) and loading through the main menu's load panel: funds, the shelter's
    /// name, the e-mails and the placed items come back.
    /// </summary>
    [Fact]
    public void FlowSaveThenLoadFromTheMenuBringsBackFundsNameAndPlacedItems()
    {
        using TestGame game = TestGame.New(AnimalType.Cat);
        FundsManager funds = TestGame.Find<FundsManager>();
        funds.Buy(123);
        int fundsSaved = funds.AvailableFunds;
        Boot.Resolve<SignalBus>().Fire(new UpdateShelterNameEvent("Flow Shelter"));
        Boot.Console("send_email");
        int emails = TestGame.Find<EmailsDatabase>().GetEmailsList().Count;
        Assert.NotNull(Boot.Save("flow"));
        Assert.True(File.Exists(Path.Combine(game.DataPath, "Saves", "flow.smile")));

        funds.Buy(1000);
        TestGame.ReloadFromMenu("flow");

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(fundsSaved, TestGame.Find<FundsManager>().AvailableFunds);
        Assert.Equal("Flow Shelter", TestGame.Find<ShelterNameController>().AnimalShelterName);
        Assert.Equal(emails, TestGame.Find<EmailsDatabase>().GetEmailsList().Count);
        Assert.Contains(TestGame.Find<EmailsDatabase>().GetEmailsList()[0].TopicParameters, p => p.Value == "Azor");
        // The new game's cat enclosure was saved; the load rebuilds it (and only it) from the save.
        ItemID[] buildings = Object.FindObjectsOfType<Building>().Select(b => b.GetComponent<ItemInfo>().ID).ToArray();
        Assert.Equal(new[] { ItemID.Building_CatCagesLevel1 }, buildings);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// The load panel lists only readable saves: a corrupt file is skipped with an error, a readable one is listed;
    /// a save file that is gone gives no data and an error.
    /// </summary>
    [Fact]
    public void FlowCorruptSaveIsNotListedAndAMissingOneGivesNoData()
    {
        using TestGame game = TestGame.New();
        Boot.Save("good");
        File.WriteAllText(Path.Combine(game.DataPath, "Saves", "broken.smile"), "not a save");
        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);

        SaveLoadGamePanel panel = TestGame.Find<SaveLoadGamePanel>();
        panel.gameObject.SetActive(true);
        Boot.RunFrames(1);
        string[] listed = panel.GetComponentsInChildren<SaveFilePanel>().Select(p => p.SaveFileName).ToArray();
        Assert.Equal(new[] { "good" }, listed);
        Assert.Contains(game.Errors, e => e.StartsWith("Couldn't load save file broken.smile"));

        string fileName = "";
        Assert.Null(Boot.Resolve<SaveLoadGameManager>().LoadDataGame(ref fileName, Path.Combine(game.DataPath, "Saves", "gone.smile")));
        Assert.Contains(game.Errors, e => e.StartsWith("Save file not found"));
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// Saving over a file first copies it to SavesBackup (the copy beside it in Saves is removed after a good save);
    /// SavesBackup keeps at most five copies, the oldest going first.
    /// </summary>
    [Fact]
    public void FlowSavingOverAFileKeepsABackupOfAtMostFive()
    {
        using TestGame game = TestGame.New();
        string saves = Path.Combine(game.DataPath, "Saves");
        string backups = Path.Combine(game.DataPath, "SavesBackup");

        Boot.Save("one");
        Assert.Empty(Directory.GetFiles(backups));
        Boot.Save("one");
        Assert.True(File.Exists(Path.Combine(backups, "one_copy.smile")));
        Assert.False(File.Exists(Path.Combine(saves, "one_copy.smile")));

        foreach (string name in new[] { "two", "three", "four", "five", "six" })
        {
            Boot.Save(name);
            Boot.Save(name);
        }
        string[] kept = Directory.GetFiles(backups).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        Assert.Equal(5, kept.Length);
        Assert.DoesNotContain("one_copy.smile", kept);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// Autosave: with the one-minute setting, a minute of play writes Auto_save; while saving is blocked the timer
    /// stands still and nothing is written.
    /// </summary>
    [Fact]
    public void FlowAutosaveWritesAfterTheChosenIntervalUnlessSavingIsBlocked()
    {
        using TestGame game = TestGame.New();
        string autoSave = Path.Combine(game.DataPath, "Saves", "Auto_save.smile");
        TestGame.DismissPopups();
        // The player picks "1 min" in the settings' autosave list and applies; the scene's AutoSave takes it up.
        Settings settings = TestGame.Find<Settings>();
        ((TMPro.TMP_Dropdown)Prefabs.GetField(settings, "_autoSave")).value = 1;
        settings.ApplyChanges();
        GameplaySettings gameplay = Boot.Resolve<GameplaySettings>();
        gameplay.BlockedSave.RemoveAllReason();

        float frameDelta = PlayerLoop.FrameDelta;
        try
        {
            PlayerLoop.FrameDelta = 0.25f;
            gameplay.BlockedSave.AddReason(BlockSavingReason.Delivery);
            Boot.RunFrames(300);
            Assert.False(File.Exists(autoSave));

            gameplay.BlockedSave.RemoveAllReason();
            Boot.RunFrames(200);
            Assert.False(File.Exists(autoSave));
            Boot.RunFrames(60);
            Assert.True(File.Exists(autoSave));
        }
        finally
        {
            PlayerLoop.FrameDelta = frameDelta;
        }
        Assert.Empty(game.Exceptions);
    }
}
