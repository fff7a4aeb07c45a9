using System.Collections.Generic;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;

public class AnimalsCareTests
{
    /// <summary>
    /// A hungry and thirsty cat's AI finds the bowls set down in the shelter: it walks to the water bowl (full as
    /// bought) and drinks, one unit a point of thirst, until its thirst reaches 99; then to the food bowl a pack
    /// filled with level-3 cat food, each unit worth 2 points of hunger (FoodDatabase), and eats it empty; the empty
    /// bowl is closed to animals; both meals are reported.
    /// </summary>
    [Fact]
    public void AnimalsHungryThirstyCatWalksToItsBowlsAndEatsAndDrinks()
    {
        using TestGame game = TestGame.New(closePopups: true);
        Boot.Console("difficulty NeedChange 0.1");
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        WaterBowl water = game.Place<WaterBowl>(ItemID.Accessories_WaterBowl, new Vector3(-2f, 0f, 1f));
        FoodBowl food = game.Place<FoodBowl>(ItemID.Accessories_FoodBowl, new Vector3(2f, 0f, 1f));
        // Poured as a food pack does (FoodInfo.Filling: the bowl takes the pack's food type, then one unit a pour);
        // the pack's own pouring is out of reach here (it needs the player's focus ray on the bowl).
        food.FoodType = FoodType.CatFoodLvl3;
        food.Fill(25);
        cat.InternalState.SetState(40f, AnimalNeedType.Hunger);
        cat.InternalState.SetState(40f, AnimalNeedType.Thirst);

        Assert.True(TestGame.RunSecondsUntil(() => water.GetAmount() < 400 && water.GetAnimal() == cat, 30f));
        Assert.True(Vector3.Distance(cat.transform.position, water.transform.position) < 1f);
        Assert.True(TestGame.RunSecondsUntil(() => food.GetAnimal() == cat, 60f));
        float hunger = cat.InternalState.Hunger;
        Assert.InRange(cat.InternalState.Thirst, 98.5f, 100f);
        Assert.InRange(water.GetAmount(), 335, 342);
        Assert.True(Vector3.Distance(cat.transform.position, food.transform.position) < 1f);

        Assert.True(TestGame.RunSecondsUntil(() => food.GetAmount() == 0 && food.GetAnimal() == null, 30f));
        Assert.InRange(cat.InternalState.Hunger, hunger + 50f - 1f, hunger + 50f);
        Assert.True(food.UnableToUse);
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalWatered);
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalFed);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A bowl being poured into stays closed to animals until 2 s after the last pour; a cat passes a nearer bowl
    /// of dog food for one of cat food; it eats until its hunger reaches 99, leaves the rest and frees the bowl.
    /// </summary>
    [Fact]
    public void AnimalsCatEatsOnlyCatFoodAndStopsWhenFull()
    {
        using TestGame game = TestGame.New(closePopups: true);
        Boot.Console("difficulty NeedChange 0.1");
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f);
        FoodBowl dogFood = game.Place<FoodBowl>(ItemID.Accessories_FoodBowl, new Vector3(1f, 0f, 0f));
        FoodBowl catFood = game.Place<FoodBowl>(ItemID.Accessories_FoodBowl, new Vector3(-3f, 0f, 0f));
        dogFood.FoodType = FoodType.DogFoodLvl1;
        dogFood.Fill(100);
        catFood.FoodType = FoodType.CatFoodLvl1;
        catFood.Fill(400);
        Assert.True(catFood.UnableToUse);
        TestGame.RunSeconds(1.8f);
        Assert.True(catFood.UnableToUse);
        TestGame.RunSeconds(0.4f);
        Assert.False(catFood.UnableToUse);

        cat.InternalState.SetState(40f, AnimalNeedType.Hunger);
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == cat, 30f));
        Assert.True(TestGame.RunSecondsUntil(() => catFood.GetAnimal() == null, 60f));
        Assert.InRange(cat.InternalState.Hunger, 98.5f, 100f);
        Assert.InRange(catFood.GetAmount(), 335, 342);
        Assert.Equal(100, dogFood.GetAmount());
        Assert.False(catFood.InUse || catFood.CurrentlyUsed || catFood.UnableToUse);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A cat arrives with a wound (a decal on a skin point) and a tick, sick with both. The tweezers pulling the tick
    /// out (StuckItem.TakeOut, then the TakeOut medicine) remove it and cure the tick, once; the plaster sticks only on
    /// a wound the razor has shaved, and with its medicine cures the wound.
    /// </summary>
    [Fact]
    public void AnimalsTickPulledOutAndWoundPlasteredCureTheCat()
    {
        using TestGame game = TestGame.New(closePopups: true);
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f, wounded: true, tick: true);
        AnimalDiseasesController diseases = cat.DiseasesController;
        Vector3 at = cat.transform.position;
        Wound wound = cat.Wounds.NearestWound(at, HealingWoundState.Wound);
        StuckItem tick = cat.Wounds.NearestPoundedItem(at);
        Assert.NotNull(wound);
        Assert.NotNull(tick);
        Assert.StartsWith("SkinPoint", wound.Position.parent.name);
        Assert.StartsWith("SkinPoint", tick.Item.transform.parent.name);
        Assert.NotNull(diseases.GetDiseaseOfType(Diseases.Wound));
        Assert.NotNull(diseases.GetDiseaseOfType(Diseases.Tick));
        Assert.True(cat.Wounds.IsPounded());

        tick.TakeOut();
        diseases.ApplyMedicine(Medicine.TakeOut);
        tick.TakeOut();
        TestGame.RunSeconds(6f);
        Assert.False(cat.Wounds.IsPounded());
        Assert.Equal(HealingPoundedState.TakenOut, tick.CurrState);
        Assert.Null(diseases.GetDiseaseOfType(Diseases.Tick));
        Assert.NotNull(diseases.GetDiseaseOfType(Diseases.Wound));

        GameObject plaster = new GameObject("Plaster");
        wound.PlasterStuck(plaster);
        Assert.Equal(HealingWoundState.Wound, wound.CurrentState);
        wound.CutOutOnPoint();
        wound.PlasterStuck(plaster);
        diseases.ApplyMedicine(Medicine.Plaster);
        TestGame.RunSeconds(6f);
        Assert.Equal(HealingWoundState.Plastered, wound.CurrentState);
        Assert.Same(plaster, wound.Plaster);
        Assert.False(diseases.IsSick());
        Assert.Contains(actions, a => a.Action == PlayerAction.AnimalCured);
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A saved cat's wounds come back as they were left: its plastered wound plastered, with a stuck plaster (the
    /// ItemsFiles' Medical_StuckPlaster) on its skin point and no wound disease; its tick still in, with the tick disease.
    /// </summary>
    [Fact]
    public void AnimalsSavedGameBringsBackThePlasterAndTheTick()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalInfo cat = game.Spawn(AnimalType.Cat, "Tom", needs: 90f, wounded: true, tick: true);
        Wound wound = cat.Wounds.NearestWound(cat.transform.position);
        wound.CutOutOnPoint();
        wound.PlasterStuck(new GameObject("Plaster"));
        cat.DiseasesController.ApplyMedicine(Medicine.Plaster);
        TestGame.RunSeconds(6f);
        Assert.Null(cat.DiseasesController.GetDiseaseOfType(Diseases.Wound));
        string key = cat.Key;
        Assert.NotNull(Boot.Save("wounds"));

        TestGame.ReloadFromMenu("wounds");

        AnimalInfo loaded = Boot.Resolve<MyAnimalsDataBase>().GetAnimalByKey(key);
        Wound plastered = loaded.Wounds.NearestWound(loaded.transform.position, HealingWoundState.Plastered);
        Assert.NotNull(plastered);
        Assert.StartsWith(ItemID.Medical_StuckPlaster.ToString(), plastered.Plaster.name);
        Assert.Same(plastered.Position.parent.parent, plastered.Plaster.transform.parent);
        Assert.NotNull(loaded.Wounds.NearestPoundedItem(loaded.transform.position));
        Assert.Null(loaded.DiseasesController.GetDiseaseOfType(Diseases.Wound));
        Assert.NotNull(loaded.DiseasesController.GetDiseaseOfType(Diseases.Tick));
        // The shaved patch around a loaded wound is found by a ray onto the skin, which the Physics stand-in never
        // hits: WoundsSystem.LoadShavedPlaceAround logs that (and shaves nothing); nothing else may go wrong.
        Assert.All(game.Exceptions, e => Assert.StartsWith("Exception: nie znaleziono", e));
    }

    /// <summary>
    /// The adoption summary (fired as the adoption's vehicle leaves) rates the match: a human who gets the calm
    /// cat they wanted, at the top general status, is fully satisfied: the shelter is awarded 100 reputation plus the
    /// difficulty bonus (5 % a wish, 25 % for the status) and a thank-you e-mail brings funds between the grant
    /// bounds times that bonus; a human whose wish is unmet and who gets the energetic cat they did not want, at a low
    /// status (too low to add a point), brings no reputation and no funds. While one summary is open another is ignored.
    /// </summary>
    [Fact]
    public void AnimalsAdoptionSummaryPaysByHowWellTheAnimalMatches()
    {
        using TestGame game = TestGame.New(closePopups: true);
        AnimalPerk calm = Resources.Load<AnimalPerk>("Perks/Calm");
        AnimalPerk energetic = Resources.Load<AnimalPerk>("Perks/Energetic");
        GameplaySettings settings = Boot.Resolve<GameplaySettings>();
        Assert.Equal(1f, Boot.Resolve<GameDifficulty>().BonusGrantsMultiplier);
        List<SendEmailEvent> emails = game.Record<SendEmailEvent>();
        List<ChangeReputationEvent> awarded = game.Record<ChangeReputationEvent>();

        AnimalInfo tom = Adoptable(game, "Tom", Constants.StatusLevel5, calm);
        AnimalInfo kit = Adoptable(game, "Kit", Constants.StatusLevel1 / 2f, energetic);
        Human happy = new Human { Key = "happy", AnimalType = AnimalType.Cat, Animal = tom, PositivePerks = { calm } };
        Human unhappy = new Human { Key = "unhappy", AnimalType = AnimalType.Cat, Animal = kit, PositivePerks = { calm }, NegativePerks = { energetic } };

        int funds = Summarize(game, happy, unhappy);
        Assert.Equal(new[] { (100 + 5 + 25, ShelterName.Main) }, awarded.ConvertAll(r => (r.ReputationChange, r.ShelterName)));
        Assert.InRange(funds, Mathf.RoundToInt(settings.FundsMin * 1.3f), Mathf.RoundToInt(settings.FundsMax * 1.3f));
        SendEmailEvent thanks = Assert.Single(emails, IsThanks);
        Assert.Contains(thanks.ContentParameters, p => p.Key == "AMOUNT" && p.Value == funds.ToString());

        awarded.Clear();
        funds = Summarize(game, unhappy, null);
        Assert.Equal(new[] { 0 }, awarded.ConvertAll(r => r.ReputationChange));
        Assert.Equal(0, funds);
        Assert.Single(emails, IsThanks);
        game.AssertNoExceptions();
    }

    // TranslationKeys (internal): the thank-you e-mails that bring the adoption's funds.
    private static bool IsThanks(SendEmailEvent email)
    {
        System.Array keys = TestGame.TranslationKey<System.Array>("ThanksForAnimalEmails");
        foreach (EmailTranslationKeys key in keys)
        {
            if (key.Content == email.Content)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>A cat in the shelter with only the perk given and no wishes of its own about its home.</summary>
    private static AnimalInfo Adoptable(TestGame game, string name, float generalStatus, AnimalPerk perk)
    {
        AnimalInfo cat = game.Spawn(AnimalType.Cat, name, needs: 90f);
        cat.Parameters.RemoveAllPerks();
        cat.Parameters.AddPerk(perk);
        cat.Parameters.DesiredConditions.Clear();
        cat.Parameters.NotDesiredConditions.Clear();
        cat.InternalState.SetState(generalStatus, AnimalNeedType.GeneralStatus);
        return cat;
    }

    /// <summary>
    /// Fires the summary for a human (and, while it is open, for another), waits for it to award, closes it as the
    /// player does; returns the funds received.
    /// </summary>
    private static int Summarize(TestGame game, Human human, Human meanwhile)
    {
        FundsManager funds = Boot.Resolve<FundsManager>();
        AdoptionSummary summary = Object.FindObjectOfType<AdoptionSummary>();
        int before = funds.AvailableFunds;

        game.Signals.Fire(new AdoptionSummaryEvent { Human = human });
        if (meanwhile != null)
        {
            game.Signals.Fire(new AdoptionSummaryEvent { Human = meanwhile });
        }
        Assert.True(TestGame.RunSecondsUntil(() => (bool)Prefabs.GetField(summary, "_shown"), 10f));
        Assert.True(TestGame.RunSecondsUntil(() => !(bool)Prefabs.GetField(summary, "_animating"), 60f));
        Assert.Same(human, Prefabs.GetField(summary, "_human"));
        summary.Close();
        Boot.RunFrames(2);
        return funds.AvailableFunds - before;
    }
}
