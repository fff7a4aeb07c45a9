using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Zenject;

public class BuildInputTests
{
    [Fact]
    public void BuildEscapeKeyReachesThePauseMenu()
    {
        using TestGame game = BuildWorld.NewGame();
        PauseMenu pause = TestGame.Find<PauseMenu>();
        Boot.RunFrames(2);
        Assert.Equal(ActionMap.Player, Boot.Resolve<InputData>().ActionMap);

        InputSystemDriver.Tap("<Keyboard>/escape");
        Boot.RunFrames(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Boot.Resolve<GameTimeController>().PausedByThis(pause));
        Assert.Equal(ActionMap.UI, Boot.Resolve<InputData>().ActionMap);
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void BuildRebindInteractIsSavedAndRestored()
    {
        string dataPath;
        using (TestGame game = BuildWorld.NewGame())
        {
            dataPath = game.DataPath;
            DiContainer container = Boot.Resolve<DiContainer>();
            InputAction interact = Boot.Resolve<InputController>().PlayerInput.actions.FindAction("Player/Interact");
            RebindButton button = BuildWorld.RebindPanel(container, interact);
            Boot.RunFrames(2);
            Assert.Equal("Left Button", button.Text.text);

            // A number key belongs to the equipment slots: the rebind is cancelled and the binding kept.
            button.Button.onClick.Invoke();
            Assert.Equal("Waiting for key", button.Text.text);
            InputSystemDriver.Tap("<Keyboard>/1");
            Boot.RunFrames(30);
            Assert.Equal("<Mouse>/leftButton", interact.bindings[0].effectivePath);
            Assert.True(button.Button.interactable);

            button.Button.onClick.Invoke();
            InputSystemDriver.Tap("<Keyboard>/e");
            Boot.RunFrames(30);
            Assert.Equal("<Keyboard>/e", interact.bindings[0].effectivePath);
            Assert.Equal("E", button.Text.text);

            // The settings' Apply saves the overrides; Unity writes PlayerPrefs to disk when the game quits.
            Object.FindObjectOfType<Settings>().ApplyChanges();
            Assert.Contains("<Keyboard>/e", PlayerPrefs.GetString("Rebinds2"));
            PlayerPrefs.Save();
            Assert.Empty(game.Exceptions);
        }

        using (TestGame game = BuildWorld.NewGame(AnimalType.Cat, dataPath))
        {
            BuildInputProbe probe = new GameObject("Probe").AddComponent<BuildInputProbe>();
            probe.Input = Boot.Resolve<InputData>();
            InputSystemDriver.Tap("<Keyboard>/e");
            Boot.RunFrames(2);
            Assert.Equal(1, probe.InteractionPresses);
            InputSystemDriver.Tap("<Mouse>/leftButton");
            Boot.RunFrames(2);
            Assert.Equal(1, probe.InteractionPresses);
            Assert.Empty(game.Exceptions);
        }
    }
}
