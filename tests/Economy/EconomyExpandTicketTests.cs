using System.Collections.Generic;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EconomyExpandTicketTests
{
    /// <summary>A ticket button of the computer's shop page, made as ComputerShopList makes it (container prefab + Initialize).</summary>
    private static ExpandTicketBuyButton TicketButton(TestGame game, int id, int cost, ShelterName shelter)
    {
        GameObject prefab = PlayerLoop.CreatePrefab("Expand Ticket Button");
        prefab.AddComponent<Button>();
        ExpandTicketBuyButton button = prefab.AddComponent<ExpandTicketBuyButton>();
        Prefabs.SetField(button, "_costText", Prefabs.Child<TextMeshProUGUI>(prefab, "Cost"));
        Prefabs.SetField(button, "_boughtBaner", new GameObject("Bought"));
        ((GameObject)Prefabs.GetField(button, "_boughtBaner")).transform.SetParent(prefab.transform, false);
        ExpandTicketBuyButton panel = game.Container.InstantiatePrefab(prefab).GetComponent<ExpandTicketBuyButton>();
        panel.Initialize(id, cost, shelter);
        return panel;
    }

    private static void Click(ExpandTicketBuyButton button) =>
        button.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));

    /// <summary>
    /// The job: clicking a ticket the shelter can afford asks to confirm; confirming takes its cost and records the
    /// ticket for that shelter only, and the button shows it bought. Without enough money the click is refused.
    /// </summary>
    [Fact]
    public void EconomyBuyingAnExpandTicketTakesItsCostOnlyWhenAffordable()
    {
        using TestGame game = TestGame.New();
        FundsManager funds = Boot.Resolve<FundsManager>();
        ExpandTicketsDatabase tickets = Boot.Resolve<ExpandTicketsDatabase>();
        List<CreateNotificationEvent> confirmations = game.Record<CreateNotificationEvent>();
        List<SendNotificationEvent> notifications = game.Record<SendNotificationEvent>();
        ExpandTicketBuyButton button = TicketButton(game, 2, 30000, ShelterName.Main);
        int start = funds.AvailableFunds;

        Click(button);
        Assert.Empty(confirmations);
        Assert.Contains("Cant afford", Assert.Single(notifications).NotificationInfo.TranslationKey);
        Assert.Equal(start, funds.AvailableFunds);
        Assert.Empty(tickets.GetBoughtTicketIDs(ShelterName.Main));

        game.Signals.Fire(new AddFundsEvent { Value = 25000 });
        Click(button);
        Assert.Equal(start + 25000, funds.AvailableFunds);
        Assert.Empty(tickets.GetBoughtTicketIDs(ShelterName.Main));
        Assert.Single(confirmations);
        TestGame.Answer(true);

        Assert.Equal(start + 25000 - 30000, funds.AvailableFunds);
        Assert.Equal(new[] { 2 }, tickets.GetBoughtTicketIDs(ShelterName.Main));
        Assert.Empty(tickets.GetBoughtTicketIDs(ShelterName.Horses));
        Assert.False(button.GetComponent<Button>().interactable);
        Click(button);
        Assert.Single(confirmations);
        Assert.Empty(game.Exceptions);
    }
}
