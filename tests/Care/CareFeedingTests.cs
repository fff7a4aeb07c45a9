using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareFeedingTests
{
    /// <summary>
    /// Feeding with the automatic dispensers and snacks, each item placed as the game spawns one. A pack of cat
    /// food aimed at the water dispenser pours nothing; aimed at the food dispenser it pours into the tank while the
    /// interaction is held, and the tank refills the dispenser's bowl. Two hungry, thirsty cats eat from the food
    /// dispenser and drink from the water dispenser (full as bought). A cookie and a bone given from the hand, each
    /// aimed at a cat, feed 20 points.
    /// </summary>
    [Fact]
    public void CareDispensersFeedTwoCatsAndSnacksAreGivenFromTheHand()
    {
        using TestGame game = TestGame.New(closePopups: true, tutorial: false);
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AutomaticFoodDispenser food = game.Place<AutomaticFoodDispenser>(ItemID.Accessories_Auto_FoodDispenser, new Vector3(-1f, 0f, 2f));
        AutomaticWaterDispenser water = game.Place<AutomaticWaterDispenser>(ItemID.Accessories_Auto_WaterDispenser, new Vector3(1f, 0f, 2f));
        FoodInfo pack = game.Place<FoodInfo>(ItemID.Food_Cat_Food_lvl1, player.transform.position + Vector3.right);

        CareWorld.Take(pack);
        CareWorld.Hold(water, () => false, 1f);
        Assert.Equal(800f, pack.GetCurrentUsagesLeft());
        CareWorld.Hold(food, () => false, 12f);
        int poured = 800 - (int)pack.GetCurrentUsagesLeft();
        Assert.InRange(food.GetAmount(), poured - 2, poured);
        Assert.True(poured > 100);
        TestGame.RunSeconds(2f);
        Assert.Equal(poured, food.GetAmount() + (int)Prefabs.GetField(food, "_foodAmount"));
        Assert.Equal(FoodType.CatFoodLvl1, food.FoodType);
        CareWorld.Drop();

        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(-1f, 0f, 4f), needs: 90f);
        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(1f, 0f, 4f), needs: 90f);
        foreach (AnimalInfo cat in new[] { tom, kit })
        {
            cat.InternalState.SetState(50f, AnimalNeedType.Hunger);
            cat.InternalState.SetState(50f, AnimalNeedType.Thirst);
        }
        // Each cat eats and drinks until full (99), one need after the other.
        HashSet<string> full = new HashSet<string>();
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            foreach (AnimalInfo cat in new[] { tom, kit })
            {
                if (cat.InternalState.Hunger > 98f) full.Add(cat.Name + " fed");
                if (cat.InternalState.Thirst > 98f) full.Add(cat.Name + " watered");
            }
            return full.Count == 4;
        }, 90f));
        Assert.InRange(400 - (int)Prefabs.GetField(water, "_water"), 90, 110);

        foreach ((ItemID id, AnimalInfo cat) in new[] { (ItemID.Food_Cookie, tom), (ItemID.Food_Bone, kit) })
        {
            cat.InternalState.SetState(50f, AnimalNeedType.Hunger);
            SnackInfo snack = game.Place<SnackInfo>(id, player.transform.position + Vector3.right);
            CareWorld.Take(snack);
            CareWorld.Click(cat.Interaction);
            Assert.True(TestGame.RunSecondsUntil(() => !snack.gameObject.activeSelf, 10f));
            Assert.InRange(cat.InternalState.Hunger, 69f, 70f);
        }
        Assert.Equal(2, actions.FindAll(a => a.Action == PlayerAction.SnackGiven).Count);
        game.AssertNoExceptions();
    }
}
