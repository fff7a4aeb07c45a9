using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class CareFeedingTests
{
    /// <summary>
    /// Feeding with the automatic dispensers and snacks. The two dispensers and a pack of cat food are bought at the
    /// computer's shop; the player takes the water bowl out of the second cage of the starting enclosure and sets each
    /// dispenser down in the cage in its place. The pack aimed at the water dispenser pours nothing; aimed at the food
    /// dispenser it pours into the tank while the interaction is held, and the tank refills the dispenser's bowl. A
    /// hungry, thirsty cat carried into the cage eats from the food dispenser and drinks from the water dispenser (full
    /// as bought). Carried on into the first cage, it is given a cookie, and another cat carried into the third a bone,
    /// from the hand, aimed at it, which feeds it 20 points.
    /// </summary>
    [Fact]
    public void CareDispensersSetDownInACageFeedItsCatAndSnacksAreGivenFromTheHand()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        CareWorld.BowlsInCages();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        Cage[] cages = CareWorld.Cages(ModuleFunctionType.CatCage);
        WaterBowl bowl = cages[1].GetComponentInChildren<WaterBowl>();
        CareWorld.Take(bowl);
        CareWorld.InHand();
        CareWorld.PutInto(bowl, cages[1].GetComponentInParent<Building>());
        Package package = OfficeWorld.Buy(game, ItemID.Accessories_Auto_FoodDispenser, ItemID.Accessories_Auto_WaterDispenser, ItemID.Food_Cat_Food_lvl1);
        // Each is set down from the cage's front: the food dispenser on the left, the water dispenser on the right.
        AutomaticFoodDispenser food = Assert.IsType<AutomaticFoodDispenser>(CareWorld.Unpack(package, ItemID.Accessories_Auto_FoodDispenser));
        CareWorld.PutInto(food, cages[1], new Vector3(-0.8f, 0f, -0.8f));
        AutomaticWaterDispenser water = Assert.IsType<AutomaticWaterDispenser>(CareWorld.Unpack(package, ItemID.Accessories_Auto_WaterDispenser));
        CareWorld.PutInto(water, cages[1], new Vector3(0.2f, 0f, -0.8f));

        FoodInfo pack = Assert.IsType<FoodInfo>(CareWorld.Unpack(package, ItemID.Food_Cat_Food_lvl1));
        player.transform.position = food.transform.position + new Vector3(0.5f, 0f, -1f);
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
        CareWorld.Take(tom.Interaction);
        CareWorld.InHand();
        CareWorld.PutInto(tom.Interaction, cages[1]);
        tom.InternalState.SetState(50f, AnimalNeedType.Hunger);
        tom.InternalState.SetState(50f, AnimalNeedType.Thirst);
        // It eats and drinks until full (99), one need after the other (the first may fall back a little meanwhile).
        bool fed = false, watered = false;
        Assert.True(TestGame.RunSecondsUntil(() => (fed |= tom.InternalState.Hunger > 98f) & (watered |= tom.InternalState.Thirst > 98f), 90f));
        Assert.InRange(poured - food.GetAmount() - (int)Prefabs.GetField(food, "_foodAmount"), 45, 55);
        Assert.InRange(400 - (int)Prefabs.GetField(water, "_water"), 45, 55);

        AnimalInfo kit = game.Spawn(AnimalType.Cat, "Kit", new Vector3(1f, 0f, 4f), needs: 90f);
        foreach ((ItemID id, AnimalInfo cat, Cage cage) in new[] { (ItemID.Food_Cookie, tom, cages[0]), (ItemID.Food_Bone, kit, cages[2]) })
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
    /// The water bottle and a water bowl, bought at the computer's shop and taken out of their package, the bowl set down
    /// by the player: the bottle held on the full bowl pours nothing (the bowl is filled). Two thirsty cats drink from the
    /// bowl; the bottle held on it pours until it is full again. Put into the sink, the bottle is filled up.
    /// </summary>
    [Fact]
    public void CareWaterBottleRefillsTheBowlTwoCatsDrankFrom()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        CareWorld.BowlsInCages();
        Sink sink = CareWorld.Buy<Sink>(ItemID.Building_WashingLevel1);
        Package package = OfficeWorld.Buy(game, ItemID.Accessories_WaterBottle, ItemID.Accessories_WaterBowl);
        WaterBowl bowl = Assert.IsType<WaterBowl>(CareWorld.Unpack(package, ItemID.Accessories_WaterBowl));
        CareWorld.Drop();
        WaterBottle bottle = Assert.IsType<WaterBottle>(CareWorld.Unpack(package, ItemID.Accessories_WaterBottle));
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
    /// A cat carried into the third cage of the starting enclosure eats and drinks from that cage's own bowls. A food
    /// bowl and packs of dog and cat food are bought at the shop; the bowl is set down in the cage, the dog food poured
    /// into it and the cat food into the cage's own bowl, each pack held over its bowl: a bowl stays closed to animals
    /// until 2 s after the last pour. The hungry cat passes the dog food for its cage's cat food, eats until its hunger
    /// reaches 99, leaves the rest and frees the bowl; thirsty, it drinks from the cage's water bowl.
    /// </summary>
    [Fact]
    public void CareCatInTheThirdCageEatsOnlyCatFoodAndDrinksFromItsBowls()
    {
        using TestGame game = ShelterWorld.NewGame();
        Boot.Console("difficulty NeedChange 0.1");
        CareWorld.BowlsInCages();
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        Cage cage = CareWorld.Cages(ModuleFunctionType.CatCage)[2];
        FoodBowl catFood = cage.GetComponentInChildren<FoodBowl>();
        WaterBowl water = cage.GetComponentInChildren<WaterBowl>();
        Package package = OfficeWorld.Buy(game, ItemID.Accessories_FoodBowl, ItemID.Food_Dog_Food_lvl1, ItemID.Food_Cat_Food_lvl1);
        FoodBowl dogFood = Assert.IsType<FoodBowl>(CareWorld.Unpack(package, ItemID.Accessories_FoodBowl));
        CareWorld.PutInto(dogFood, cage, new Vector3(0f, 0f, -0.6f));
        foreach ((ItemID food, FoodBowl bowl) in new[] { (ItemID.Food_Dog_Food_lvl1, dogFood), (ItemID.Food_Cat_Food_lvl1, catFood) })
        {
            CareWorld.Unpack(package, food);
            player.transform.position = bowl.transform.position + Vector3.back;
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

        AnimalInfo tom = game.Spawn(AnimalType.Cat, "Tom", new Vector3(0f, 0f, 5f), needs: 90f);
        CareWorld.Take(tom.Interaction);
        CareWorld.InHand();
        CareWorld.PutInto(tom.Interaction, cage);
        tom.InternalState.SetState(40f, AnimalNeedType.Hunger);
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == tom, 30f));
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == null, 60f));
        Assert.InRange(tom.InternalState.Hunger, 98.5f, 100f);
        Assert.InRange(catFood.GetAmount(), poured - 62, poured - 55);
        Assert.Equal(dogPoured, dogFood.GetAmount());
        Assert.False(catFood.InUse || catFood.CurrentlyUsed || catFood.UnableToUse);
        tom.InternalState.SetState(50f, AnimalNeedType.Thirst);
        Assert.True(TestGame.RunSecondsUntil(() => tom.InternalState.Thirst > 98f, 60f));
        Assert.InRange(400 - water.GetAmount(), 45, 55);
        game.AssertNoExceptions();
    }
}
