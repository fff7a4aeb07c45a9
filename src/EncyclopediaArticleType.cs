public enum EncyclopediaArticleType
{
    None
}
