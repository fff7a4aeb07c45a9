using System.IO;
using System.Linq;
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
    /// refused with a dialog and nothing is written); in the main menu's load panel one is deleted through its Delete
    /// button and the dialog's OK, and deleting the other is cancelled: it stays, listed.
    /// </summary>
    [Fact]
    public void HelpSavesMadeInThePauseMenuAreDeletedFromTheMainMenu()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true, tutorial: false);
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
                pause.Find("Buttons/Save As Button").GetComponent<Button>().onClick.Invoke();
                Boot.RunFrames(1);
            }
            fileName.text = name;
            panel.Find("Save Button").GetComponent<Button>().onClick.Invoke();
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

        SceneManager.LoadScene("Main Menu");
        Boot.RunFrames(3);
        SaveLoadGamePanel load = TestGame.Find<SaveLoadGamePanel>();
        load.gameObject.SetActive(true);
        Boot.RunFrames(1);
        Button delete = load.transform.Find("Delete Button").GetComponent<Button>();
        Assert.True(MainMenuScene.SelectSave(load, "first"));
        delete.onClick.Invoke();
        TestGame.Answer(true);
        Assert.False(File.Exists(Path.Combine(saves, "first.smile")));
        Assert.True(MainMenuScene.SelectSave(load, "second"));
        delete.onClick.Invoke();
        TestGame.Answer(false);
        Assert.True(File.Exists(Path.Combine(saves, "second.smile")));
        Assert.Equal(new[] { "second" }, load.GetComponentsInChildren<SaveFilePanel>().Select(p => p.SaveFileName));
        game.AssertNoExceptions();
    }
}
