/// <summary>
/// Saved as int, and the names are part of localisation keys.
/// </summary>
public enum HumanCondition
{
    KidsInHouse
}
