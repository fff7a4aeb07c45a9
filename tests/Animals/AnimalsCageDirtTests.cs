using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsCageDirtTests
{
    /// <summary>
    /// A cage of the starting enclosure gets dirt on its floor (DirtInCage) while something dirty is in it, and a cage
    /// with nothing dirty in it stays clean. The dirty thing registers as a CageDirtying does once its location checker
    /// finds the cage (a trigger the physics stand-in does not fire).
    /// </summary>
    [Fact]
    public void AnimalsCageFloorGetsDirtyWhileSomethingDirtyIsInIt()
    {
        using TestGame game = ShelterWorld.NewGame();
        CageDirtiness[] cages = Object.FindObjectsOfType<CageDirtiness>();
        GameObject poop = new GameObject("Poop");
        poop.SetActive(false);
        cages[0].AddDirty(0.5f, 10f, poop.AddComponent<CageDirtying>());
        TestGame.RunSeconds(1f);

        Assert.True(cages[0].Dirt.GetSplatMapArray().Sum() > 0f);
        Assert.All(cages[1].Dirt.GetSplatMapArray(), value => Assert.Equal(0f, value));
        game.AssertNoExceptions();
    }
}
