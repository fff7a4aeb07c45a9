using TMPro;
using Player;
using UnityEngine;
using UnityEngine.UI;
using VisualDebug;
using Xunit;
using Zenject;

public class OwnConsoleTests
{
    /// <summary>
    /// ConsoleCommands registers its functions through RemoteFunctionOperator at Start; the
    /// console window, closed by ConsoleHandler at injection, shows one button per function when
    /// opened, a button runs its function, and the functions go away with their owner.
    /// </summary>
    [Fact]
    public void ConsoleShowsAndRunsTheFunctionsConsoleCommandsRegisters()
    {
        using TestGame world = TestGame.Clean();
        DiContainer container = OwnWorld.NewScene();
        OwnWorld.BindIdle<FundsManager>(container);
        OwnWorld.BindIdle<AnimalsToTake>(container);
        OwnWorld.BindIdle<HumansDatabase>(container);
        OwnWorld.BindIdle<MyAnimalsDataBase>(container);
        container.BindInterfacesAndSelfTo<SteamCommunicator>().FromInstance(new SteamCommunicator()).AsSingle().NonLazy();
        container.Bind<InputData>().AsSingle().NonLazy();
        int summaries = 0;
        container.Resolve<SignalBus>().Subscribe<AdoptionSummaryEvent>(() => summaries++);

        GameObject buttonPrefab = PlayerLoop.CreatePrefab("FunctionButton");
        Button prefabButton = buttonPrefab.AddComponent<Button>();
        new GameObject("Label").transform.SetParent(buttonPrefab.transform, false);
        buttonPrefab.transform.GetChild(0).gameObject.AddComponent<TextMeshProUGUI>();

        GameObject consolePrefab = PlayerLoop.CreatePrefab("Console");
        VisualConsoleUI prefabUI = consolePrefab.AddComponent<VisualConsoleUI>();
        var window = new GameObject("Window");
        window.transform.SetParent(consolePrefab.transform, false);
        Prefabs.SetField(prefabUI, "_root", window);
        Prefabs.SetField(prefabUI, "_functionsParent", window.transform);
        Prefabs.SetField(prefabUI, "_functionButtonPrefab", prefabButton);
        ConsoleHandler prefabHandler = consolePrefab.AddComponent<ConsoleHandler>();
        Prefabs.SetField(prefabHandler, "_console", prefabUI);
        GameObject console = container.InstantiatePrefab(consolePrefab);
        VisualConsoleUI ui = console.GetComponent<VisualConsoleUI>();
        Transform consoleWindow = console.transform.GetChild(0);

        GameObject commandsPrefab = PlayerLoop.CreatePrefab("ConsoleCommands");
        commandsPrefab.AddComponent<ConsoleCommands>();
        GameObject commands = container.InstantiatePrefab(commandsPrefab);
        PlayerLoop.RunFrame();

        Assert.False(ui.IsOpen);
        Assert.False(consoleWindow.gameObject.activeSelf);

        ui.ToggleConsole(true);
        Assert.True(consoleWindow.gameObject.activeSelf);
        Assert.Equal(16, consoleWindow.childCount);
        Button summary = null;
        foreach (Button button in consoleWindow.GetComponentsInChildren<Button>())
        {
            if (button.GetComponentInChildren<TMP_Text>().text == "Functions/TestSummary")
                summary = button;
        }
        Assert.NotNull(summary);
        summary.onClick.Invoke();
        Assert.Equal(1, summaries);

        Object.Destroy(commands);
        PlayerLoop.RunFrame();
        Assert.False(RemoteFunctionOperator.Instance.Call("Functions/TestSummary"));
        ui.ToggleConsole(false);
        ui.ToggleConsole(true);
        PlayerLoop.RunFrame();
        Assert.Equal(0, consoleWindow.childCount);
        Assert.Empty(world.Exceptions);
    }
}
