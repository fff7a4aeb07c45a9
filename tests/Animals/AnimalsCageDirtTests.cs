using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsCageDirtTests
{
    /// <summary>
    /// A cat put into a cage of the starting enclosure poops there: once the poop's location checker finds the cage (a
    /// trigger the physics stand-in does not fire), the cage holds an excrement and gets dirt on its floor (DirtInCage),
    /// while a cage with nothing dirty in it stays clean.
    /// </summary>
    [Fact]
    public void AnimalsCageFloorGetsDirtyWhileACatsPoopIsInIt()
    {
        using TestGame game = ShelterWorld.NewGame();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        AnimalInfo tom = TestGame.Draws(game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 3f), needs: 90f));
        CareWorld.Take(tom.Interaction);
        CareWorld.PutInto(tom.Interaction, cages[0]);
        tom.InternalState.SetState(5f, AnimalNeedType.Bladder);
        Poop poop = null;
        Assert.True(TestGame.RunSecondsUntil(() => (poop = Object.FindObjectOfType<Poop>()) != null, 60f));
        poop.GetComponentInChildren<LocationChecker>().SendMessage("OnTriggerEnter", cages[0].GetComponentInChildren<Location>().GetComponent<Collider>());
        TestGame.RunSeconds(2f);

        CageDirtiness dirty = cages[0].GetComponent<CageDirtiness>(), clean = cages[1].GetComponent<CageDirtiness>();
        Assert.True(dirty.HasExcrementInside());
        Assert.True(dirty.Dirt.GetSplatMapArray().Sum() > 0f);
        Assert.False(clean.HasExcrementInside());
        Assert.All(clean.Dirt.GetSplatMapArray(), value => Assert.Equal(0f, value));
        game.AssertNoExceptions();
    }
}
