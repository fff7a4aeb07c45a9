using System;
using System.Collections.Generic;
using System.Linq;
using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>The Office tests' steps on the started shelter: the computer's buttons, its shop, its inbox, fast game time.</summary>
internal static class OfficeWorld
{
    /// <summary>A Button of the computer (the main shelter's unless another owner is given: its desktop icons, the apps' buttons) by name.</summary>
    public static Button Button(string name, Component owner = null)
    {
        owner = owner ?? TestGame.Find<ComputerManager>();
        return owner.GetComponentsInChildren<Button>(true).Single(b => b.name == name);
    }

    /// <summary>Clicks the Button of that name (see Button), then runs two frames.</summary>
    public static void Click(string button, Component owner = null) => Click(Button(button, owner));

    /// <summary>Clicks a Button, refused unless it is shown (active in the hierarchy) and interactable; then runs two frames.</summary>
    public static void Click(Button button)
    {
        Xunit.Assert.True(button.IsActive() && button.IsInteractable(), button.name + " is hidden or not interactable");
        button.onClick.Invoke();
        Boot.RunFrames(2);
    }

    /// <summary>
    /// Sits down at the computer (the main shelter's unless another is given) by clicking it in the player's focus, and
    /// closes the help popup that brings.
    /// </summary>
    public static ComputerManager LogIn(ComputerManager computer = null)
    {
        computer = computer ?? TestGame.Find<ComputerManager>();
        CareWorld.Click(computer);
        TestGame.DismissPopups();
        return computer;
    }

    /// <summary>Opens an e-mail by clicking its entry in the inbox's list.</summary>
    public static void Open(Email email)
    {
        Boot.RunFrames(1);
        Click(UnityEngine.Object.FindObjectsOfType<ComputerEmailPanel>().Single(p => p.EmailInfo == email).GetComponent<Button>());
    }

    /// <summary>The newest e-mail whose topic key ends so.</summary>
    public static Email Email(string topic) => Boot.Resolve<EmailsDatabase>().GetEmailsList().First(e => e.TopicID.EndsWith(topic));

    /// <summary>A moment's walk (the W key), which keeps the player from counting as away from the keyboard.</summary>
    public static void Stir()
    {
        InputSystemDriver.Press("<Keyboard>/w");
        Boot.RunFrames(2);
        InputSystemDriver.Release("<Keyboard>/w");
        Boot.RunFrames(2);
    }

    /// <summary>Runs game time fast (frames of a third of a second, the longest deltaTime, at a hundredfold time scale) until done.</summary>
    public static bool RunGameTimeUntil(Func<bool> done, int maxFrames = 120)
    {
        PlayerLoop.FrameDelta = 1f / 3f;
        Time.timeScale = 100f;
        try
        {
            return Boot.RunUntil(done, maxFrames);
        }
        finally
        {
            PlayerLoop.FrameDelta = 1f / 60f;
            Time.timeScale = 1f;
        }
    }

    /// <summary>In the shop: the cart opened by its button (unless it still shows from an order before), its order, then place order.</summary>
    public static void PlaceOrder()
    {
        if (!Button("Order Button").IsActive())
        {
            Click("Cart Button");
        }
        Click("Order Button");
        Click("Place Order Button");
    }

    /// <summary>
    /// Buys items at the computer as the shop's buttons do (the shop's icon; for each item its tab, Food, Decorations or
    /// Other by its type, the item's entry, the product screen's plus for each more of it, buy and back to the shop; the
    /// cart's order and place order), leaves the computer and waits for the courier's drone to drop the package.
    /// </summary>
    public static Package Buy(TestGame game, params ItemID[] ids)
    {
        List<PassActionEvent> actions = game.Record<PassActionEvent>();
        LogIn();
        Click("Shop Icon");
        foreach (IGrouping<ItemID, ItemID> item in ids.GroupBy(id => id))
        {
            ItemType type = Boot.Resolve<ItemsFiles>().GetPrefab(item.Key).GetComponent<ItemInfo>().Type;
            Click(type == ItemType.Food ? "Food Tab" : type == ItemType.Decoration ? "Decorations Tab" : "Other Tab");
            Boot.RunFrames(1);
            Click(UnityEngine.Object.FindObjectsOfType<ComputerItemPanel>().Single(p => p.Id == item.Key).Button);
            for (int i = 1; i < item.Count(); i++)
            {
                Click("Plus Button");
            }
            Click("Buy Button");
            Click("Back To Shop Button");
        }
        PlaceOrder();
        Click("Exit On Click Canvas");
        Xunit.Assert.True(Boot.RunUntil(() => actions.Any(a => a.Action == PlayerAction.DroneCame), Boot.StepFrameLimit));
        return UnityEngine.Object.FindObjectsOfType<Package>().Single(p => !p.Sending);
    }
}
