using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class EconomyShopTests
{
    /// <summary>
    /// The computer's shop parts (its product screen and cart), composed as the computer prefab holds them and
    /// injected by the scene's container (the start has no computer yet).
    /// </summary>
    private static (ComputerProductInfoScreen Product, ComputerCartManager Cart) Computer(TestGame game)
    {
        GameObject prefab = PlayerLoop.CreatePrefab("Computer");
        prefab.AddComponent<ComputerCartManager>();
        prefab.AddComponent<GameObjectContext>();
        prefab.AddComponent<ComputerInstallerLocal>();
        Prefabs.Child<ComputerProductInfoScreen>(prefab, "Product Info");
        foreach (System.Type panel in new[] { typeof(HumanMoreInfoPanel), typeof(AdoptionMatchSystem), typeof(ComputerHumanList), typeof(ComputerAdoptedAnimalsList) })
        {
            // The computer's other screens, hidden as at start.
            GameObject child = new GameObject(panel.Name);
            child.SetActive(false);
            child.transform.SetParent(prefab.transform, false);
            child.AddComponent(panel);
        }
        Placeholders.FillHierarchy(prefab);
        GameObject computer = game.Container.InstantiatePrefab(prefab);
        return (computer.GetComponentInChildren<ComputerProductInfoScreen>(true), computer.GetComponent<ComputerCartManager>());
    }

    /// <summary>A buyable food of the items database (its data files list none yet, so cat food at 35 is entered as the asset holds it).</summary>
    private static Item Food()
    {
        List<Item> food = Boot.Resolve<ItemsFiles>().GetListOfAllItemsOfType(ItemType.Food);
        Item item = food.FirstOrDefault(i => i != null && i.Buyable && i.Cost > 0);
        if (item == null)
        {
            item = new Item { Id = ItemID.Food_Cat_Food_lvl1, Cost = 35 };
            food.Add(item);
        }
        return item;
    }

    /// <summary>
    /// The job: the player picks 3 of a food on its product screen, adds them to the cart and places the order: the
    /// funds drop by the cart's total, a Buy action per line is passed (achievements, missions), the cart empties.
    /// The courier's drone then drops a package with the order. Placing an order the funds can't cover is refused
    /// with the computer's "can't afford" message.
    /// </summary>
    [Fact]
    public void EconomyPlacingACartOrderTakesItsCostOnlyWhenAffordable()
    {
        using TestGame game = TestGame.New();
        (ComputerProductInfoScreen product, ComputerCartManager cart) = Computer(game);
        CartStuffDatabase cartItems = Boot.Resolve<CartStuffDatabase>();
        FundsManager funds = Boot.Resolve<FundsManager>();
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        List<SendComputerMessageEvent> messages = game.Record<SendComputerMessageEvent>(cart.GetComponent<GameObjectContext>().Container);
        Item food = Food();

        product.SetData(ItemType.Food, food.Id, null, "title", "description", food.Cost, null);
        product.ModifyAmount(2);
        product.BuyProduct();
        Assert.Equal(3 * food.Cost, cartItems.GetTotalCost());
        Assert.True(cart.CheckIfItemIsInCart(food.Id));

        // Too little money: refused, nothing taken, the cart kept.
        int start = funds.AvailableFunds;
        funds.Buy(start - 3 * food.Cost + 1);
        int poor = funds.AvailableFunds;
        cart.PlaceOrder();
        Assert.True(Assert.Single(messages).ItsError);
        Assert.Equal(poor, funds.AvailableFunds);
        Assert.Equal(3 * food.Cost, cartItems.GetTotalCost());

        game.Signals.Fire(new AddFundsEvent { Value = 1 });
        cart.Order();
        cart.PlaceOrder();
        Assert.Equal(0, funds.AvailableFunds);
        PassActionEvent bought = Assert.Single(actions, a => a.Action == PlayerAction.Buy);
        Assert.Equal((food.Id, ItemType.Food), (bought.Id, bought.ItemType));
        Assert.Empty(cartItems.GetDictionary());
        Assert.False(cart.CheckIfItemIsInCart(food.Id));

        // The courier's drone flies in and drops the package holding the order in the yard (once the welcome popups,
        // which pause the game, are closed).
        TestGame.DismissPopups();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Boot.RunUntil(() => actions.Any(a => a.Action == PlayerAction.DroneCame), Boot.StepFrameLimit));
        Package package = Object.FindObjectsOfType<Package>().Single(p => !p.Sending);
        BoughtItem delivered = Assert.Single(package.GetBoughtItems());
        Assert.Equal((food.Id, 3), (delivered.Id, delivered.Amount));
        Assert.Null(package.transform.parent);
        Assert.Empty(game.Exceptions);
    }
}
