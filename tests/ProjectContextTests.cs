using Game.Databases.Upgrades;
using UnityEngine;
using Xunit;
using Zenject;

public class ProjectContextTests
{
    [Fact]
    public void LanguageManagerFromTheProjectContextChangesLanguage()
    {
        using TestGame clean = TestGame.Clean();

        GameObject loggerPrefab = PlayerLoop.CreatePrefab("Logger");
        ProjectContext project = ProjectContext.Create();
        ProjectContextInstaller installer = project.AddInstaller<ProjectContextInstaller>();
        installer.Logger = loggerPrefab.AddComponent<Logger>();
        installer.UIAudioClipDataBase = new UIAudioClipDataBase();
        project.Run();

        var languageManager = project.Container.Resolve<LanguageManager>();
        var signalBus = project.Container.Resolve<SignalBus>();
        Languages? changedTo = null;
        signalBus.Subscribe<LanguageChangedEvent>(e => changedTo = e.Language);

        Assert.Equal("ENGLISH", languageManager.GetString("KEY"));
        languageManager.ChangeLanguage(Languages.POLISH);

        Assert.Equal(Languages.POLISH, changedTo);
        Assert.Equal("POLISH", languageManager.GetString("KEY"));
        Assert.Equal("", languageManager.GetString("no such key"));
    }
}
