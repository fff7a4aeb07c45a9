/// <summary>
/// Contiguous from 0: PlayerGameCursor makes one entry per value with (CursorType)i.
/// </summary>
public enum CursorType
{
    Default,
    Normal,
    Hidden,
    NoInteraction,
    Press,
    Pickup,
    Hold,
    Grab,
    Throw,
    Rotate,
    Open,
    OpenDoor,
    CloseDoor,
    OpenCarrier,
    TakeItOut,
    Wash,
    Shower,
    Dry,
    UseShampoo,
    Shave,
    Brush,
    Bandage,
    Bandaid,
    FillFood,
    FillWater,
    Empty,
    Mount,
    BuildMode,
    Game,
    User,
    Off
}
