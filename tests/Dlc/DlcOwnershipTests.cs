using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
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
    /// Nothing passes a DLC check by itself: with Steam owning nothing, only the base game is available, no kitten,
    /// puppy or horse comes to take in, and a save records only the base game and is no horse save.
    /// </summary>
    [Fact]
    public void DlcAddOnsStayLockedUnlessSteamOwnsThem()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true);
        DLCManager dlcs = Boot.Resolve<DLCManager>();
        Assert.Equal(new[] { DLCName.Basic }, dlcs.AvailableDLCs.Select(d => d.DLCName));
        Assert.False(dlcs.IsDLCAvailable(DLCName.Horses));
        Assert.False(dlcs.IsDLCAvailable(DLCName.KittensAndPuppies));
        Assert.False(dlcs.IsDLCAvailable(DLCName.Photographer));

        AnimalsToTake toTake = Boot.Resolve<AnimalsToTake>();
        Assert.Equal(new[] { "none" }, DrawnWithoutCatsAndDogs(toTake));
        Boot.RunFrames(300);
        Assert.All(toTake.GetAnimals(), a => Assert.Contains(a.Type, new[] { nameof(AnimalType.Cat), nameof(AnimalType.Dog) }));

        SaveData save = Boot.Save("base");
        Assert.False(save.IsHorseSave);
        Assert.Equal(new[] { (int)DLCName.Basic }, save.Dlc);
        Assert.Empty(game.Exceptions);
    }

    /// <summary>
    /// Owning the kittens and puppies DLC (and not the horses one) lets kittens and puppies come to take in, never
    /// a horse; a kitten taken in arrives through the van's carrier into the shelter's animals.
    /// </summary>
    [Fact]
    public void DlcKittensAndPuppiesComeWithTheirDlcOnly()
    {
        using TestGame game = TestGame.New(AnimalType.Cat, closePopups: true, owned: DLCName.KittensAndPuppies);
        DLCManager dlcs = Boot.Resolve<DLCManager>();
        Assert.True(dlcs.IsDLCAvailable(DLCName.KittensAndPuppies));
        Assert.False(dlcs.IsDLCAvailable(DLCName.Horses));

        AnimalsToTake toTake = Boot.Resolve<AnimalsToTake>();
        Assert.Equal(new HashSet<string> { nameof(AnimalType.Kitten), nameof(AnimalType.Puppy) }, DrawnWithoutCatsAndDogs(toTake));
        Boot.RunFrames(300);
        Assert.DoesNotContain(toTake.GetAnimals(), a => a.Type == nameof(AnimalType.Horse));

        toTake.GenerateAndAdoptAnimalOfType(AnimalType.Kitten);
        Assert.True(Boot.RunUntil(() => Object.FindObjectOfType<CatDogCarrier>() is CatDogCarrier c && !(bool)Prefabs.GetField(c, "_locked"), Boot.StepFrameLimit));
        Object.FindObjectOfType<CatDogCarrier>().Use();
        TestGame.RunSeconds(3f);
        AdoptedAnimalInfo kitten = Assert.Single(Boot.Resolve<MyAnimalsDataBase>().GetAnimals());
        Assert.Equal(AnimalType.Kitten, kitten.AnimalInfo.Type);
        Assert.Empty(game.Exceptions);
    }
}
