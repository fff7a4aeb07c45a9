using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Game.Databases.Upgrades;
using Player;
using Player.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HelpSavesTests
{
    /// <summary>
    /// Job: saves. Two games saved from the pause menu's save panel under the names typed (a name left empty is
    /// refused with a dialog and nothing is written); the main menu's load panel lists them but not a file that is no
    /// save (skipped with an error); one is deleted through its Delete button and the dialog's OK, and deleting the
    /// other is cancelled: it stays, listed.
    /// </summary>
    [Fact]
    public void HelpSavesMadeInThePauseMenuAreDeletedFromTheMainMenu()
    {
        using TestGame game = ShelterWorld.NewGame();
        string saves = Path.Combine(game.DataPath, "Saves");
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Transform pause = TestGame.Find<PauseMenu>().transform;
        Transform panel = pause.Find("Save Game Panel");
        TMP_InputField fileName = panel.Find("File Name").GetComponent<TMP_InputField>();
        foreach (string name in new[] { "", "first", "second" })
        {
            if (!panel.gameObject.activeSelf)
            {
                MenuWorld.Click("Pause Menu/Buttons/Save As Button");
                Boot.RunFrames(1);
            }
            fileName.text = name;
            MenuWorld.Click("Pause Menu/Save Game Panel/Save Button");
            if (name == "")
            {
                TestGame.Answer(true);
                Assert.False(Directory.Exists(saves) && Directory.GetFiles(saves).Length > 0);
            }
            else
            {
                Assert.True(Boot.RunUntil(() => !panel.gameObject.activeSelf, 100));
            }
        }
        Assert.True(File.Exists(Path.Combine(saves, "first.smile")));
        Assert.True(File.Exists(Path.Combine(saves, "second.smile")));

        File.WriteAllText(Path.Combine(saves, "broken.smile"), "not a save");

        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        MenuWorld.Click("Main Menu UI/Load Game Button");
        Boot.RunFrames(1);
        SaveLoadGamePanel load = TestGame.Find<SaveLoadGamePanel>();
        Assert.Equal(new[] { "first", "second" }, load.GetComponentsInChildren<SaveFilePanel>().Select(p => p.SaveFileName).OrderBy(n => n));
        Assert.Contains(game.Errors, e => e.StartsWith("Couldn't load save file broken.smile"));
        Button delete = load.transform.Find("Delete Button").GetComponent<Button>();
        Assert.True(MainMenuScene.SelectSave(load, "first"));
        OfficeWorld.Click(delete);
        TestGame.Answer(true);
        Assert.False(File.Exists(Path.Combine(saves, "first.smile")));
        Assert.True(MainMenuScene.SelectSave(load, "second"));
        OfficeWorld.Click(delete);
        TestGame.Answer(false);
        Assert.True(File.Exists(Path.Combine(saves, "second.smile")));
        Assert.Equal(new[] { "second" }, load.GetComponentsInChildren<SaveFilePanel>().Select(p => p.SaveFileName));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Job: the pause menu's saving lock. In the dog tutorial, which locks saving, a save is refused: the pause menu's
    /// Save As is locked and tells why. Past the tutorial (skipped from the console) the player puts Rex on the leash it
    /// holds and saves. Loaded back, the leash comes up into the player's hands with Rex on it, and Save As is locked
    /// until it is there; then the game saves again and the leash walks Rex to the park.
    /// </summary>
    [Fact]
    public void HelpSaveButtonsFollowTheSavingLockAndALeashLoadedInHand()
    {
        using TestGame game = TestGame.New(AnimalType.Dog, closePopups: true);
        List<SendNotificationEvent> notices = game.Record<SendNotificationEvent>();
        Assert.Null(Boot.Save("tutorial"));
        Assert.Contains(notices, n => n.NotificationInfo.TranslationKey.EndsWith("Blocksave " + BlockSavingReason.Tutorial));
        Assert.False(File.Exists(Path.Combine(game.DataPath, "Saves", "tutorial.smile")));

        Boot.Console("skip_mission");
        TestGame.DismissPopups();
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(20f, 0f, 20f));
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = rex.transform.position + new Vector3(1.5f, 0f, 0f);
        CareWorld.Take(game.Place<Leash>(ItemID.Accesories_Leash, player.transform.position + Vector3.right));
        CareWorld.Click(rex.Interaction);
        Assert.True(TestGame.RunSecondsUntil(() => !player.PickingItemUp, 10f));
        Assert.NotNull(Boot.Save("leash"));

        TestGame.ReloadFromMenu("leash");
        player = Boot.Resolve<PlayerHandle>();
        Assert.Equal(rex.Key, Assert.IsType<Leash>(player.HeldInteractable()).GetAnimal().Key);
        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.False(MenuWorld.Get<Button>("Pause Menu/Buttons/Save As Button").interactable);
        MenuWorld.Click("Pause Menu/Buttons/Resume Button");
        Boot.RunFrames(40);
        Assert.True(TestGame.RunSecondsUntil(() => !player.PickingItemUp, 10f));
        Assert.NotNull(Boot.Save("walk"));
        Assert.True(Boot.GoTo(SceneName.Park));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Saving (as the pause menu's save does) and loading through the main menu's load panel bring back the funds, the
    /// bill owed, the e-mails and the placed items (the new game's cat enclosure, rebuilt from the save, and only it), and
    /// the poop on the floor: a cat's (three droppings) and one of a single dropping.
    /// </summary>
    [Fact]
    public void HelpSavedGameLoadedFromTheMenuBringsBackFundsBillsEmailsAndPlacedItems()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        Assert.True(OfficeWorld.RunGameTimeUntil(() => funds.Remittance > 0));
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(-2f, 0f, 4f), needs: 90f));
        tom.InternalState.SetState(5f, AnimalNeedType.Bladder);
        game.Place<Poop>(ItemID.Other_Poop, new Vector3(0f, 0f, -2f));
        Assert.True(TestGame.RunSecondsUntil(() => Droppings().SequenceEqual(new[] { 1, 3 }), 90f));
        // The idle player is away from the keyboard, which holds back a grant that falls due: the player moves, so one
        // due comes in now rather than just after the load.
        InputSystemDriver.Press("<Keyboard>/w");
        Boot.RunFrames(3);
        InputSystemDriver.Release("<Keyboard>/w");
        Boot.RunFrames(1);
        int fundsSaved = funds.AvailableFunds, owed = funds.Remittance;
        Boot.Console("send_email");
        int emails = Boot.Resolve<EmailsDatabase>().GetEmailsList().Count;
        Assert.NotNull(Boot.Save("flow"));
        Assert.True(File.Exists(Path.Combine(game.DataPath, "Saves", "flow.smile")));

        funds.Buy(1000);
        TestGame.ReloadFromMenu("flow");

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal((fundsSaved, owed), (Boot.Resolve<FundsManager>().AvailableFunds, Boot.Resolve<FundsManager>().Remittance));
        Assert.Equal(emails, Boot.Resolve<EmailsDatabase>().GetEmailsList().Count);
        Assert.Contains(Boot.Resolve<EmailsDatabase>().GetEmailsList()[0].TopicParameters, p => p.Value == "Azor");
        ItemID[] buildings = Object.FindObjectsOfType<Building>().Select(b => b.GetComponent<ItemInfo>().ID).ToArray();
        Assert.Equal(new[] { ItemID.Building_CatCagesLevel1 }, buildings);
        Assert.Equal(new[] { 1, 3 }, Droppings());
        game.AssertNoExceptions();
    }

    /// <summary>The droppings of each poop in the scene (its pile and the ones on it), fewest first.</summary>
    private static int[] Droppings() => Object.FindObjectsOfType<Poop>().Select(p => p.GetComponentsInChildren<Knife.HDRPOutline.Core.OutlineObject>().Length).OrderBy(n => n).ToArray();

    /// <summary>
    /// A file in the saves folder, named like a save, that holds an object of a type from outside the game: the main
    /// menu's load panel does not build that object, reports the file corrupted and does not list it.
    /// </summary>
    [Fact]
    public void HelpASaveHoldingAForeignTypeIsReportedCorruptedWithoutBuildingIt()
    {
        string dataPath = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dataPath, "Saves"));
        using (FileStream file = File.Create(Path.Combine(dataPath, "Saves", "foreign.smile")))
        {
            new BinaryFormatter().Serialize(file, new ForeignObject());
        }
        ForeignObject.Built = false;

        using TestGame game = TestGame.Menu(dataPath);
        List<SendNotificationEvent> notes = game.Record<SendNotificationEvent>();
        MenuWorld.Click("Main Menu UI/Load Game Button");
        Boot.RunFrames(1);
        Assert.False(ForeignObject.Built);
        Assert.Contains(notes, n => n.NotificationInfo.TranslationKey == TestGame.TranslationKey<string>("SaveFileCorrupted"));
        Assert.Empty(TestGame.Find<SaveLoadGamePanel>().GetComponentsInChildren<SaveFilePanel>());
        game.AssertNoExceptions();
    }

    /// <summary>A type from outside the game; building it from a file runs its own code, which sets Built.</summary>
    [System.Serializable]
    private sealed class ForeignObject
    {
        public static bool Built;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) => Built = true;
    }

    /// <summary>
    /// Saving over a file first copies it to SavesBackup (the copy beside it in Saves is removed after a good save);
    /// SavesBackup keeps at most five copies, the oldest going first.
    /// </summary>
    [Fact]
    public void HelpSavingOverAFileKeepsABackupOfAtMostFive()
    {
        using TestGame game = ShelterWorld.NewGame();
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
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A save the file system refuses (a name with a slash, whose folder does not exist) writes nothing, and the next
    /// save is written.
    /// </summary>
    [Fact]
    public void HelpAFailedSaveDoesNotStopTheNextOne()
    {
        using TestGame game = ShelterWorld.NewGame();
        string saves = Path.Combine(game.DataPath, "Saves");
        Boot.Save("12/05");
        Assert.False(File.Exists(Path.Combine(saves, "12", "05.smile")));
        Boot.Save("next");
        Assert.True(File.Exists(Path.Combine(saves, "next.smile")));
    }

    /// <summary>
    /// Autosave: with "1 min" picked in the settings' autosave list and applied, a minute of play writes Auto_save; while
    /// saving is blocked (the player holds an animal) the timer stands still and nothing is written.
    /// </summary>
    [Fact]
    public void HelpAutosaveWritesAfterTheChosenIntervalUnlessSavingIsBlocked()
    {
        using TestGame game = ShelterWorld.NewGame();
        string autoSave = Path.Combine(game.DataPath, "Saves", "Auto_save.smile");
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 2f), needs: 90f);
        MenuWorld.OpenSettings();
        MenuWorld.Get<TMP_Dropdown>("Settings/Content/autoSave").value = 1;
        MenuWorld.Click("Settings/Content/Apply Button");
        MenuWorld.CloseSettings();
        CareWorld.Take(tom.Interaction);

        float frameDelta = PlayerLoop.FrameDelta;
        try
        {
            PlayerLoop.FrameDelta = 0.25f;
            Boot.RunFrames(300);
            Assert.False(File.Exists(autoSave));

            CareWorld.PutInto(tom.Interaction, CareWorld.Cages(ModuleFunctionType.CatCage)[0]);
            Boot.RunFrames(200);
            Assert.False(File.Exists(autoSave));
            Boot.RunFrames(60);
            Assert.True(File.Exists(autoSave));
        }
        finally
        {
            PlayerLoop.FrameDelta = frameDelta;
        }
        game.AssertNoExceptions();
    }
}
