/// <summary>
/// Unity tag names as strings; most use nameof, so each equals its property name, while MainMenu
/// contains a space and is written out literally.
/// </summary>
public static class Tags
{
    public static string Animal => nameof(Animal);
    public static string Build => nameof(Build);
    public static string Computer => nameof(Computer);
    public static string Closet => nameof(Closet);
    public static string Furniture => nameof(Furniture);
    public static string Grass => nameof(Grass);
    public static string Room => nameof(Room);
    public static string Untagged => nameof(Untagged);
    public static string Wall => nameof(Wall);
    public static string Snapping => nameof(Snapping);
    public static string MainMenu => "Main Menu";
}
