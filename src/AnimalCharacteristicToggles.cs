/// <summary>
/// Two on/off animal traits: never running and not playing.
/// </summary>
public enum AnimalCharacteristicToggles
{
    NeverRun,
    DoesNotPlay
}
