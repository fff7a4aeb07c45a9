public enum WashState
{
    NotWashing,
    Dirty,
    Soaped,
    WashedOff,
    Clean
}
