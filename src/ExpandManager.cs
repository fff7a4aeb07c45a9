/// <summary>
/// Data-free signals for expand mode, except RefreshExpandInformationsEvent, which carries an
/// ExpandTickets count.
/// </summary>
public class EnableExpandModeEvent
{
}

public class DisableExpandModeEvent
{
}

public class RefreshExpandableEvent
{
}

public class RefreshExpandInformationsEvent
{
    public int ExpandTickets;
}

public class BoughtAreaExpansionEvent
{
}
