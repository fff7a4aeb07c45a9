using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class EconomyShopTests
{
    /// <summary>The shop's entries on show.</summary>
    private static List<ComputerItemPanel> Entries() => Object.FindObjectsOfType<ComputerItemPanel>().ToList();

    /// <summary>
    /// The job, through the computer's shop app: it opens on the foods; the dog filter shows the dog food, not the cat
    /// food, none both. The cat food's entry opens its product screen: plus twice makes 3, buy puts them in the cart; back
    /// to the list, the hygiene tab, the brush's entry: a typed 12 is set back to 1, a typed 2 is bought. The cart lists
    /// the two, its order button shows the summary; placing an order the funds can't cover is refused with the computer's
    /// "can't afford" message, nothing taken. With the money the order takes the cart's total (every last coin: the
    /// BANKRUPT achievement), passes a Buy action for each line and empties the cart; the courier's drone drops a
    /// package with the two.
    /// </summary>
    [Fact]
    public void EconomyTwoItemsBoughtThroughTheShopComeInAPackage()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        CartStuffDatabase cart = Boot.Resolve<CartStuffDatabase>();
        SteamCommunicator steam = Boot.Resolve<SteamCommunicator>();
        steam.ResetAllStats();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        ComputerManager computer = OfficeWorld.LogIn();
        List<SendComputerMessageEvent> messages = game.Record<SendComputerMessageEvent>(computer.GetComponent<GameObjectContext>().Container);

        OfficeWorld.Click("Shop Icon");
        OfficeWorld.Click("Dog Filter");
        Boot.RunFrames(1);
        Assert.Contains(Entries(), e => e.Id == ItemID.Food_Dog_Food_lvl1);
        Assert.DoesNotContain(Entries(), e => e.Id == ItemID.Food_Cat_Food_lvl1);
        OfficeWorld.Click("None Filter");
        Boot.RunFrames(1);
        OfficeWorld.Click(Entries().Single(e => e.Id == ItemID.Food_Cat_Food_lvl1).Button);
        OfficeWorld.Click("Plus Button");
        OfficeWorld.Click("Plus Button");
        OfficeWorld.Click("Buy Button");
        OfficeWorld.Click("Back To Shop Button");
        OfficeWorld.Click("Hygiene Tab");
        Boot.RunFrames(1);
        OfficeWorld.Click(Entries().Single(e => e.Id == ItemID.Higiene_Brush).Button);
        TMP_InputField amount = OfficeWorld.Button("Buy Button").transform.parent.Find("Amount Field").GetComponent<TMP_InputField>();
        foreach (string typed in new[] { "12", "2" })
        {
            amount.text = typed;
            amount.ActivateInputField();
            amount.OnSubmit(null);
        }
        OfficeWorld.Click("Buy Button");
        int total = 3 * 30 + 2 * 20;
        Assert.Equal(total, cart.GetTotalCost());

        OfficeWorld.Click("Cart Button");
        Boot.RunFrames(1);
        Assert.Equal(2, Object.FindObjectsOfType<CartPanel>().Length);
        OfficeWorld.Click("Order Button");
        funds.Buy(funds.AvailableFunds - total + 1);
        int poor = funds.AvailableFunds;
        OfficeWorld.Click("Place Order Button");
        Assert.True(Assert.Single(messages).ItsError);
        Assert.Equal(poor, funds.AvailableFunds);
        Assert.Equal(total, cart.GetTotalCost());

        game.Signals.Fire(new AddFundsEvent { Value = 1 });
        Assert.False(steam.GetAchievement("BANKRUPT"));
        OfficeWorld.Click("Place Order Button");
        Assert.Equal(0, funds.AvailableFunds);
        Assert.True(steam.GetAchievement("BANKRUPT"));
        Assert.Equal(2, actions.Count(a => a.Action == PlayerAction.Buy));
        Assert.Empty(cart.GetDictionary());
        OfficeWorld.Click("Exit On Click Canvas");
        Assert.True(Boot.RunUntil(() => actions.Any(a => a.Action == PlayerAction.DroneCame), Boot.StepFrameLimit));
        Package package = Object.FindObjectsOfType<Package>().Single(p => !p.Sending);
        Assert.Equal(new[] { (ItemID.Food_Cat_Food_lvl1, 3), (ItemID.Higiene_Brush, 2) },
            package.GetBoughtItems().Select(i => (i.Id, i.Amount)).OrderBy(i => i.Id.ToString()));
        game.AssertNoExceptions();
    }

    /// <summary>
    /// A save without the Shopaholic progress (made before the achievement came in) loads, and a purchase after it
    /// still counts toward the achievement and is saved.
    /// </summary>
    [Fact]
    public void EconomyPurchaseCountsForShopaholicAfterASaveWithoutItsProgress()
    {
        using TestGame game = ShelterWorld.NewGame();
        SaveData old = Boot.Save("old");
        old.ShopaholicSave = null;
        Boot.Resolve<SaveLoadGameManager>().SaveDataGame(old, "old");
        TestGame.ReloadFromMenu("old");

        OfficeWorld.Buy(game, ItemID.Food_Cat_Food_lvl1);
        // Saving is blocked for the delivery, until the drone is gone.
        Assert.True(TestGame.RunSecondsUntil(() => Object.FindObjectOfType<Drone>() == null, 30f));
        Assert.True(Boot.Save("new").ShopaholicSave.Food);
        game.AssertNoExceptions();
    }
}
