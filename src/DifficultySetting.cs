/// <summary>
/// The names are console keywords (DebugManager parses and lists them).
/// </summary>
public enum DifficultySetting
{
    NeedChange,
    BillDelay,
    BillAmount,
    BaseGrants,
    BonusGrants,
    Price
}
