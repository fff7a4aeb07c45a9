using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class FlowGameTimeTests
{
    /// <summary>
    /// Job: game time. A popup pauses time (scale 0, the popup counted as a pauser); time runs again only when every
    /// caller that paused has released it, and a caller that never paused cannot release it for another.
    /// </summary>
    [Fact]
    public void FlowTimeStopsWhilePausedAndRunsOnlyWhenEveryPauserReleases()
    {
        using TestGame game = TestGame.New();
        GameTimeController time = TestGame.Find<GameTimeController>();
        PopupSystem popups = TestGame.Find<PopupSystem>();
        Assert.True(Boot.RunUntil(() => time.TimeIsStopped(), 600));
        Assert.True(time.PausedByThis(popups));
        Assert.Equal(0f, Time.timeScale);

        SignalBus bus = Boot.Resolve<SignalBus>();
        Component other = TestGame.Find<MissionCanvas>();
        bus.Fire(new PauseEvent { PauseGame = true, caller = other });
        TestGame.DismissPopups();
        Assert.False(time.PausedByThis(popups));
        Assert.True(time.TimeIsStopped());

        bus.Fire(new PauseEvent { PauseGame = false, caller = TestGame.Find<FundsManager>() });
        Assert.True(time.TimeIsStopped());

        float before = Time.time;
        Boot.RunFrames(5);
        Assert.Equal(before, Time.time);

        bus.Fire(new PauseEvent { PauseGame = false, caller = other });
        Assert.False(time.TimeIsStopped());
        Assert.Equal(1f, Time.timeScale);
        Boot.RunFrames(5);
        Assert.True(Time.time > before);
        Assert.Empty(game.Exceptions);
    }
}
