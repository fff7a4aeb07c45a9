/// <summary>
/// Topics of encyclopedia articles; None, the first member, is the enum's default value.
/// </summary>
public enum EncyclopediaArticleType
{
    None,
    Shelter,
    Computer,
    BuildMode,
    TakingIn,
    Washing,
    Healing,
    Horses
}
