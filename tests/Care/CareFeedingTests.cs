using System.Collections.Generic;
using System.Linq;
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
    /// dispenser and drink from the water dispenser (full as bought). Carried into their cages, each is given a snack
    /// (a cookie, a bone) from the hand, aimed at it, which feeds it 20 points.
    /// </summary>
    [Fact]
    public void CareDispensersFeedTwoCatsAndSnacksAreGivenFromTheHand()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        CareWorld.BowlsInCages();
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

        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        foreach ((ItemID id, AnimalInfo cat, Cage cage) in new[] { (ItemID.Food_Cookie, tom, cages[0]), (ItemID.Food_Bone, kit, cages[1]) })
        {
            CareWorld.Take(cat.Interaction);
            CareWorld.PutInto(cat.Interaction, cage);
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

    /// <summary>
    /// The water bottle, bought at the computer's shop and taken out of its package: held on the full water bowl it
    /// pours nothing (the bowl is filled). Two thirsty cats drink from the bowl; the bottle held on it pours until it is
    /// full again. Put into the sink, the bottle is filled up.
    /// </summary>
    [Fact]
    public void CareWaterBottleRefillsTheBowlTwoCatsDrankFrom()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        CareWorld.BowlsInCages();
        Sink sink = CareWorld.Buy<Sink>(ItemID.Building_WashingLevel1);
        Package package = OfficeWorld.Buy(game, ItemID.Accessories_WaterBottle);
        WaterBottle bottle = Assert.IsType<WaterBottle>(CareWorld.Unpack(package, ItemID.Accessories_WaterBottle));
        WaterBowl bowl = game.Place<WaterBowl>(ItemID.Accessories_WaterBowl, player.transform.position + new Vector3(0f, 0f, 2f));
        CareWorld.Hold(bowl, () => false, 2f);
        Assert.Equal((400, 1600), (bowl.GetAmount(), bottle.WaterAmount));
        CareWorld.Drop();

        AnimalInfo[] cats = { game.Spawn(AnimalType.Cat, "Tom", bowl.transform.position + new Vector3(-1f, 0f, 1f), needs: 90f),
            game.Spawn(AnimalType.Cat, "Kit", bowl.transform.position + new Vector3(1f, 0f, 1f), needs: 90f) };
        foreach (AnimalInfo cat in cats)
        {
            cat.InternalState.SetState(50f, AnimalNeedType.Thirst);
        }
        HashSet<AnimalInfo> watered = new HashSet<AnimalInfo>();
        Assert.True(TestGame.RunSecondsUntil(() =>
        {
            watered.UnionWith(cats.Where(c => c.InternalState.Thirst > 98f));
            return watered.Count == 2 && bowl.GetAnimal() == null;
        }, 90f));
        int drunk = 400 - bowl.GetAmount();
        Assert.InRange(drunk, 90, 110);

        CareWorld.Take(bottle);
        Assert.True(CareWorld.Hold(bowl, () => bowl.GetAmount() == 400, 30f));
        Assert.Equal(1600 - drunk, bottle.WaterAmount);
        // Once the bottle is back from its pour (its clip ends), it is put into the sink.
        TestGame.RunSeconds(1f);
        CareWorld.Click(sink);
        Assert.True(TestGame.RunSecondsUntil(() => bottle.WaterAmount == 1600, 10f));
        Assert.Null(player.HeldInteractable());
        game.AssertNoExceptions();
    }

    /// <summary>
    /// Bowls filled from the food packs the player holds over them: a bowl stays closed to animals until 2 s after the
    /// last pour. A hungry cat passes the nearer bowl of dog food for the one of cat food, eats until its hunger reaches
    /// 99, leaves the rest and frees the bowl.
    /// </summary>
    [Fact]
    public void CareCatEatsOnlyCatFoodUntilFull()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 5f), needs: 90f);
        FoodBowl dogFood = game.Place<FoodBowl>(ItemID.Accessories_FoodBowl, new Vector3(1f, 0f, 3f));
        FoodBowl catFood = game.Place<FoodBowl>(ItemID.Accessories_FoodBowl, new Vector3(-3f, 0f, 3f));
        foreach ((ItemID food, FoodBowl bowl) in new[] { (ItemID.Food_Dog_Food_lvl1, dogFood), (ItemID.Food_Cat_Food_lvl1, catFood) })
        {
            CareWorld.Take(game.Place<FoodInfo>(food, player.transform.position + Vector3.right));
            CareWorld.Hold(bowl, () => false, 10f);
            Assert.True(bowl.UnableToUse);
            TestGame.RunSeconds(1.7f);
            Assert.True(bowl.UnableToUse);
            TestGame.RunSeconds(0.4f);
            Assert.False(bowl.UnableToUse);
            CareWorld.Drop();
        }
        int poured = catFood.GetAmount(), dogPoured = dogFood.GetAmount();
        Assert.True(poured > 80, "poured " + poured);

        tom.InternalState.SetState(40f, AnimalNeedType.Hunger);
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == tom, 30f));
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == null, 60f));
        Assert.InRange(tom.InternalState.Hunger, 98.5f, 100f);
        Assert.InRange(catFood.GetAmount(), poured - 62, poured - 55);
        Assert.Equal(dogPoured, dogFood.GetAmount());
        Assert.False(catFood.InUse || catFood.CurrentlyUsed || catFood.UnableToUse);
        game.AssertNoExceptions();
    }
}
