using TMPro;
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
        DiContainer container = OwnWorld.NewScene();
        container.Bind<FundsManager>().FromInstance(OwnWorld.Idle<FundsManager>()).AsSingle().NonLazy();
        container.Bind<AnimalsToTake>().FromInstance(OwnWorld.Idle<AnimalsToTake>()).AsSingle().NonLazy();
        container.Bind<HumansDatabase>().FromInstance(OwnWorld.Idle<HumansDatabase>()).AsSingle().NonLazy();
        container.Bind<MyAnimalsDataBase>().FromInstance(OwnWorld.Idle<MyAnimalsDataBase>()).AsSingle().NonLazy();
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
        OwnWorld.SetSerialized(prefabUI, "_root", window);
        OwnWorld.SetSerialized(prefabUI, "_functionsParent", window.transform);
        OwnWorld.SetSerialized(prefabUI, "_functionButtonPrefab", prefabButton);
        ConsoleHandler prefabHandler = consolePrefab.AddComponent<ConsoleHandler>();
        OwnWorld.SetSerialized(prefabHandler, "_console", prefabUI);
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
        Assert.Empty(OwnWorld.Exceptions);
    }
}
