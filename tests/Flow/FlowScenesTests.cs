using System.Linq;
using Player;
using Player.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowScenesTests
{
    /// <summary>
    /// Job: the trip to the horse map, through the game's scene manager, which saves on the way out: the horse map
    /// gets the shelter's save to carry (returning needs a mounted horse, see the Dlc tests).
    /// </summary>
    [Fact]
    public void FlowTripToTheHorseMapCarriesTheShelterAlong()
    {
        using TestGame game = TestGame.New();
        TestGame.Find<FundsManager>().Buy(77);
        int funds = TestGame.Find<FundsManager>().AvailableFunds;

        Assert.True(Boot.GoTo(SceneName.HorseRiding));
        Assert.Equal("Free Run Horse Map", SceneManager.GetActiveScene().name);
        Assert.Equal(funds, Boot.Resolve<HorseRidingSceneManager>().SaveData.FundsSave.AvailableFunds);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// The horses add-on gate: not owned by default, so a save is no horse save and lists only the base game; once
    /// Steam says it is owned, a save is a horse save that names it; without it again, the menu's load panel marks
    /// that save incompatible and its Load button does nothing, while the plain save still loads.
    /// </summary>
    [Fact]
    public void FlowHorseAddOnGateDecidesHorseSavesAndWhatTheMenuLoads()
    {
        string dataPath;
        using (TestGame game = TestGame.New())
        {
            dataPath = game.DataPath;
            DLCManager dlcs = Boot.Resolve<DLCManager>();
            Assert.False(dlcs.IsDLCAvailable(DLCName.Horses));
            SaveData plain = Boot.Save("plain");
            Assert.False(plain.IsHorseSave);
            Assert.Equal(new[] { (int)DLCName.Basic }, plain.Dlc);
        }

        using (TestGame game = TestGame.New(AnimalType.Cat, dataPath, owned: DLCName.Horses))
        {
            Assert.True(Boot.Resolve<DLCManager>().IsDLCAvailable(DLCName.Horses));
            SaveData withHorses = Boot.Save("horses");
            Assert.True(withHorses.IsHorseSave);
            Assert.Contains((int)DLCName.Horses, withHorses.Dlc);
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            SaveLoadGamePanel panel = TestGame.Find<SaveLoadGamePanel>();
            panel.gameObject.SetActive(true);
            Boot.RunFrames(1);
            SaveFilePanel[] files = panel.GetComponentsInChildren<SaveFilePanel>();
            Assert.True(files.Single(f => f.SaveFileName == "horses").NotCompatible);
            Assert.False(files.Single(f => f.SaveFileName == "plain").NotCompatible);

            Assert.True(MainMenuScene.SelectSave(panel, "horses"));
            MainMenuScene.ClickLoad(panel);
            Boot.RunFrames(30);
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);

            Assert.True(Boot.LoadGame("plain"));
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Empty(game.Exceptions);
        }
    }
}
