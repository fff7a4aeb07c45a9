using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameFromTheMenuReachesMainAndTheConsoleAnswers()
    {
        Boot.Shutdown();
        Application.SetPersistentDataPath(Directory.CreateTempSubdirectory().FullName);
        int exceptions = 0;
        Application.LogCallback onLog = (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions++; };
        Application.logMessageReceived += onLog;
        try
        {
            Boot.Start();
            Assert.NotNull(Boot.LoadMainMenu());
            Assert.True(Boot.NewGame(AnimalType.Cat));
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.NotNull(Boot.Resolve<FundsManager>());

            Assert.Contains("CleaningTools_Broom", Boot.Console("show_items_id"));
            Assert.NotEqual("", Boot.Console("difficulty").Trim());
            Assert.Equal(0, exceptions);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
            Boot.Shutdown();
        }
    }
}
