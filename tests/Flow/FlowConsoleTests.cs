using System.Linq;
using Player;
using Xunit;

public class FlowConsoleTests
{
    /// <summary>
    /// Job: the developer console. `difficulty` overrides one multiplier and refuses a wrong setting, value or a
    /// missing argument; `make_me_famous` gives both shelters 500 reputation; `send_email` delivers one e-mail; an
    /// unknown command, or one built but not registered (free_money), is answered "Command not recognized."
    /// </summary>
    [Fact]
    public void FlowConsoleCommandsDoWhatTheySayAndRefuseWhatTheyDoNotKnow()
    {
        using FlowGame game = FlowGame.New();
        GameDifficulty difficulty = Boot.Resolve<GameDifficulty>();
        Assert.Equal("> difficulty Price 2.5\n", Boot.Console("difficulty Price 2.5"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);
        Assert.Contains("Wrong difficulty parameter: Foo", Boot.Console("difficulty Foo 2"));
        Assert.Contains("Wrong value parameter: much", Boot.Console("difficulty Price much"));
        Assert.Contains("Wrong parameter", Boot.Console("difficulty"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);

        ReputationManager reputation = FlowGame.Find<ReputationManager>();
        float[] before = reputation.Reputations.Select(r => r.ReputationAmount).ToArray();
        Assert.Contains("You got 500 reputation.", Boot.Console("make_me_famous"));
        Assert.Equal(before.Select(r => r + 500).ToArray(), reputation.Reputations.Select(r => r.ReputationAmount).ToArray());

        EmailsDatabase emails = FlowGame.Find<EmailsDatabase>();
        int count = emails.GetEmailsList().Count;
        Boot.Console("send_email");
        Assert.Equal(count + 1, emails.GetEmailsList().Count);
        Assert.Contains(emails.GetEmailsList()[0].TopicParameters, p => p.Value == "Azor");

        int funds = FlowGame.Find<FundsManager>().AvailableFunds;
        Assert.Contains("Command not recognized.", Boot.Console("free_money"));
        Assert.Equal(funds, FlowGame.Find<FundsManager>().AvailableFunds);
        Assert.Contains("Command not recognized.", Boot.Console("no_such_command"));
        Assert.Contains("Wrong parameter", Boot.Console("spawn_item NoSuchItem"));
        Assert.Empty(game.Exceptions);
    }
}
