using System.Collections.Generic;
using Steamworks;
using Player;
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
        using TestGame world = TestGame.Clean();
        DiContainer container = OwnWorld.NewScene();
        OwnWorld.BindIdle<Logger>(container);
        container.BindInterfacesAndSelfTo<GameplaySettings>().FromInstance(new GameplaySettings()).AsSingle().NonLazy();

        var achievements = ScriptableObject.CreateInstance<AchievmentsInstaller>();
        achievements.AchievmentManager = new AchievmentManager { Achievments = new List<AchievmentAction>() };
        achievements.SteamStatsManager = new SteamStatsManager { Stats = new List<SteamStat>() };
        achievements.SteamCommunicator = new SteamCommunicator();
        achievements.SteamAppIDHandler = new SteamAppIDHandler();
        container.Inject(achievements);
        achievements.InstallBindings();

        var horses = new DLC();
        Prefabs.SetField(horses, "_dlcName", DLCName.Horses);
        Prefabs.SetField(horses, "_appID", new AppId_t(4242));
        var photographer = new DLC();
        Prefabs.SetField(photographer, "_dlcName", DLCName.Photographer);
        Prefabs.SetField(photographer, "_builtIn", true);
        var dlcManager = new DLCManager();
        Prefabs.SetField(dlcManager, "DLCs", new[] { horses, photographer });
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
            Assert.Empty(world.Exceptions);
        }
        finally
        {
            SteamApps.SetDlcOwnedForTests(new AppId_t(4242), false);
        }
    }
}
