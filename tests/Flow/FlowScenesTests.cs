using System.Linq;
using Game.Databases.Upgrades;
using Player;
using Player.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowScenesTests
{
    /// <summary>
    /// Job: `--goto horse`. With no horse mounted the trip is refused; the mounted horse ridden into the horse yard's
    /// zone (its question answered OK) saves on the way out and reaches the horse map, which carries the shelter's save
    /// and rides the horse.
    /// </summary>
    [Fact]
    public void FlowGoToHorseRidesTheMountedHorseToTheMap()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        AnimalInfo horse = game.Spawn(AnimalType.Horse, "Storm", new Vector3(30f, 0f, 30f));
        Assert.False(Boot.GoTo(SceneName.HorseRiding));
        Assert.StartsWith("No horse is mounted", game.Errors.Last());

        game.Mount(horse);
        Boot.Resolve<FundsManager>().Buy(77);
        int funds = Boot.Resolve<FundsManager>().AvailableFunds;
        Assert.True(Boot.GoTo(SceneName.HorseRiding));
        Assert.Equal("Free Run Horse Map", SceneManager.GetActiveScene().name);
        HorseRidingSceneManager riding = Boot.Resolve<HorseRidingSceneManager>();
        Assert.Equal(funds, riding.SaveData.FundsSave.AvailableFunds);
        Assert.Equal(horse.Key, riding._mountedAnimal.Key);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Job: `--goto park`. With two dogs and neither on the leash the trip is refused; the player puts the second on the
    /// leash, and while the leash comes up into the hand (saving locked) the park zone's OK gives a notice instead and
    /// the trip is refused; once it is in the hand, that dog, walked into the zone, goes to the park, and GoToPark hands
    /// the park the shelter's photos.
    /// </summary>
    [Fact]
    public void FlowGoToParkWalksTheDogOnTheLeashThere()
    {
        using TestGame game = ShelterWorld.NewGame();
        game.Spawn(AnimalType.Dog, "Rex", new Vector3(20f, 0f, 20f));
        AnimalInfo max = game.Spawn(AnimalType.Dog, "Max", new Vector3(24f, 0f, 20f));
        Assert.False(Boot.GoTo(SceneName.Park));
        Assert.StartsWith("No dog is on the leash", game.Errors.Last());

        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        player.transform.position = max.transform.position + new Vector3(1.5f, 0f, 0f);
        CareWorld.Take(game.Place<Leash>(ItemID.Accesories_Leash, player.transform.position + Vector3.right));
        CareWorld.Click(max.Interaction);
        TestGame.RunSeconds(1f);
        Assert.False(Boot.GoTo(SceneName.Park));
        Assert.StartsWith("Saving is locked", game.Errors.Last());
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        Assert.True(TestGame.RunSecondsUntil(() => !Boot.Resolve<GameplaySettings>().BlockedSave.Locked, 10f));
        Assert.True(Boot.GoTo(SceneName.Park));
        ParkManager park = Boot.Resolve<ParkManager>();
        Assert.Equal(max.Key, park.SaveData.ParkSaveInfo.AnimalTakenIntoPark.Key);
        Assert.NotNull(park.PhotoSaveDatas);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// The horses add-on gate: not owned by default, so a save is no horse save and lists only the base game; once
    /// Steam says it is owned, a save is a horse save that names it; without it again, the menu's load panel marks
    /// that save incompatible, its entry showing the Horses mark, and its Load button does nothing, while the plain save
    /// still loads.
    /// </summary>
    [Fact]
    public void FlowHorseAddOnGateDecidesHorseSavesAndWhatTheMenuLoads()
    {
        string dataPath;
        using (TestGame game = ShelterWorld.NewGame())
        {
            dataPath = game.DataPath;
            DLCManager dlcs = Boot.Resolve<DLCManager>();
            Assert.False(dlcs.IsDLCAvailable(DLCName.Horses));
            SaveData plain = Boot.Save("plain");
            Assert.False(plain.IsHorseSave);
            Assert.Equal(new[] { (int)DLCName.Basic }, plain.Dlc);
        }

        using (TestGame game = ShelterWorld.NewGame(AnimalType.Cat, dataPath, DLCName.Horses))
        {
            Assert.True(Boot.Resolve<DLCManager>().IsDLCAvailable(DLCName.Horses));
            SaveData withHorses = Boot.Save("horses");
            Assert.True(withHorses.IsHorseSave);
            Assert.Contains((int)DLCName.Horses, withHorses.Dlc);
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            MenuWorld.Click("Main Menu UI/Load Game Button");
            Boot.RunFrames(1);
            SaveLoadGamePanel panel = TestGame.Find<SaveLoadGamePanel>();
            SaveFilePanel[] files = panel.GetComponentsInChildren<SaveFilePanel>();
            Assert.True(files.Single(f => f.SaveFileName == "horses").NotCompatible);
            Assert.False(files.Single(f => f.SaveFileName == "plain").NotCompatible);
            Assert.True(files.Single(f => f.SaveFileName == "horses").transform.Find("DLC Blockade/Horses").gameObject.activeInHierarchy);
            Assert.False(files.Single(f => f.SaveFileName == "plain").transform.Find("DLC Blockade").gameObject.activeSelf);

            Assert.True(MainMenuScene.SelectSave(panel, "horses"));
            MainMenuScene.ClickLoad(panel);
            Boot.RunFrames(30);
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);

            Assert.True(Boot.LoadGame("plain"));
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Empty(game.Exceptions);
            Assert.Empty(game.Errors);
        }
    }
}
