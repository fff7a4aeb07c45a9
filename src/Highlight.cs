/// <summary>
/// Highlight payloads: a buy-button toggle whose constructor takes the item ID first and the enable
/// flag second, a highlighted Placeable, and a data-free lost-focus signal.
/// </summary>
public class ToggleHighlightBuyButtonEvent
{
    public ToggleHighlightBuyButtonEvent(ItemID id, bool enable)
    {
        EnableHighlight = enable;
        ID = id;
    }

    public bool EnableHighlight;
    public ItemID ID;
}

public class PlaceableHighlightedEvent
{
    public Placeable HighlightedPlaceable;
}

public class HighlightLostFocusEvent
{
}
