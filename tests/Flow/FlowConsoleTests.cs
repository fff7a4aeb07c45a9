using Player;
using Xunit;

public class FlowConsoleTests
{
    /// <summary>
    /// Job: the developer console. `difficulty` overrides one multiplier and refuses a wrong setting, value or a
    /// missing argument (`make_me_famous` is in the Economy tests); `send_email` delivers one e-mail; an
    /// unknown command, or one built but not registered (free_money), is answered "Command not recognized."
    /// </summary>
    [Fact]
    public void FlowConsoleCommandsDoWhatTheySayAndRefuseWhatTheyDoNotKnow()
    {
        using TestGame game = TestGame.New();
        GameDifficulty difficulty = Boot.Resolve<GameDifficulty>();
        Assert.Equal("> difficulty Price 2.5\n", Boot.Console("difficulty Price 2.5"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);
        Assert.Contains("Wrong difficulty parameter: Foo", Boot.Console("difficulty Foo 2"));
        Assert.Contains("Wrong value parameter: much", Boot.Console("difficulty Price much"));
        Assert.Contains("Wrong parameter", Boot.Console("difficulty"));
        Assert.Equal(2.5f, difficulty.PriceMultiplier);

        EmailsDatabase emails = TestGame.Find<EmailsDatabase>();
        int count = emails.GetEmailsList().Count;
        Boot.Console("send_email");
        Assert.Equal(count + 1, emails.GetEmailsList().Count);
        Assert.Contains(emails.GetEmailsList()[0].TopicParameters, p => p.Value == "Azor");

        int funds = TestGame.Find<FundsManager>().AvailableFunds;
        Assert.Contains("Command not recognized.", Boot.Console("free_money"));
        Assert.Equal(funds, TestGame.Find<FundsManager>().AvailableFunds);
        Assert.Contains("Command not recognized.", Boot.Console("no_such_command"));
        Assert.Contains("Wrong parameter", Boot.Console("spawn_item NoSuchItem"));
        Assert.Empty(game.Exceptions);
    }
}
