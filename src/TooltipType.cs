/// <summary>
/// Ten tooltip kinds, from Name at 0 to Icon at 9.
/// </summary>
public enum TooltipType
{
    Name,
    Left,
    Right,
    LeftAdditional,
    MiddleAdditional,
    RightAdditional,
    AdditionalInfo,
    Warning,
    AnimalStatus,
    Icon
}
