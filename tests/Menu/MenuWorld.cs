using UnityEngine;
using UnityEngine.UI;

/// <summary>What the Menu tests do in the scenes: find a shown control by its path and click it.</summary>
internal static class MenuWorld
{
    /// <summary>The T on the active object at that path ("Root/Child/..."), as the player sees it.</summary>
    public static T Get<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        Xunit.Assert.True(go != null, "Nothing shown at " + path);
        return go.GetComponent<T>();
    }

    /// <summary>Clicks the shown Button at that path (refused unless it is interactable).</summary>
    public static void Click(string path)
    {
        Button button = Get<Button>(path);
        Xunit.Assert.True(button.IsInteractable(), path + " is not interactable");
        button.onClick.Invoke();
    }

    /// <summary>Opens the settings panel by its button (the main menu's, or in a game the pause menu's, which Escape opens); then a frame.</summary>
    public static void OpenSettings()
    {
        if (Object.FindObjectOfType<PauseMenu>() != null)
        {
            UnityEngine.InputSystem.InputSystemDriver.Tap("<Keyboard>/escape");
            Player.Boot.RunFrames(2);
        }
        Click(Object.FindObjectOfType<PauseMenu>() != null ? "Pause Menu/Buttons/Settings Button" : "Main Menu UI/Settings Button");
        Player.Boot.RunFrames(1);
    }

    /// <summary>
    /// Turns the introduction missions off before a new game as the player does: the settings opened, the gameplay
    /// customisation window's missions toggle unticked, its Save, the settings closed.
    /// </summary>
    public static void TurnMissionsOff()
    {
        OpenSettings();
        ShelterWorld.Click(Get<Toggle>("Settings/Content/Gameplay Customization/showMissions"));
        Click("Settings/Content/Gameplay Customization/Save Button");
        CloseSettings();
    }

    /// <summary>Closes the settings panel by its Cancel (its Hide clip closes it) and, in a game, resumes it.</summary>
    public static void CloseSettings()
    {
        Click("Settings/Content/Cancel Button");
        Player.Boot.RunFrames(30);
        if (Object.FindObjectOfType<PauseMenu>() != null)
        {
            Click("Pause Menu/Buttons/Resume Button");
            Player.Boot.RunFrames(40);
        }
    }
}
