using Game.Databases.Upgrades;
using Player;
using Xunit;

public class AnimalsSaveLoadTests
{
    /// <summary>
    /// Saving the game (MyAnimalsDataBase writes its animals on SaveGameEvent) and loading it from the menu brings
    /// back each animal with its name, key, type, needs, general status, disease, its broken bone with the bandage on it,
    /// and the player's own adoption of it.
    /// </summary>
    [Fact]
    public void AnimalsSavedGameBringsBackTheAnimalWithItsState()
    {
        using TestGame game = ShelterWorld.NewGame();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        AnimalInternalState state = tom.InternalState;
        state.SetState(33f, AnimalNeedType.Hunger);
        state.SetState(44f, AnimalNeedType.Thirst);
        state.SetState(55f, AnimalNeedType.Fun);
        state.SetState(66f, AnimalNeedType.Bladder);
        state.SetState(77f, AnimalNeedType.Hygiene);
        state.SetState(2500f, AnimalNeedType.GeneralStatus);
        tom.DiseasesController.AddDisease(Diseases.Wound, false);
        tom.Breaks.Initialize(true); // as the carrier lets out an animal with a broken limb
        tom.Breaks.NearestBreak(tom.transform.position, HealingBreakState.Broken).BandageBone(); // the bandage's end
        int[] broken = tom.Breaks.GetBreaksIDs();
        Boot.Resolve<PlayerAdoptionsManager>().AdoptAnimal(tom);
        string key = tom.Key;
        float health = state.Health;
        Assert.NotNull(Boot.Save("animals"));

        TestGame.ReloadFromMenu("animals");

        MyAnimalsDataBase animals = Boot.Resolve<MyAnimalsDataBase>();
        Assert.Equal(1, animals.GetAnimalsCount());
        AnimalInfo loaded = animals.GetAnimalByKey(key);
        Assert.NotNull(loaded);
        Assert.NotSame(tom, loaded);
        Assert.Equal(("Tom", AnimalType.Cat), (loaded.Name, loaded.Type));
        AnimalInternalState after = loaded.InternalState;
        Assert.InRange(after.Hunger, 32f, 33f);
        Assert.InRange(after.Thirst, 43f, 44f);
        Assert.InRange(after.Fun, 54f, 55f);
        Assert.InRange(after.Bladder, 65f, 66f);
        Assert.InRange(after.Hygiene, 76f, 77f);
        Assert.InRange(after.GeneralStatusPoints, 2450f, 2550f);
        Assert.InRange(after.Health, health - 1f, health);
        Assert.NotNull(loaded.DiseasesController.GetDiseaseOfType(Diseases.Wound));
        Assert.Equal(broken, loaded.Breaks.GetBreaksIDs());
        Assert.Equal(broken, loaded.Breaks.GetBandagedIDs());
        Assert.False(loaded.Breaks.HasBrokenBone());
        Assert.True(Boot.Resolve<PlayerAdoptionsManager>().IsAnimalPlayerAdopted(loaded));
        game.AssertNoExceptions();
    }
}
