using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class ShelterHorsePoopTests
{
    /// <summary>
    /// A horse in the horse shelter (the Horses add-on owned) whose bladder runs low poops a heap; the player takes the
    /// horse shovel, scoops the heap up and throws it into the horse poop bag, whose room then holds one heap more.
    /// </summary>
    [Fact]
    public void ShelterHorsePoopIsShovelledIntoTheHorsePoopBag()
    {
        using TestGame game = ShelterWorld.NewGame(owned: DLCName.Horses);
        ShelterWorld.ToHorseShelter();
        Vector3 here = Boot.Resolve<PlayerInfo>().transform.position;
        AnimalInfo horse = TestGame.Draws(game.Spawn(AnimalType.Horse, "Storm", here + new Vector3(3f, 0f, 3f), needs: 90f));
        horse.InternalState.SetState(5f, AnimalNeedType.Bladder);
        HorsePoop poop = null;
        // Until the horse has let its last piece fall on the heap.
        HorseBehaviourController behaviour = (HorseBehaviourController)horse.AnimalBehaviourController;
        Assert.True(TestGame.RunSecondsUntil(() => (poop = Object.FindObjectOfType<HorsePoop>()) != null && !(bool)Prefabs.GetField(behaviour, "_isHorsePooping"), 60f));

        HorsePoopShovel shovel = game.Place<HorsePoopShovel>(ItemID.Hygiene_HorseShovel, here + Vector3.right);
        HorsePoopBag bag = game.Place<HorsePoopBag>(ItemID.Hygiene_HorsePoopBag, here + Vector3.left);
        CareWorld.Take(shovel);
        CareWorld.Click(poop);
        TestGame.RunSeconds(3f);
        Assert.True(poop == null);
        GameObject heap = (GameObject)Prefabs.GetField(shovel, "_dirtObject");
        Assert.True(heap.activeSelf);
        CareWorld.Click(bag);
        TestGame.RunSeconds(2f);
        Assert.False(heap.activeSelf);
        Assert.Equal(1, (int)Prefabs.GetField(bag, "_currentPoopAmount"));
        game.AssertNoExceptions();
    }
}
