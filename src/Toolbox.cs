/// <summary>
/// Shared helpers, imported with using static; it holds none at present.
/// </summary>
public static class Toolbox
{
}
