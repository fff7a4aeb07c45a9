using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShelterExpandTests
{
    /// <summary>
    /// Expanding the shelter in free play: the new shelter's reputation levels give two tickets, which buy two plots at
    /// the main shelter's edge in build mode (each asks first); a third plot finds no ticket left and only says so. The
    /// shop's ticket page offers five tickets at 30000 each: with the 10000 a new game has, a click is refused with a
    /// notice; with more money it asks, and the OK takes 30000 and marks it bought; that ticket buys the third plot.
    /// </summary>
    [Fact]
    public void ShelterExpandTwoPlotsThenATicketBoughtForTheThird()
    {
        using TestGame game = ShelterWorld.NewGame();
        FundsManager funds = Boot.Resolve<FundsManager>();
        List<CreateNotificationEvent> questions = game.Record<CreateNotificationEvent>();
        List<SendNotificationEvent> notices = game.Record<SendNotificationEvent>();
        NewExpandArea area = Boot.Resolve<ExpandSystemController>().GetExpandArea(ShelterName.Main);
        Assert.Equal(2, area.TotalTickets());

        ShelterWorld.EnterBuildMode();
        for (int i = 0; i < 2; i++)
        {
            // Each purchase rebuilds the area's plots.
            Plot(area).Click();
            TestGame.Answer(true);
        }
        Assert.Equal(2, area.ExpandedParcellsByPlayerAmount());
        Assert.Equal(0, area.TotalTickets());
        Plot(area).Click();
        Boot.RunFrames(1);
        Assert.Equal(2, questions.Count);
        Assert.EndsWith("No more expand tickets", notices.Last().NotificationInfo.TranslationKey);
        ShelterWorld.LeaveBuildMode();

        OfficeWorld.Click("Shop Icon");
        OfficeWorld.Click("Expand Tickets Tab");
        Boot.RunFrames(1);
        ExpandTicketBuyButton[] offered = Object.FindObjectsOfType<ExpandTicketBuyButton>();
        Assert.Equal(5, offered.Length);
        Button ticket = offered[0].GetComponent<Button>();
        ShelterWorld.Click(ticket);
        Assert.Equal(2, questions.Count);
        Assert.EndsWith("Cant afford", notices.Last().NotificationInfo.TranslationKey);

        // Money comes in (as a grant or an adoption fee adds it).
        game.Signals.Fire(new AddFundsEvent { Value = 25000 });
        int before = funds.AvailableFunds;
        ShelterWorld.Click(ticket);
        TestGame.Answer(true);
        Assert.Equal(before - 30000, funds.AvailableFunds);
        Assert.False(ticket.interactable);
        Assert.Equal(1, area.TotalTickets());

        ShelterWorld.EnterBuildMode();
        Plot(area).Click();
        TestGame.Answer(true);
        Assert.Equal(3, area.ExpandedParcellsByPlayerAmount());
        Assert.Equal(0, area.TotalTickets());
        game.AssertNoExceptions();
        Assert.DoesNotContain(game.Errors, e => !e.Contains("ShaderWorks assinged as not working"));
    }

    /// <summary>A plot of the area that may be bought (next to an owned one), the westmost.</summary>
    private static Parcell Plot(NewExpandArea area) => Object.FindObjectsOfType<Parcell>()
        .Where(p => p.AbleToExpand && !p.Owned && area.IsWithinBounds(p.transform.position)).OrderBy(p => p.transform.position.x).First();
}
