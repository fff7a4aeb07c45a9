/// <summary>
/// Saved as int, and the names are part of localisation keys.
/// </summary>
public enum SamplerType
{
    None,
    Blood,
    Poop,
    Saliva,
    Photo
}
