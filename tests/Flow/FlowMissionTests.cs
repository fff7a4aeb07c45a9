using Game.Databases.Upgrades;
using Player;
using Xunit;
using Zenject;

public class FlowMissionTests
{
    /// <summary>
    /// Job: the starting (cat) tutorial. Its first task is done by its PlayerAction and not by another action; the
    /// progress is what a save records; skipping the mission moves on to the next one of the cat list.
    /// </summary>
    [Fact]
    public void FlowStartingMissionTaskProgressesOnItsActionAndSkipMovesOn()
    {
        // The scene's StartCorrectMission starts the cat chain in the scene's MissionController for a new game.
        using TestGame game = TestGame.New(AnimalType.Cat);
        SignalBus bus = Boot.Resolve<SignalBus>();
        TestGame.DismissPopups();

        MissionSave save = Progress();
        Assert.Equal(nameof(MissionType.CatMission), save.MissionType);
        Assert.Equal(0, save.MissionIndex);
        Assert.Equal(0, save.TaskIndex);
        Assert.Empty(save.DoneTasksIndex);

        bus.Fire(new PassActionEvent { Action = PlayerAction.StartedNewGame });
        bus.Fire(new PassActionEvent { Action = PlayerAction.EnterPetsToTakeIn });
        Boot.RunFrames(3);
        save = Progress();
        Assert.Equal(1, save.TaskIndex);
        Assert.Equal(new[] { 0 }, save.DoneTasksIndex);

        Assert.Contains("> skip_mission", Boot.Console("skip_mission"));
        Assert.Equal(0, Progress().MissionIndex);
        TestGame.DismissPopups();
        Boot.RunFrames(200);
        save = Progress();
        Assert.Equal(nameof(MissionType.CatMission), save.MissionType);
        Assert.Equal(1, save.MissionIndex);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>What a save would record of the missions (the tutorial locks saving itself), gathered as the game gathers a save.</summary>
    private static MissionSave Progress() => Boot.Resolve<SaveLoadGameManager>().GetSpecialSaveData().MissionSave;
}
