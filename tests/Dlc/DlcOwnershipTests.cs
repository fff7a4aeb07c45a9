using System.Collections.Generic;
using System.Linq;
using Player;
using Xunit;

public class DlcOwnershipTests
{
    private static readonly AnimalType[] PetsOfTheBaseGame = { AnimalType.Cat, AnimalType.Dog };

    /// <summary>What the animals to take in may be, with the base game's cats and dogs locked out (40 draws).</summary>
    private static HashSet<string> DrawnWithoutCatsAndDogs(AnimalsToTake toTake)
    {
        return new HashSet<string>(Enumerable.Range(0, 40).Select(_ => toTake.GetRandomAnimal(PetsOfTheBaseGame)?.Type ?? "none"));
    }

    /// <summary>
    /// Nothing passes a DLC check by itself: with Steam owning nothing, the animals to take in can be only the base
    /// game's (with cats and dogs left out of the draw none comes) and the shelter's offers are cats and dogs; owning
    /// the kittens and puppies add-on (and not the horses one), the draw gives kittens and puppies, and no offer is a
    /// horse.
    /// </summary>
    [Fact]
    public void DlcAnimalsToTakeInFollowTheAddOnsSteamOwns()
    {
        using (TestGame game = ShelterWorld.NewGame())
        {
            AnimalsToTake toTake = Boot.Resolve<AnimalsToTake>();
            Assert.Equal(new[] { "none" }, DrawnWithoutCatsAndDogs(toTake));
            Boot.RunFrames(300);
            Assert.NotEmpty(toTake.GetAnimals());
            Assert.All(toTake.GetAnimals(), a => Assert.Contains(a.Type, new[] { nameof(AnimalType.Cat), nameof(AnimalType.Dog) }));
            game.AssertNoExceptions();
        }

        using (TestGame game = ShelterWorld.NewGame(owned: DLCName.KittensAndPuppies))
        {
            AnimalsToTake toTake = Boot.Resolve<AnimalsToTake>();
            Assert.Equal(new HashSet<string> { nameof(AnimalType.Kitten), nameof(AnimalType.Puppy) }, DrawnWithoutCatsAndDogs(toTake));
            Boot.RunFrames(300);
            Assert.DoesNotContain(toTake.GetAnimals(), a => a.Type == nameof(AnimalType.Horse));
            game.AssertNoExceptions();
        }
    }
}
