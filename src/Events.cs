/// <summary>
/// Payloads naming a Human who arrived, was removed or had a visitation performed, plus a data-free
/// refresh signal for the visitation button.
/// </summary>
public class NewHumanEvent
{
    public Human Human;
}

public class HumanRemovedEvent
{
    public Human Human;
}

public class RefreshVisitationButtonEvent
{
}

public class VisitationPerformedEvent
{
    public Human Human;
}
