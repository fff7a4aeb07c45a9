using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;
using Zenject;

public class OwnDlcTests
{
    /// <summary>
    /// DLCManager asks Steam through SteamCommunicator: an add-on is not owned by default, owned
    /// once Steam says so (taken at the next Initialize), and a built-in one needs no Steam answer.
    /// </summary>
    [Fact]
    public void AddOnIsOwnedOnlyWhenSteamSaysSo()
    {
        DiContainer container = OwnWorld.NewScene();
        container.Bind<Logger>().FromInstance(OwnWorld.Idle<Logger>()).AsSingle().NonLazy();
        container.BindInterfacesAndSelfTo<GameplaySettings>().FromInstance(new GameplaySettings()).AsSingle().NonLazy();

        var achievements = ScriptableObject.CreateInstance<AchievmentsInstaller>();
        achievements.AchievmentManager = new AchievmentManager { Achievments = new List<AchievmentAction>() };
        achievements.SteamStatsManager = new SteamStatsManager { Stats = new List<SteamStat>() };
        achievements.SteamCommunicator = new SteamCommunicator();
        achievements.SteamAppIDHandler = new SteamAppIDHandler();
        container.Inject(achievements);
        achievements.InstallBindings();

        var horses = new DLC();
        OwnWorld.SetSerialized(horses, "_dlcName", DLCName.Horses);
        OwnWorld.SetSerialized(horses, "_appID", new AppId_t(4242));
        var photographer = new DLC();
        OwnWorld.SetSerialized(photographer, "_dlcName", DLCName.Photographer);
        OwnWorld.SetSerialized(photographer, "_builtIn", true);
        var dlcManager = new DLCManager();
        OwnWorld.SetSerialized(dlcManager, "DLCs", new[] { horses, photographer });
        var dlcInstaller = ScriptableObject.CreateInstance<DLCInstaller>();
        dlcInstaller.DLCManager = dlcManager;
        container.Inject(dlcInstaller);
        dlcInstaller.InstallBindings();
        container.ResolveRoots();
        PlayerLoop.RunFrame();

        DLCManager dlcs = container.Resolve<DLCManager>();
        try
        {
            Assert.True(SteamManager.Initialized);
            Assert.False(dlcs.IsDLCAvailable(DLCName.Horses));
            Assert.True(dlcs.IsDLCAvailable(DLCName.Photographer));
            Assert.True(dlcs.IsDLCAvailable(DLCName.Basic));

            SteamApps.SetDlcOwnedForTests(new AppId_t(4242), true);
            dlcs.Dispose();
            dlcs.Initialize();
            Assert.True(dlcs.IsDLCAvailable(DLCName.Horses));
            Assert.Equal(2, dlcs.AvailableDLCs.Count);
            Assert.Empty(OwnWorld.Exceptions);
        }
        finally
        {
            SteamApps.SetDlcOwnedForTests(new AppId_t(4242), false);
        }
    }
}
